/*
 * Feeds finger events into widget trees under a RootWidget and checks which widgets and gestures
 * receive them. Recorder keeps every event it gets, showing where a tap lands and in what
 * coordinates. The other tests count clicks, long-press firings and focus changes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Widgets.Core;
using Widgets.Ext;
using Xunit;

namespace CalroVio.Tests.Widgets;

public class GestureTests
{
    private class Recorder : AGesture
    {
        public readonly List<AGestureEvent> Events = new();

        public override void OnEvent(AGestureEvent gestureEvent) => Events.Add(gestureEvent);
    }

    [Fact]
    public void TapReachesTopmostVisibleWidgetWithGesturesInItsCoordinates()
    {
        var below = new Recorder();
        var above = new Recorder();
        var covered = new CanvasWidget { Gestures = { below }, Constraints = { Left = 10, Top = 10, Size = (50, 50) } };
        var cover = new CanvasWidget { Gestures = { above }, Constraints = { Left = 30, Top = 30, Size = (50, 50) } };
        var plain = new CanvasWidget { Constraints = { Left = 0, Top = 0, Size = (100, 100) } };
        var root = new RootWidget { Size = (100, 100), Content = new OverflowWidget { Widgets = (covered, cover, plain) } };

        // (40, 45) lies in covered (10–60) and cover (30–80). plain spans everything but has no
        // gestures, and cover, added after covered, receives the tap.
        root.OnEvent(new FingerDownEvent(40, 45, 0));
        root.OnEvent(new FingerUpEvent(41, 46, 0));
        root.OnEvent(new FingerDownEvent(15, 15, 0));

        // Coordinates arrive relative to cover: 40 − 30 = 10 and 45 − 30 = 15. The finger-up goes
        // to the same widget.
        Assert.Collection(above.Events,
            e => Assert.Equal((10f, 15f), (((FingerDownEvent)e).X, ((FingerDownEvent)e).Y)),
            e => Assert.IsType<FingerUpEvent>(e));
        Assert.IsType<FingerDownEvent>(Assert.Single(below.Events));

        cover.Visible = false;
        // With cover hidden, the same point falls through to covered, its second event.
        root.OnEvent(new FingerDownEvent(40, 45, 0));
        Assert.Equal(2, below.Events.Count);
    }

    [Fact]
    public void ButtonClicksOnReleaseInsideAndNotWhenDraggedOut()
    {
        var clicks = 0;
        var button = new ButtonWidget { Text = "Sell", ClickAction = () => clicks++, Constraints = { Left = 0, Top = 0, Size = (100, 40) } };
        button.Command.Add(() => clicks += 10);
        var root = new RootWidget { Size = (200, 200), Content = new OverflowWidget { Widgets = button } };

        root.OnEvent(new FingerDownEvent(50, 20, 0));
        root.OnEvent(new FingerUpEvent(52, 22, 0));
        // One click runs both ClickAction and the Command handler: 1 + 10 = 11.
        Assert.Equal(11, clicks);

        root.OnEvent(new FingerDownEvent(50, 20, 0));
        // The finger leaves the 100 × 40 button before release, so neither handler runs.
        root.OnEvent(new FingerMoveEvent(150, 150, 0));
        root.OnEvent(new FingerUpEvent(150, 150, 0));
        Assert.Equal(11, clicks);
    }

    [Fact]
    public void DragInScrollCancelsThePressedButton()
    {
        var clicks = 0;
        var button = new ButtonWidget { ClickAction = () => clicks++, Constraints = { Height = 40 } };
        var scroll = new ScrollWidget { Size = (100, 100), Content = new VerticalStackWidget { Widgets = (button, new CanvasWidget { Constraints = { Height = 300 } }) } };
        var root = new RootWidget { Size = (100, 100), Content = scroll };

        // y = 30 is inside the 40-high button. Dragging up by 20 scrolls the 340-high content by
        // 20 and cancels the press.
        root.OnEvent(new FingerDownEvent(50, 30, 0));
        root.OnEvent(new FingerMoveEvent(50, 10, 0));
        root.OnEvent(new FingerUpEvent(50, 10, 0));

        Assert.Equal(0, clicks);
        Assert.Equal(20f, scroll.ScrollYValue.Value);
    }

    [Fact]
    public async Task LongPressFiresAfterASecondOfTheLatestHoldOnly()
    {
        var fired = 0;
        var gesture = new LongLeftClickGesture(() => fired++);

        // The first hold is released at once. 850 ms into the second hold nothing has fired,
        // though 1350 ms have passed since the first press.
        gesture.OnEvent(new FingerDownEvent(0, 0, 0));
        gesture.OnEvent(new FingerUpEvent(0, 0, 0));
        await Task.Delay(500);
        gesture.OnEvent(new FingerDownEvent(0, 0, 0));
        await Task.Delay(850);
        Assert.Equal(0, fired);

        // 1850 ms after the latest press the action has fired exactly once.
        await Task.Delay(1000);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void TapFocusesOneInputAtATime()
    {
        var first = new TextInputWidget { Constraints = { Left = 0, Top = 0, Size = (100, 20) } };
        var second = new TextInputWidget { Constraints = { Left = 0, Top = 50, Size = (100, 20) } };
        var root = new RootWidget { Size = (100, 100), Content = new OverflowWidget { Widgets = (first, second) } };

        first.Focused = true;
        // (10, 60) falls in second (y 50–70), which takes focus from first.
        root.OnEvent(new FingerDownEvent(10, 60, 0));
        root.OnEvent(new FingerUpEvent(10, 60, 0));

        Assert.False(first.Focused);
        Assert.True(second.Focused);
    }
}
