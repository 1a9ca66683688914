/*
 * Registers the app's default and named styles for text and buttons. Named button styles inherit
 * from a base style that turns off interaction animation.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
    class MisalioTheme: Theme
    {
        public const string PrimaryStyle = "Primary";
        public const string PrimaryDisabledStyle = "PrimaryDisabled";
        public const string SecondaryStyle = "Secondary";
        
        public MisalioTheme(ImageRepository imageRepository)
        {
            var primaryColor = RgbaColor.FromRgb(0x52BEFF);

            // Text
            Add(new Style<TextWidget>
            {
                { w => w.FontValue, imageRepository.Normal }
            });
            Add(new Style<TextWidget>("bold")
            {
                { w => w.FontValue, imageRepository.Bold }
            });
            Add(new Style<TextWidget>("semi-bold")
            {
                { w => w.FontValue, imageRepository.SemiBold }
            });
            // "600" applies the same SemiBold font as "semi-bold", so either name selects it.
            Add(new Style<TextWidget>("600")
            {
                { w => w.FontValue, imageRepository.SemiBold },
            });
            
            // Button
            var noAnimationButton = Add(new Style<ButtonWidget>
            {
                { w => w.AnimateInteractionsValue, false },
            });
            Add(new Style<ButtonWidget>(PrimaryStyle, noAnimationButton)
            {
                { w => w.BorderFillColorValue, primaryColor },
                { w => w.BorderRadiusValue, 6d },
                { w => w.TextColorValue, RgbaColor.FromRgb(0xffffff) },
            });
            // Grey fill, and no radius is set here.
            Add(new Style<ButtonWidget>(PrimaryDisabledStyle, noAnimationButton)
            {
                { w => w.BorderFillColorValue, RgbaColor.FromRgb(0xDDDDDD) },
                { w => w.TextColorValue, RgbaColor.FromRgb(0xffffff) },
            });
            // An outline button: primary-colour 2-unit stroke and primary-colour text, with no
            // fill set.
            Add(new Style<ButtonWidget>(SecondaryStyle, noAnimationButton)
            {
                { w => w.BorderStrokeColorValue, primaryColor },
                { w => w.BorderStrokeThicknessValue, 2d },
                { w => w.TextColorValue, primaryColor },
            });
        }
    }
}
