/*
 * Shows the signed-in user's initials in a 60-point circle with a green outline, with the full
 * name and email beside it in white, in a fixed 76-point block. The three texts start as
 * placeholders. SetInfo replaces all three and is the only method here that changes them.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
    class MyAccountUserInfoWidget : OverflowWidget
    {
        public const float DefaultHeight = 76f;

        private readonly TextWidget _fio;
        private readonly TextWidget _name;
        private readonly TextWidget _email;

        public MyAccountUserInfoWidget(ImageRepository imageRepository)
        {
            var rounded = new BorderWidget
            {
                FillColor = (RgbaColor)(255, 255, 255),
                Radius = 30,
                StrokeThickness = 1,
                StrokeColor = (RgbaColor)(0, 204, 153),
                Constraints = { Left = 15f, Top = 8, Size = (60f, 60f) }
            };

            // Uses the same frame as the circle so the initials sit on top of it.
            _fio = new TextWidget
            {
                Text = "AK",
                TextColor = (RgbaColor)(0, 204, 153),
                Font = imageRepository.Bold,
                FontSize = 20,
                Constraints = { Left = 15f, Top = 8, Size = (60f, 60f) }
            };

            _name = new TextWidget
            {
                Text = "Alejkfdkjb Kirjsdkbv",
                TextColor = (RgbaColor)(255, 255, 255),
                Font = imageRepository.Bold,
                FontSize = 16,
                HorizontalTextAlignment = global::Widgets.Core.TextAlignment.Left,
                Constraints = { Left = 85, Top = 16, Height = 22 }
            };

            _email = new TextWidget
            {
                Text = "user@mail.example",
                TextColor = (RgbaColor)(255, 255, 255),
                FontSize = 14,
                HorizontalTextAlignment = global::Widgets.Core.TextAlignment.Left,
                Constraints = { Left = 85, Top = 39, Height = 22 }
            };

            Widgets = (rounded, _fio, _name, _email);
            Constraints.Height = DefaultHeight;
        }

        public void SetInfo(string firstName, string lastName, string email)
        {
            // Takes the first letter found in each name, skipping spaces, digits and punctuation.
            // For example, " anna" and "o'Neil" give "ao", and a last name with no letters gives
            // just "a". Both names must be non-null because Where is called on them.
            var fio = firstName.Where(char.IsLetter).Take(1).Concat(
                    lastName.Where(char.IsLetter).Take(1));
            var fioStr = string.Join("", fio);
            // If neither name contains a letter, the circle shows a dash instead of staying empty.
            if (fioStr.Length == 0)
                fioStr = "-";
            _fio.Text = fioStr;
            // The names are joined with one space even when one of them is empty.
            _name.Text = firstName + " " + lastName;
            _email.Text = email;
        }
    }
}
