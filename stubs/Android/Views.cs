// Stand-in for Android.Views, Android.Widget and AndroidX.AppCompat.View: a tree of views with
// ids, bounds and visibility that the host lays out and reads.
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Left = 3,
        Top = 48,
        Center = 17
    }

    public class View : Java.Lang.Object
    {
        internal readonly List<View> Children = new();

        public View(Context? context) => Context = context ?? App.Application.Context;

        public Context Context { get; }
        public int Id { get; set; }
        public View? Parent { get; private set; }
        public ViewStates Visibility { get; set; }
        public Color? BackgroundColor { get; private set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public void SetBackgroundColor(Color color) => BackgroundColor = color;

        internal void AddChild(View child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        internal void RemoveChild(View child)
        {
            if (Children.Remove(child))
                child.Parent = null;
        }

        public View? FindViewById(int id) => Id == id ? this : Children.Select(it => it.FindViewById(id)).FirstOrDefault(it => it != null);

        /// <summary>
        /// Places the view in its parent; a new size calls OnSizeChanged.
        /// </summary>
        public void Layout(int left, int top, int right, int bottom)
        {
            var (oldWidth, oldHeight) = (Width, Height);
            (Left, Top, Width, Height) = (left, top, right - left, bottom - top);
            if (oldWidth != Width || oldHeight != Height)
                OnSizeChanged(Width, Height, oldWidth, oldHeight);
            OnLayout(true, left, top, right, bottom);
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        /// <summary>
        /// Does nothing here, whereas Android schedules a redraw of the view.
        /// </summary>
        public virtual void Invalidate()
        {
        }

        /// <summary>
        /// Draws the view and its children, each at its place.
        /// </summary>
        public virtual void Draw(Canvas canvas)
        {
            if (BackgroundColor is { } background)
                canvas.DrawColor(background);
            OnDraw(canvas);
            foreach (var child in Children.Where(it => it.Visibility == ViewStates.Visible).ToList())
            {
                canvas.Save();
                canvas.Translate(child.Left, child.Top);
                child.Draw(canvas);
                canvas.Restore();
            }
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>
        /// The view that has the keyboard's input.
        /// </summary>
        public static View? FocusedView { get; private set; }

        public bool IsFocused => FocusedView == this;

        public event EventHandler<FocusChangeEventArgs>? FocusChange;

        public Java.Lang.Object WindowToken { get; } = new();

        /// <summary>
        /// Always takes focus and returns true, unlike Android, which returns false for a view that
        /// cannot take focus.
        /// </summary>
        public bool RequestFocus()
        {
            if (FocusedView == this)
                return true;
            var old = FocusedView;
            FocusedView = this;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public void ClearFocus()
        {
            if (FocusedView != this)
                return;
            FocusedView = null;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
        }

        public class FocusChangeEventArgs(bool hasFocus) : EventArgs
        {
            public bool HasFocus => hasFocus;
        }

        public IEnumerable<View> Descendants() => Children.SelectMany(it => new[] { it }.Concat(it.Descendants()));
    }

    public class ViewGroup(Context? context) : View(context)
    {
        public int ChildCount => Children.Count;

        /// <summary>
        /// A negative index throws here, whereas Android's GetChildAt returns null for any index
        /// out of range.
        /// </summary>
        public View? GetChildAt(int index) => index < Children.Count ? Children[index] : null;

        /// <summary>
        /// A view that already has a parent is added without a check, whereas Android throws in
        /// that case.
        /// </summary>
        public void AddView(View child) => AddChild(child);

        public void RemoveView(View child) => RemoveChild(child);

        public void RemoveAllViews()
        {
            foreach (var child in Children.ToList())
                RemoveChild(child);
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public class MotionEvent(MotionEventActions action, float x, float y) : Java.Lang.Object
    {
        public MotionEventActions Action => action;
        public MotionEventActions ActionMasked => action;
        /// <summary>
        /// One pointer only, always with id 0, whereas Android reports each finger of a multi-touch
        /// gesture.
        /// </summary>
        public int PointerCount => 1;
        public float GetX() => x;
        public float GetY() => y;
        public int GetPointerId(int index) => 0;
    }

    public class Surface(SurfaceTexture surfaceTexture) : Java.Lang.Object
    {
        public SurfaceTexture SurfaceTexture => surfaceTexture;
    }

    public class TextureView(Context context) : View(context)
    {
        private ISurfaceTextureListener? _listener;

        public SurfaceTexture? SurfaceTexture { get; private set; }

        public ISurfaceTextureListener? SurfaceTextureListener
        {
            get => _listener;
            set
            {
                _listener = value;
                if (SurfaceTexture != null)
                    _listener?.OnSurfaceTextureAvailable(SurfaceTexture, Width, Height);
            }
        }

        /// <summary>
        /// The surface comes once the view has a size, as when it is attached to the window.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            if (SurfaceTexture == null && w > 0 && h > 0)
            {
                SurfaceTexture = new SurfaceTexture(0);
                _listener?.OnSurfaceTextureAvailable(SurfaceTexture, w, h);
            }
            else if (SurfaceTexture != null)
                _listener?.OnSurfaceTextureSizeChanged(SurfaceTexture, w, h);
        }

        public interface ISurfaceTextureListener
        {
            void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height);
            bool OnSurfaceTextureDestroyed(SurfaceTexture surface);
            void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height);
            void OnSurfaceTextureUpdated(SurfaceTexture surface);
        }
    }
}

namespace Android.Widget
{
    /// <summary>
    /// Gives each child its whole area.
    /// </summary>
    public class FrameLayout(Context context) : Views.ViewGroup(context)
    {
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            foreach (var child in Children)
                child.Layout(0, 0, right - left, bottom - top);
        }
    }

    /// <summary>
    /// Draws its text, or its hint when empty, in one line at its top left.
    /// </summary>
    public class TextView(Context? context) : Views.View(context)
    {
        private string? _text;
        private readonly Paint _paint = new() { TextSize = 14 };

        public Views.GravityFlags Gravity { get; set; }
        public string? Hint { get; set; }
        public float TextSize { get => _paint.TextSize; set => _paint.TextSize = value; }
        public Typeface? Typeface { get; set; }

        public string? Text
        {
            get => _text;
            set
            {
                if (_text == value)
                    return;
                _text = value;
                TextChanged?.Invoke(this, new Text.TextChangedEventArgs(value));
            }
        }

        public event EventHandler<Text.TextChangedEventArgs>? TextChanged;

        public void SetTextColor(Color color) => _paint.Color = color;

        protected override void OnDraw(Canvas canvas)
        {
            _paint.SetTypeface(Typeface);
            var shown = string.IsNullOrEmpty(_text) ? Hint : _text;
            if (!string.IsNullOrEmpty(shown))
                canvas.DrawText(shown, 0, -_paint.GetFontMetrics().Ascent, _paint);
        }
    }

    public class EditText(Context? context) : TextView(context)
    {
        public Text.InputTypes InputType { get; set; }
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }

        /// <summary>
        /// No range check here, unlike Android, which throws when start or stop lies outside the
        /// text.
        /// </summary>
        public void SetSelection(int start, int stop) => (SelectionStart, SelectionEnd) = (start, stop);

        public void SetSelection(int index) => SetSelection(index, index);
    }

    public class RemoteViews(string? packageName, int layoutId) : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing, unlike Android, which sets the text in the remote view.
        /// </summary>
        public void SetTextViewText(int viewId, string? text)
        {
        }

        public void SetViewVisibility(int viewId, Views.ViewStates visibility)
        {
        }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        NumberFlagDecimal = 8192
    }

    public class TextChangedEventArgs(string? text) : EventArgs
    {
        public IEnumerable<char>? Text => text;
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ShowFlags
    {
        Implicit = 1
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0
    }

    /// <summary>
    /// Whether the soft keyboard is up, for the host to lay the screen out around it.
    /// </summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new();

        public static bool KeyboardShown { get; private set; }

        public static event Action? KeyboardChanged;

        /// <summary>
        /// The view is ignored and true is always returned, whereas Android returns false when the
        /// view is not the one being served input.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags) => Set(true);

        public bool HideSoftInputFromWindow(Java.Lang.Object? windowToken, HideSoftInputFlags flags) => Set(false);

        private static bool Set(bool shown)
        {
            if (KeyboardShown != shown)
            {
                KeyboardShown = shown;
                KeyboardChanged?.Invoke();
            }
            return true;
        }
    }
}

namespace AndroidX.AppCompat.View
{
    /// <summary>
    /// The theme id is ignored, so no theme is applied, unlike AndroidX.
    /// </summary>
    public class ContextThemeWrapper(Context? baseContext, int themeResId) : ContextWrapper(baseContext)
    {
    }
}
