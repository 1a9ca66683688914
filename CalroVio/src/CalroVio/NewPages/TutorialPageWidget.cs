/*
 * Builds a four-page onboarding pager. Each page stacks an animated canvas, a text image, a dots
 * image and a Skip/Next row, and the last page shows a Get started button in place of that row.
 * Each canvas keeps its own elapsed-time clock and feeds it to animations wrapped in
 * PingPongInfiniteAnimation. Only the current page's canvas is set to AutoInvalidate, and only
 * while the pager is not animating between pages. Host code reacts through PageIndex and the
 * NextAction, SkipAction and GetStartedAction fields, each of which may be null.
 */
using System;
using System.Collections.Generic;
using Misalio;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class TutorialPageWidget : DefaultPageWidgetBase
{
    private readonly ImageRepository _imageRepository;
    private readonly PagerWidget _pager;
    /// <summary>
    /// Filled by BuildCanvas once per page in build order, so index i matches pager page i, which
    /// UpdatePageAnimation depends on.
    /// </summary>
    private readonly List<CanvasExWidget> _canvasList = new();

    public BindableValue<int> PageIndex => _pager.PageIndexValue;
    public Action NextAction;
    public Action SkipAction;
    public Action GetStartedAction;

    public TutorialPageWidget(ImageRepository imageRepository) : base(imageRepository, null)
    {
        _imageRepository = imageRepository;

        // Pages are built in order 1 to 4 so that the canvases land in _canvasList in the same
        // order as the pager's pages.
        var page1 = BuildPage1();
        var page2 = BuildPage2();
        var page3 = BuildPage3();
        var page4 = BuildPage4();

        _pager = new PagerWidget()
        {
            Pages = (page1, page2, page3, page4),
        };
        // Both subscriptions recompute the flags, so a page change and the start or end of a
        // transition each update which canvas animates.
        _pager.PageIndexValue.Subscribe(UpdatePageAnimation);
        _pager.PageAnimatingValue.Subscribe(UpdatePageAnimation);

        Widgets = _pager;
    }

    private void UpdatePageAnimation()
    {
        // For example, resting on index 1 sets only canvas 1 to true; during a swipe every canvas
        // is false, which freezes all animations.
        for (int i = 0; i < _canvasList.Count; i++)
            _canvasList[i].AutoInvalidate = !_pager.PageAnimatingValue.Value && i == _pager.PageIndexValue.Value;
    }

    private VerticalGridWidget BuildPage1()
    {
        PingPongInfiniteAnimation PointAnimation1() => new PingPongInfiniteAnimation(new Animation()
            .WithDuration(1800)
            .WithBounds(131.7, 87.7)
            .WithEasing(Animation.EaseInOutQuad));
        var anim1 = PointAnimation1();
        var bgImg = _imageRepository.GetImage("tutorial.page1_img_bg.png");
        var item1Img = _imageRepository.GetImage("tutorial.page1_img_item1.png");

        var canvas = BuildCanvas((tdh, t) =>
        {
            tdh.DrawImage(bgImg, 0, 0, tdh.Width, tdh.Height);
            // The item's top is tdh.Height minus the animated value, so y moves between tdh.Height
            // - 131.7 and tdh.Height - 87.7.
            tdh.DrawImage(item1Img, 76.5f, tdh.Height - (float)anim1.GetValue(t), 133.5f, 2.7f);
        });
        var dots = BuildDots(1);
        var message = BuildMessage(1);
        var skipButton = BuildSkipButton();
        return new VerticalGridWidget()
        {
            Widgets = (canvas, message, dots, skipButton),
        };
    }

    private VerticalGridWidget BuildPage2()
    {
        // The sequence moves from 120 to 247 over 1800 ms and then holds at 247 for 300 ms.
        PingPongInfiniteAnimation PointAnimation() => new PingPongInfiniteAnimation(new SequenceAnimation()
            .AddAnimation(new Animation().WithDuration(1800).WithBounds(120, 247).WithEasing(Animation.EaseOutCubic))
            .AddAnimation(new Animation().WithDuration(300).WithBounds(247, 247))
        );

        var anim = PointAnimation();
        var bgImg = _imageRepository.GetImage("tutorial.page2_img_bg.png");
        var fgImg = _imageRepository.GetImage("tutorial.page2_img_fg.png");
        var item1Img = _imageRepository.GetImage("tutorial.page2_img_item1.png");

        var canvas = BuildCanvas((tdh, t) =>
        {
            tdh.DrawImage(bgImg, 0, 0, tdh.Width, tdh.Height);
            // Only x is animated and y stays fixed at 86; fgImg is drawn afterwards, so it covers
            // the item where they overlap.
            tdh.DrawImage(item1Img, (float)anim.GetValue(t), 86, 72, 357);
            tdh.DrawImage(fgImg, 79, 89, 163, 357);
        });
        var dots = BuildDots(2);
        var message = BuildMessage(2);
        var skipButton = BuildSkipButton();
        return new VerticalGridWidget()
        {
            Widgets = (canvas, message, dots, skipButton),
        };
    }

    private VerticalGridWidget BuildPage3()
    {
        // Each Anim drives a single value, either x, y or the sixth DrawImage argument. The
        // instances stay in step because all of them share one duration and easing and are read
        // with the same t.
        PingPongInfiniteAnimation Anim(double x1, double x2) => new PingPongInfiniteAnimation(new Animation()
            .WithDuration(1800)
            .WithBounds(x1, x2)
            .WithEasing(Animation.EaseInOutCubic));

        var item1X = Anim(194, 195);
        var item1Y = Anim(132, 134);
        var item1A = Anim(33, 29);
        var item2X = Anim(259, 253);
        var item2Y = Anim(254, 252);
        var item2A = Anim(0, 7);
        var item3X = Anim(101, 99);
        var item3Y = Anim(83, 80);
        var item3A = Anim(29, 35);

        var bgImg = _imageRepository.GetImage("tutorial.page3_img_bg.png");
        var item1Img = _imageRepository.GetImage("tutorial.page3_img_item1.png");
        var item2Img = _imageRepository.GetImage("tutorial.page3_img_item2.png");

        var canvas = BuildCanvas((tdh, t) =>
        {
            tdh.DrawImage(bgImg, 0, 0, tdh.Width, tdh.Height);
            tdh.DrawImage(item1Img, item1X.GetValueF(t), item1Y.GetValueF(t), 149, 140, item1A.GetValueF(t));
            // item1Img is drawn a second time at 110 by 104 using the item2 animations, so two
            // copies move independently.
            tdh.DrawImage(item1Img, item2X.GetValueF(t), item2Y.GetValueF(t), 110, 104, item2A.GetValueF(t));
            tdh.DrawImage(item2Img, item3X.GetValueF(t), item3Y.GetValueF(t), 80, 95, item3A.GetValueF(t));
        });
        var dots = BuildDots(3);
        var message = BuildMessage(3);
        var skipButton = BuildSkipButton();
        return new VerticalGridWidget()
        {
            Widgets = (canvas, message, dots, skipButton),
        };
    }

    private VerticalGridWidget BuildPage4()
    {
        PingPongInfiniteAnimation Anim(double x1, double x2) => new PingPongInfiniteAnimation(new Animation()
            .WithDuration(1800)
            .WithBounds(x1, x2)
            .WithEasing(Animation.EaseInOutCubic));

        var item1X = Anim(24, 17);
        var item1Y = Anim(300, 289);
        var item1A = Anim(80, 74);
        var item2X = Anim(245, 237);
        var item2Y = Anim(184, 190);
        var item3X = Anim(275, 266);
        var item3Y = Anim(288, 282);
        // Both bounds are 213, so this copy moves only vertically, from 361 to 344.
        var item4X = Anim(213, 213);
        var item4Y = Anim(361, 344);

        var bgImg = _imageRepository.GetImage("tutorial.page4_img_bg.png");
        var fgImg = _imageRepository.GetImage("tutorial.page4_img_fg.png");
        var item1Img = _imageRepository.GetImage("tutorial.page4_img_item1.png");
        var item2Img = _imageRepository.GetImage("tutorial.page4_img_item2.png");

        var canvas = BuildCanvas((tdh, t) =>
        {
            tdh.DrawImage(bgImg, 0, 0, tdh.Width, tdh.Height);
            tdh.DrawImage(item1Img, item1X.GetValueF(t), item1Y.GetValueF(t), 178, 151, item1A.GetValueF(t));
            tdh.DrawImage(item2Img, item2X.GetValueF(t), item2Y.GetValueF(t), 87, 85, 0);
            tdh.DrawImage(item2Img, item3X.GetValueF(t), item3Y.GetValueF(t), 68, 67, 0);
            tdh.DrawImage(item2Img, item4X.GetValueF(t), item4Y.GetValueF(t), 46, 45, 0);
            // fgImg is drawn last, above the items, with a fixed sixth argument of 21 where the
            // items use animated values.
            tdh.DrawImage(fgImg, 10, 220, 161, 207, 21);
        });
        var dots = BuildDots(4);
        var message = BuildMessage(4);

        // Takes the place of the Skip/Next row on the last page, with the same side and vertical
        // margins but 48 high instead of 32.
        var getStarted = new ButtonWidget()
        {
            Constraints = { LeftRight = 40, Top = 8, Bottom = 40, Height = 48 },
            ClickAction = () => GetStartedAction?.Invoke(),
            Text = "Get started",
            TextColor = (255, 255, 255),
            BorderRadius = 9,
            BorderFillColor = RgbaColor.FromRgb(0x52BEFF),
        };
        return new VerticalGridWidget()
        {
            Widgets = (canvas, message, dots, getStarted),
        };
    }

    /// <summary>
    /// The empty TextWidget fills the middle grid cell, which pushes Skip and Next to opposite
    /// sides.
    /// </summary>
    private HorizontalGridWidget BuildSkipButton()
    {
        var skip = new ButtonWidget()
        {
            Constraints = { Width = 50 },
            TextSize = 16,
            TextColor = RgbaColor.FromRgb(0x52BEFF),
            Text = "Skip",
            ClickAction = () => SkipAction?.Invoke(),
        };
        var next = new ButtonWidget()
        {
            Constraints = { Width = 50 },
            TextSize = 16,
            TextColor = RgbaColor.FromRgb(0x52BEFF),
            Text = "Next",
            ClickAction = () =>
            {
                // NextAction runs before the pager advances; page 4 has no Next button, so this
                // advance happens only from pages 1 to 3.
                NextAction?.Invoke();
                _pager.NextPage();
            },
        };
        return new HorizontalGridWidget()
        {
            Constraints = { LeftRight = 40, Top = 8, Bottom = 40, Height = 32 },
            Widgets = (skip, new TextWidget(), next),
        };
    }

    private CanvasExWidget BuildCanvas(Action<TransformedDrawHelper, TimeSpan> onDraw)
    {
        var canvas = new CanvasExWidget();
        _canvasList.Add(canvas);

        // These locals are captured by the DrawFunc, so each canvas keeps its own clock that
        // advances only when that canvas draws.
        var startTime = DateTime.UtcNow;
        var time = TimeSpan.Zero;
        var limit = TimeSpan.FromMilliseconds(100);
        canvas.DrawFunc = dh =>
        {
            // All coordinates passed to onDraw belong to the 393 by 464 space handed to
            // InnerCenter.
            var tdh = TransformedDrawHelper.InnerCenter(dh, 393, 464);
            var now = DateTime.UtcNow;
            var delta = now - startTime;
            startTime = now;
            // Each step is capped at 100 ms, so after a pause in redrawing the animation resumes
            // near where it stopped. For example, a gap of 5 s adds only 100 ms.
            time += delta < limit ? delta : limit;

            onDraw(tdh, time);
        };
        return canvas;
    }

    /// <summary>
    /// The index is 1-based and gives image names tutorial.page1 to page4, while the pager's
    /// PageIndex starts at 0.
    /// </summary>
    private AWidget BuildDots(int index)
    {
        return new ImageWidget()
        {
            Image = _imageRepository.GetImage($"tutorial.page{index}_dots.png"),
            ImageAlignment = ImageAlignment.Center,
            Constraints = { Height = 6, Top = 24, Bottom = 32 },
        };
    }

    private AWidget BuildMessage(int index)
    {
        return new ImageWidget()
        {
            Image = _imageRepository.GetImage($"tutorial.page{index}_text.png"),
            ImageAlignment = ImageAlignment.Center,
            Constraints = { Height = 122, Top = 48 },
        };
    }
}
