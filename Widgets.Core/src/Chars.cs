/*
 * Holds the text glyphs used as icons as string members: arrows, radio marks, bullets, and file
 * and action symbols.
 */
namespace Widgets.Core
{
    public static class Chars
    {
        /// <summary>
        /// The two expansion-state icons are read-only properties rather than constants, so they
        /// cannot appear where a compile-time constant is required. They return the same glyphs as
        /// ArrowRightBottom and HeavyRightPointingAngleQuotation.
        /// </summary>
        public static string IsExpandedIcon => "◢";

        public static string IsNotExpandedIcon => "❯";
        
        public const string FloppyDisk = "💾";

        public const string WasteBasket = "🗑";

        public const string FileFolder = "📁";

        public const string PageFacingUp = "📄";

        public const string PageWithCurl = "📃";
        
        public const string HeavyPlus = "✚";

        public const string HeavyCross = "❌";

        public const string Okay = "✓";
        
        public const string ArrowRight = "▶";
        
        public const string ArrowLeft = "◀";

        public const string ArrowUp = "▲";

        public const string ArrowDown = "▼";

        public const string ArrowRightOutline = "▷";

        public const string HeavyRightPointingAngleQuotation = "❯";

        /// <summary>
        /// This constant has a space after the glyph, so it is one character longer than
        /// HeavyRightPointingAngleQuotation.
        /// </summary>
        public const string HeavyLeftPointingAngleQuotation = "❮ ";

        public const string MediumArrowUp = "⏶";

        public const string MediumArrowDown = "⏷";

        public const string MediumArrowLeft = "⏴";
        
        public const string MediumArrowRight = "⏵";

        public const string ArrowRightBottom = "◢";
        
        public const string CrossInSquare = "☒";

        public const string Bullet = "•";

        public const string Burger = "☰";

        public const string RadioEmpty = "○";
        
        public const string RadioHalf = "◎";
        
        public const string RadioFull = "◉";
        
        public const string Zoom = "🔍";
    }
}
