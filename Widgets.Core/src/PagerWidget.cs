/*
 * Lays its pages side by side, one pager width apart, with the current page at the pager's origin,
 * and moves them together during a drag. The page index, the pager's size and the drag offset all
 * feed LayoutPages. EndDrag settles the index and clears the offset.
 */
namespace Widgets.Core;

/// <summary>
/// Shows one page at a time, each at the pager's size; a horizontal drag turns the page.
/// </summary>
public class PagerWidget : AWidget, IDragTarget
{
    public readonly BindableValue<int> PageIndexValue = new(0);
    public readonly BindableValue<bool> PageAnimatingValue = new(false);

    private ImmutableList<AWidget> _pages = ImmutableList<AWidget>.Empty;
    private float _dragOffset;

    public ImmutableList<AWidget> Pages
    {
        set
        {
            foreach (var page in _pages)
                Release(page);
            _pages = value ?? ImmutableList<AWidget>.Empty;
            foreach (var page in _pages)
                Adopt(page);
            // An empty list still gives the range 0 to 0, so the index becomes 0 rather than -1.
            PageIndexValue.Value = Math.Clamp(PageIndexValue.Value, 0, Math.Max(0, _pages.Count - 1));
            LayoutPages();
        }
    }

    public override IEnumerable<AWidget> InnerWidgets => _pages;

    protected internal override bool ClipsChildren => true;

    public PagerWidget()
    {
        SizeValue.SubscribeToChanges(LayoutPages);
        PageIndexValue.SubscribeToChanges(LayoutPages);
    }

    public void NextPage()
    {
        if (PageIndexValue.Value + 1 < _pages.Count)
            PageIndexValue.Value++;
    }

    private void LayoutPages()
    {
        for (var i = 0; i < _pages.Count; i++)
        {
            _pages[i].Size = Size;
            // With index 1 and width 300, pages 0, 1 and 2 sit at x = -300, 0 and 300, all shifted
            // by the drag offset.
            _pages[i].Position = ((i - PageIndexValue.Value) * Width + _dragOffset, 0);
        }
    }

    bool IDragTarget.Vertical => false;

    void IDragTarget.Drag(float dx, float dy)
    {
        PageAnimatingValue.Value = true;
        _dragOffset += dx;
        LayoutPages();
    }

    /// <summary>
    /// A drag of a quarter of the width turns the page that way; a shorter one springs back.
    /// </summary>
    void IDragTarget.EndDrag()
    {
        var index = PageIndexValue.Value;
        // With width 400, a drag to -150 passes -100 and moves to the next page.
        if (_dragOffset < -Width / 4)
            index++;
        else if (_dragOffset > Width / 4)
            index--;
        _dragOffset = 0;
        PageIndexValue.Value = Math.Clamp(index, 0, Math.Max(0, _pages.Count - 1));
        LayoutPages();
        PageAnimatingValue.Value = false;
    }
}
