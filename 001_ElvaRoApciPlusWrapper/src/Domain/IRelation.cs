/*
 * One ordering relation between two parameter codes, greater versus less.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public interface IRelation
{
    string Greater { get; }
    string Less { get; }
}
