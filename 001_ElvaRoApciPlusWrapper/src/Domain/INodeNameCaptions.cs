/*
 * Caption and description texts for each of the three parts of a node name: family, type and
 * position.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface INodeNameCaptions
    {
        string FamilyCaption { get; }

        string TypeCaption { get; }

        string PositionCaption { get; }

        string FamilyDescription { get; }

        string TypeDescription { get; }

        string PositionDescription { get; }
    }
}
