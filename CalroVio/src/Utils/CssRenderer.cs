/*
 * Parses a small set of CSS-like declarations (background, border, border-radius, margin) once in
 * the constructor and paints a rounded rectangle from them on each Render call. Declarations are
 * split on ';' and then on the first ':'. Unknown properties and values that fail to parse are
 * ignored, which leaves the related field null or zero. Render fills first and then strokes, both
 * inset by the margin on every side, and it computes the radius on each call from the inset
 * rectangle.
 */
using AK;
using System;

namespace Utils
{
    class CssRenderer
    {
        private readonly Brush _fillPaint;
        private readonly Pen _strokePaint;
        private readonly Func<RectangleF, float> _borderRadius;
        private readonly float _margin;
        private readonly float _strokePaintStrokeWidth;

        public CssRenderer(string css)
        {
            // "margin: 4px;" splits into "margin: 4px" and an empty tail, and the tail has no
            // colon, so it is skipped. A later valid declaration of the same property replaces an
            // earlier one.
            var parts = css.Split(';');
            for (int i = 0; i < parts.Length; i++)
            {
                var p = parts[i];
                var j = p.IndexOf(':');
                if (j != -1)
                {
                    var prop = p.Substring(0, j).Trim();
                    var val = p.Substring(j + 1).Trim();
                    switch (prop)
                    {
                        case "background":
                            if (Color.TryParse(val, out var bgColor))
                                _fillPaint = new SolidBrush(bgColor);
                            break;
                        case "border":
                            // The expected word order is width, style, colour, as in "2px solid
                            // C". The second word is never read, and the colour is taken only from
                            // the third.
                            var borderArr = val.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            // The width is read from the first word and kept even if the colour
                            // fails to parse or is missing, but nothing is stroked without a colour.
                            _strokePaintStrokeWidth = borderArr.Length > 0 ? PxToFloat(borderArr[0]) : 0f;
                            if (borderArr.Length > 2 && Color.TryParse(borderArr[2], out var bdColor))
                                _strokePaint = new Pen(bdColor, _strokePaintStrokeWidth);
                            break;
                        case "border-radius":
                            _borderRadius = ParseBorderRadius(val);
                            break;
                        case "margin":
                            _margin = PxToFloat(val);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a function of the drawing rectangle, or null when the value is neither an
        /// integer percentage nor an integer px value. "50%" gives 0.5 × the shorter side, so a
        /// 100×60 rectangle gets radius 30. "8px" gives 8 whatever the size.
        /// </summary>
        private static Func<RectangleF, float> ParseBorderRadius(string str)
        {
            str = str.Trim();
            if (str.EndsWith("%"))
            {
                if (int.TryParse(str.Trim('%'), out int n))
                {
                    var percent = 0.01f * n;
                    return (r) => Math.Min(r.Width, r.Height) * percent;
                }
            }
            else if (str.EndsWith("px"))
            {
                if (int.TryParse(str.Trim('p', 'x'), out int n))
                    return (r) => n;
            }
            return null;
        }

        /// <summary>
        /// Trim('p','x') strips those letters from both ends, so "4px" becomes 4. Input that
        /// doesn't parse as an integer, such as "1.5px" or "4em", falls back to defaultValue.
        /// </summary>
        private static float PxToFloat(string str, float defaultValue = 0f)
        {
            return int.TryParse(str.Trim('p', 'x'), out int n) ? n : defaultValue;
        }

        public void Render(Graphics canvas, float width, float height)
        {
            if (_fillPaint != null)
            {
                var margin = _margin;
                // Example: margin 4 on a 100×50 canvas gives the rectangle (4, 4, 92, 42).
                var r = new RectangleF(margin, margin, width - 2 * margin, height - 2 * margin);
                var radius = _borderRadius?.Invoke(r) ?? 0f;
                canvas.DrawRoundedRectangle(r.X, r.Y, r.Width, r.Height, radius, radius, radius, radius, null, _fillPaint);
            }

            if (_strokePaint != null)
            {
                var margin = _margin;
                var r = new RectangleF(margin, margin, width - 2 * margin, height - 2 * margin);
                var radius = _borderRadius?.Invoke(r) ?? 0f;
                _strokePaint.Width = _strokePaintStrokeWidth;
                canvas.DrawRoundedRectangle(r.X, r.Y, r.Width, r.Height, radius, radius, radius, radius, _strokePaint, null);
            }
        }
    }
}
