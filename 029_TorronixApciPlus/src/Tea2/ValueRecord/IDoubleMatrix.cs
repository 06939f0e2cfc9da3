/*
 * Two-dimensional grid of doubles, read through the indexer or Element, with row and column
 * counts.
 */
namespace Torronix.ApciPlus.Tea2.ValueRecord;

public interface IDoubleMatrix
{
    double this[int row, int column] { get; set; }

    double Element(int row, int column);

    int NumOfRows { get; }
    int NumOfColumns { get; }
}
