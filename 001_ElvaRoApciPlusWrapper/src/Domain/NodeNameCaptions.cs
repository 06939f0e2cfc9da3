/*
 * Display texts for a node name: a caption and a description for each of family, type and
 * position.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class NodeNameCaptions : INodeNameCaptions
{
    public string FamilyCaption { get; set; }

    public string TypeCaption { get; set; }

    public string PositionCaption { get; set; }

    public string FamilyDescription { get; set; }

    public string TypeDescription { get; set; }

    public string PositionDescription { get; set; }
}
