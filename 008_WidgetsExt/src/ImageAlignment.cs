namespace Widgets.Ext;

/// <summary>
/// Stretch fills the area; the other options pair a fit mode with a placement.
/// </summary>
public enum ImageAlignment
{
    Stretch,
    InnerCenter, InnerBottom,
    OuterCenter, OuterBottom
}
