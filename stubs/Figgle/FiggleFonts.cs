// Stand-in for the Figgle package (ASCII-art banners), which NuGet does not serve here.
// Only what the program calls: FiggleFonts.Standard.Render(text), drawn with a small 5-row block font of its own.
using System.Text;

namespace Figgle;

public static class FiggleFonts
{
    public static FiggleFont Standard { get; } = new();
}

public sealed class FiggleFont
{
    private const int Rows = 5;

    // Each glyph is five rows of equal width; '#' is ink. Letters are drawn in upper case.
    private static readonly Dictionary<char, string[]> Glyphs = new()
    {
        ['A'] = [" ### ", "#   #", "#####", "#   #", "#   #"],
        ['B'] = ["#### ", "#   #", "#### ", "#   #", "#### "],
        ['C'] = [" ####", "#    ", "#    ", "#    ", " ####"],
        ['D'] = ["#### ", "#   #", "#   #", "#   #", "#### "],
        ['E'] = ["#####", "#    ", "#### ", "#    ", "#####"],
        ['F'] = ["#####", "#    ", "#### ", "#    ", "#    "],
        ['G'] = [" ####", "#    ", "#  ##", "#   #", " ### "],
        ['H'] = ["#   #", "#   #", "#####", "#   #", "#   #"],
        ['I'] = ["###", " # ", " # ", " # ", "###"],
        ['J'] = ["  ###", "   # ", "   # ", "#  # ", " ##  "],
        ['K'] = ["#   #", "#  # ", "###  ", "#  # ", "#   #"],
        ['L'] = ["#    ", "#    ", "#    ", "#    ", "#####"],
        ['M'] = ["#   #", "## ##", "# # #", "#   #", "#   #"],
        ['N'] = ["#   #", "##  #", "# # #", "#  ##", "#   #"],
        ['O'] = [" ### ", "#   #", "#   #", "#   #", " ### "],
        ['P'] = ["#### ", "#   #", "#### ", "#    ", "#    "],
        ['Q'] = [" ### ", "#   #", "# # #", "#  # ", " ## #"],
        ['R'] = ["#### ", "#   #", "#### ", "#  # ", "#   #"],
        ['S'] = [" ####", "#    ", " ### ", "    #", "#### "],
        ['T'] = ["#####", "  #  ", "  #  ", "  #  ", "  #  "],
        ['U'] = ["#   #", "#   #", "#   #", "#   #", " ### "],
        ['V'] = ["#   #", "#   #", "#   #", " # # ", "  #  "],
        ['W'] = ["#   #", "#   #", "# # #", "## ##", "#   #"],
        ['X'] = ["#   #", " # # ", "  #  ", " # # ", "#   #"],
        ['Y'] = ["#   #", " # # ", "  #  ", "  #  ", "  #  "],
        ['Z'] = ["#####", "   # ", "  #  ", " #   ", "#####"],
        ['0'] = [" ### ", "#  ##", "# # #", "##  #", " ### "],
        ['1'] = [" # ", "## ", " # ", " # ", "###"],
        ['2'] = [" ### ", "#   #", "  ## ", " #   ", "#####"],
        ['3'] = ["#### ", "    #", " ### ", "    #", "#### "],
        ['4'] = ["#   #", "#   #", "#####", "    #", "    #"],
        ['5'] = ["#####", "#    ", "#### ", "    #", "#### "],
        ['6'] = [" ### ", "#    ", "#### ", "#   #", " ### "],
        ['7'] = ["#####", "   # ", "  #  ", " #   ", " #   "],
        ['8'] = [" ### ", "#   #", " ### ", "#   #", " ### "],
        ['9'] = [" ### ", "#   #", " ####", "    #", " ### "],
        ['-'] = ["    ", "    ", "####", "    ", "    "],
        ['.'] = [" ", " ", " ", " ", "#"],
        [' '] = ["  ", "  ", "  ", "  ", "  "],
        ['?'] = [" ### ", "#   #", "  ## ", "     ", "  #  "],
    };

    public string Render(string message)
    {
        var lines = new StringBuilder[Rows];
        for (int row = 0; row < Rows; row++)
        {
            lines[row] = new StringBuilder();
        }

        foreach (char c in message)
        {
            // A character with no glyph here, such as '!' or ',', is drawn as '?' in this stub,
            // while Figgle's standard font has glyphs for all printable ASCII.
            string[] glyph = Glyphs.TryGetValue(char.ToUpperInvariant(c), out var found) ? found : Glyphs['?'];
            for (int row = 0; row < Rows; row++)
            {
                lines[row].Append(glyph[row]).Append(' ');
            }
        }

        return string.Join(Environment.NewLine, lines.Select(line => line.ToString().TrimEnd())) + Environment.NewLine;
    }
}
