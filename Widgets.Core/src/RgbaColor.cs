/*
 * Packs a colour into 32 bits with red in the top byte and alpha in the lowest, unlike ArgbColor,
 * which puts alpha first. The channel properties mask and shift in the same way, the three-channel
 * tuple conversion sets alpha to 255, and the extensions derive new colours by scaling or blending
 * channels.
 */
namespace Widgets.Core
{
    public struct RgbaColor
    {
        public uint Rgba;

        public byte R
        {
            get => (byte)(Rgba >> 24);
            set
            {
                Rgba &= 0x00ffffff;
                Rgba |= (uint)value << 24;
            }
        }

        public byte G
        {
            get => (byte)(Rgba >> 16);
            set
            {
                Rgba &= 0xff00ffff;
                Rgba |= (uint)value << 16;
            }
        }

        public byte B
        {
            get => (byte)(Rgba >> 8);
            set
            {
                Rgba &= 0xffff00ff;
                Rgba |= (uint)value << 8;
            }
        }

        public byte A
        {
            get => (byte)(Rgba); set
            {
                Rgba &= 0xffffff00;
                Rgba |= (uint)value;
            }
        }

        public RgbaColor(uint rgba)
        {
            Rgba = rgba;
        }

        /// <summary>
        /// e.g. (0x11, 0x22, 0x33) with the default alpha packs to 0x112233FF.
        /// </summary>
        public RgbaColor(byte r, byte g, byte b, byte a = 255)
        {
            Rgba = (uint)r << 24 | (uint)g << 16 | (uint)b << 8 | a;
        }

        public override string ToString()
        {
            return $"RgbaColor({R}, {G}, {B}, {A})";
        }
        
        public static RgbaColor FromRgb(int rgb)
        {
            // Shifts a 0xRRGGBB value up one byte and sets alpha to 255; e.g. 0x336699 becomes
            // 0x336699FF. Any bits above the low 24 are shifted out of the result.
            return (uint)((rgb << 8) | 0xFF);
        }
        
        public static implicit operator RgbaColor(uint c) => new RgbaColor(c);

        public static implicit operator RgbaColor((byte r, byte g, byte b) c) =>
            new RgbaColor{R = c.r, G = c.g, B = c.b, A = 255};
        
        public static implicit operator RgbaColor((byte r, byte g, byte b, byte a) c) =>
            new RgbaColor {R = c.r, G = c.g, B = c.b, A = c.a};
        
        /// <summary>
        /// Equality compares the whole packed value, so two colours that differ only in alpha are
        /// unequal.
        /// </summary>
        public static bool operator ==(RgbaColor a, RgbaColor b) => a.Rgba == b.Rgba;
        public static bool operator !=(RgbaColor a, RgbaColor b) => a.Rgba != b.Rgba;
    }

    public static class RgbaColors
    {
        public static readonly RgbaColor BlackTransparent = (0x00, 0x00, 0x00, 0x00);

        public static readonly RgbaColor WhiteTransparent = (0xFF, 0xFF, 0xFF, 0x00);
        
        public static readonly RgbaColor Black = (0x00, 0x00, 0x00);

        public static readonly RgbaColor White = (0xFF, 0xFF, 0xFF);

        public static readonly RgbaColor Magenta = (0xFF, 0x00, 0xFF);
    }
    
    public static class RgbaColorExtensions
    {
        public static RgbaColor WithAlpha(this RgbaColor self, byte a)
        {
            // The struct arrives as a copy, so the caller's colour is left unchanged.
            var col = self;
            col.A = a;
            return col;
        }
        
        public static RgbaColor Darker(this RgbaColor self, double factor)
        {
            // R, G and B are scaled by 1 - factor while alpha is kept; e.g. factor 0.25 turns a
            // red of 200 into 150. The byte cast truncates any fraction.
            double f = 1.0 - factor;
            return ((byte) (self.R * f), (byte) (self.G * f), (byte) (self.B * f), self.A);
        }
        
        public static RgbaColor Lerp(this RgbaColor c1, RgbaColor c2, float t)
        {
            // t = 0 gives c1 and t = 1 gives c2; e.g. blending red 0 with red 200 at t = 0.5 gives
            // 100, with each channel truncated by its byte cast.
            var t1 = (1.0f - t);
            return new RgbaColor
            {
                R = (byte)(c1.R * t1 + c2.R * t),
                G = (byte)(c1.G * t1 + c2.G * t),
                B = (byte)(c1.B * t1 + c2.B * t),
                A = (byte)(c1.A * t1 + c2.A * t)
            };
        }
    }
}
