using Utils;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

/// <summary>
/// Full-screen overlay; the click gesture catches taps so they do not reach the widgets beneath it.
/// </summary>
internal class LoadingWidget : OverflowWidget
{
    public bool ShowMessages { get; set; }

    readonly OverflowWidget _panel1;
    readonly VerticalStackWidget _panel2;
    readonly TextWidget _message2;
    CancellationTokenSource _cts;

    public LoadingWidget()
    {
        var back1 = new BorderWidget()
        {
            FillColor = 0x00000059u,
        };
        var white1 = new BorderWidget()
        {
            FillColor = (255, 255, 255),
            Radius = 25
        };
        var loadingText1 = new TextWidget()
        {
            Text = "LOADING",
            TextColor = ImageRepository.ColorBlueMain,
            FontSize = 16,
        };
        _panel1 = new OverflowWidget()
        {
            Widgets = (white1, loadingText1),
            Constraints = { Size = (164, 50) }
        };
        
        var white2 = new BorderWidget()
        {
            Constraints =
            {
                LeftRight = 15, UseActualHeight = true,
            },
            FillColor = (255, 255, 255),
            Radius = 6, 
        };
        
        _message2 = new TextWidget()
        {
            Text = _loadingMessages.First(),
            TextColor = ImageRepository.ColorBlackText80,
            Multiline = true,
            FontSize = 16,
        };
        _message2.AutoHug();
        var loadingText2 = new TextWidget()
        {
            Text = "LOADING",
            TextColor = ImageRepository.ColorBlueMain,
            FontSize = 16,
        };
        loadingText2.AutoHug();
        _panel2 = new VerticalStackWidget()
        {
            Constraints = { UseActualHeight = true },
            Padding = (0, 24),
            Spacing = 16,
            Widgets = (_message2, loadingText2)
        };
        _panel2.SizeValue.Subscribe(size =>
        {
            _panel2.Height = size.Y;
            white2.Height = size.Y;
        });
        _panel2.VisibleValue.Subscribe(vis => white2.Visible = vis);
        
        
        // Taps on the overlay are absorbed here and do nothing.
        Gestures.Add(new SimpleClickGesture());
        Widgets = (back1, _panel1, white2, _panel2);
        Visible = false;

        VisibleValue.SubscribeToChanges(OnVisibleChanged);
    }

    /// <summary>
    /// Hiding cancels the running message loop; showing always starts with the short panel.
    /// </summary>
    void OnVisibleChanged()
    {
        if (Visible == false)
        {
            Cts.DeleteCts(ref _cts);
        }
        else
        {
            _panel2.Visible = false;
            _panel1.Visible = true;

            // With ShowMessages off only the short panel is shown and no loop starts.
            if (ShowMessages == false) return;
            var token = Cts.NewCts(ref _cts).Token;
            StartLoadingStrategy(token);
        }
    }

    /// <summary>
    /// After 5 seconds switches to the message panel, then shows each message for 10 seconds in a
    /// cycle until the token is cancelled.
    /// </summary>
    async void StartLoadingStrategy(CancellationToken token)
    {
        _panel2.Visible = false;
        _panel1.Visible = true;

        await Task.Delay(5000);
        if (token.IsCancellationRequested) return;
        
        _message2.Text = _loadingMessages.First();
        _panel2.Visible = true;
        _panel1.Visible = false;
        
        while (true)
        {
            foreach(var msg in  _loadingMessages)
            {
                _message2.Text = msg;
                // Multiline messages change height, so the stack is laid out again for each one.
                _panel2.Layout();

                await Task.Delay(10000);
                if (token.IsCancellationRequested) return;
            }
        }
    }

    /// <summary>
    /// Must not be empty: the constructor and loop read the first entry.
    /// </summary>
    static readonly string[] _loadingMessages = [
            "Sending your request",
            "Checking ISBN demand...",
            "Just a moment...\r\nFinding the best deals",
            "Almost there...\r\nCalculating quotes",
        ];
    
}
