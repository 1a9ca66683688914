/*
 * Wraps a packed 32-bit colour with alpha in the top byte, then red, green and blue, and exposes
 * each channel as a byte property.
 */
namespace Widgets.Core
{
    public struct ArgbColor
    {
        public uint Argb;

        public byte A
        {
            get => (byte)(Argb >> 24);
            // Each setter clears its own byte with a mask and then ORs the new value in, so the
            // other channels are untouched; e.g. setting R to 0x12 on 0xFF000000 gives 0xFF120000.
            set
            {
                Argb &= 0x00ffffff;
                Argb |= (uint)value << 24;
            }
        }

        public byte R
        {
            get => (byte)(Argb >> 16);
            set
            {
                Argb &= 0xff00ffff;
                Argb |= (uint)value << 16;
            }
        }

        public byte G
        {
            get => (byte)(Argb >> 8);
            set
            {
                Argb &= 0xffff00ff;
                Argb |= (uint)value << 8;
            }
        }

        public byte B
        {
            get => (byte)(Argb);
            set
            {
                Argb &= 0xffffff00;
                Argb |= value;
            }
        }

        public ArgbColor(uint argb)
        {
            Argb = argb;
        }

        public override string ToString()
        {
            return $"ArgbColor({A}, {R}, {G}, {B})";
        }
    }
}
