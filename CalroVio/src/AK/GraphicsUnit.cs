/*
 * Measurement unit for graphics, with Pixel (value 0) as its one member.
 */
namespace AK;

public enum GraphicsUnit
{
    Pixel = 0
}
