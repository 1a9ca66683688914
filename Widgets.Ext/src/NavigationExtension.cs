/*
 * Tracks a pan offset and zoom scale, raising Changed after each move or zoom. Zooming keeps the
 * given screen point fixed and clamps the scale to 0.01–10.
 */
using Widgets.Core;

namespace Widgets.Ext;

public class NavigationExtension
{
    public float X { get; private set; }
    public float Y { get; private set; }
    public float Scale { get; private set; } = 1.0f;
    public float ScreenWidth { get; private set; }
    public float ScreenHeight { get; private set; }
    public event Action? Changed;

    private readonly float _minScale = 0.01f;
    private readonly float _maxScale = 10f;

    public NavigationExtension()
    {
    }

    /// <summary>
    /// Only stores the size that FitAtCenter uses; it does not raise Changed.
    /// </summary>
    public void ChangeScreenSize(float screenWidth, float screenHeight)
    {
        ScreenWidth = screenWidth;
        ScreenHeight = screenHeight;
    }

    public void Move(float offsetX, float offsetY)
    {
        X += offsetX;
        Y += offsetY;
        Changed?.Invoke();
    }

    public void ScaleUp(float x, float y)
    {
        ScaleInternal(1.05f, x, y);
    }

    public void ScaleDown(float x, float y)
    {
        ScaleInternal(1 / 1.05f, x, y);
    }

    private void ScaleAtCenter(Rectangle2 bounds, float scale)
    {
        scale = Math.Min(Math.Max(scale, _minScale), _maxScale);

        // Scales the centre of the bounds and places it at the screen centre. For example, bounds
        // (0,0,200,100) at scale 2 on an 800x600 screen give the centre (200,100), so X = 200 and
        // Y = 200.
        var scaledSize = new Vector2(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2) * scale;

        var screenSize = new Vector2(ScreenWidth / 2, ScreenHeight / 2);
        Scale = scale;
        X = screenSize.X - scaledSize.X;
        Y = screenSize.Y - scaledSize.Y;
        Changed?.Invoke();
    }

    public void FitAtCenter(float x, float y, float width, float height)
    {
        var scaleWidth = ScreenWidth / width;
        var scaleHeight = ScreenHeight / height;
        // The smaller ratio makes the whole area fit on both axes.
        var scale = Math.Min(scaleWidth, scaleHeight);
        ScaleAtCenter((Rectangle2)(x, y, width, height), scale);
    }

    private void ScaleInternal(float scaleMultiplier, float pointX, float pointY)
    {
        var oldScale = Scale;
        var newScale = Math.Min(Math.Max(oldScale * scaleMultiplier, _minScale), _maxScale);
        // Moves the offset towards the pivot by 1 - new/old, so the content under the pivot stays
        // put. For example, X 0, pivot 100 and scale 1 to 1.05 give a ratio of -0.05 and X = -5.
        var scaleRatio = 1 - newScale / oldScale;
        var x = X + (pointX - X) * scaleRatio;
        var y = Y + (pointY - Y) * scaleRatio;

        Scale = newScale;
        X = x;
        Y = y;
        Changed?.Invoke();
    }
}
