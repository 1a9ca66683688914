using Widgets.Core;

namespace CalroVio.NewPages;

/// <summary>
/// Colours and money as the pages show them.
/// </summary>
public static class AKUtils2
{
    public static RgbaColor RgbColor(int r, int g, int b, int a = 255) => new((byte)r, (byte)g, (byte)b, (byte)a);

    /// <summary>
    /// A grey: the same value in red, green and blue.
    /// </summary>
    public static RgbaColor RgbColor(int gray) => RgbColor(gray, gray, gray);

    /// <summary>
    /// "$12.50": dollars with two decimals, whatever the device's culture.
    /// </summary>
    public static string ToUsdString(this double self) => "$" + self.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
}
