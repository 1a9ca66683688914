/*
 * Channel order of pixel data: RGBA or ARGB.
 */
namespace Widgets.Core;

public enum PixelFormat
{
    Rgba,
    Argb,
}
