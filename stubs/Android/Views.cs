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

        public IEnumerable<View> Descendants() => Children.SelectMany(it => new[] { it }.Concat(it.Descendants()));
    }

    public class ViewGroup(Context? context) : View(context)
    {
        public int ChildCount => Children.Count;

        public View? GetChildAt(int index) => index < Children.Count ? Children[index] : null;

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

    public class TextView(Context? context) : Views.View(context)
    {
        public string? Text { get; set; }
        public Views.GravityFlags Gravity { get; set; }
    }

    public class RemoteViews(string? packageName, int layoutId) : Java.Lang.Object
    {
        public void SetTextViewText(int viewId, string? text)
        {
        }

        public void SetViewVisibility(int viewId, Views.ViewStates visibility)
        {
        }
    }
}

namespace AndroidX.AppCompat.View
{
    public class ContextThemeWrapper(Context? baseContext, int themeResId) : ContextWrapper(baseContext)
    {
    }
}
