namespace Widgets.Ext;

/// <summary>
/// Stretch fills the area; the other options pair a fit mode with a placement. Center and
/// CenterVertical fit the image in the middle; Top fits it at the top edge.
/// </summary>
public enum ImageAlignment
{
    Stretch,
    InnerCenter, InnerBottom,
    OuterCenter, OuterBottom,
    Top,
    Center = InnerCenter,
    CenterVertical = InnerCenter
}
