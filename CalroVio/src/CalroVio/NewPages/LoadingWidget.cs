/*
 * Covers its area with a backdrop while work runs, showing a small LOADING card. When ShowMessages
 * is set, it switches after five seconds to a card that cycles status messages. Showing the widget
 * starts a cancellable timed sequence, and hiding it cancels that sequence through the token
 * source field. The message card sizes itself to its text, and its white backing follows that
 * card's height and visibility.
 */
using Utils;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class LoadingWidget : OverflowWidget
{
    public bool ShowMessages { get; set; }

    readonly OverflowWidget _shortPanel;
    readonly VerticalStackWidget _messagePanel;
    readonly TextWidget _message;
    /// <summary>
    /// Token source for the running message sequence; a new one is made on each show and removed on
    /// each hide.
    /// </summary>
    CancellationTokenSource _cts;

    public LoadingWidget()
    {
        var backdrop = new BorderWidget()
        {
            FillColor = 0x00000059u,
        };
        var shortPanelBack = new BorderWidget()
        {
            FillColor = (255, 255, 255),
            Radius = 25
        };
        var shortLoadingText = new TextWidget()
        {
            Text = "LOADING",
            TextColor = ImageRepository.ColorBlueMain,
            FontSize = 16,
        };
        _shortPanel = new OverflowWidget()
        {
            Widgets = (shortPanelBack, shortLoadingText),
            Constraints = { Size = (164, 50) }
        };
        
        var messagePanelBack = new BorderWidget()
        {
            Constraints =
            {
                LeftRight = 15, UseActualHeight = true,
            },
            FillColor = (255, 255, 255),
            Radius = 6, 
        };
        
        _message = new TextWidget()
        {
            Text = _loadingMessages.First(),
            TextColor = ImageRepository.ColorBlackText80,
            Multiline = true,
            FontSize = 16,
        };
        _message.AutoHug();
        var messageLoadingText = new TextWidget()
        {
            Text = "LOADING",
            TextColor = ImageRepository.ColorBlueMain,
            FontSize = 16,
        };
        messageLoadingText.AutoHug();
        _messagePanel = new VerticalStackWidget()
        {
            Constraints = { UseActualHeight = true },
            Padding = (0, 24),
            Spacing = 16,
            Widgets = (_message, messageLoadingText)
        };
        // The stack measures its own height; copying it to the stack and to its backing keeps the
        // white card exactly behind the text.
        _messagePanel.SizeValue.Subscribe(size =>
        {
            _messagePanel.Height = size.Y;
            messagePanelBack.Height = size.Y;
        });
        // The backing hides and shows with the message stack, so toggling the stack alone is
        // enough to swap between the two cards.
        _messagePanel.VisibleValue.Subscribe(vis => messagePanelBack.Visible = vis);
        
        
        Gestures.Add(new SimpleClickGesture());
        Widgets = (backdrop, _shortPanel, messagePanelBack, _messagePanel);
        // Starts hidden; the first show raises the visibility change that starts the sequence.
        Visible = false;

        VisibleValue.SubscribeToChanges(OnVisibleChanged);
    }

    void OnVisibleChanged()
    {
        if (Visible == false)
        {
            Cts.DeleteCts(ref _cts);
        }
        else
        {
            _messagePanel.Visible = false;
            _shortPanel.Visible = true;

            // ShowMessages is read only when the widget becomes visible; changing it while shown
            // has no effect until the next show.
            if (ShowMessages == false) return;
            var token = Cts.NewCts(ref _cts).Token;
            StartLoadingStrategy(token);
        }
    }

    async void StartLoadingStrategy(CancellationToken token)
    {
        _messagePanel.Visible = false;
        _shortPanel.Visible = true;

        // Timeline: shown at 0 s, first message at 5 s, then the next message every 10 s (15, 25,
        // 35 s), wrapping back to the first at 45 s.
        await Task.Delay(5000);
        // Cancellation is checked only after each delay, so a hidden widget's sequence ends when
        // its current delay runs out, without touching the panels again.
        if (token.IsCancellationRequested) return;
        
        _message.Text = _loadingMessages.First();
        _messagePanel.Visible = true;
        _shortPanel.Visible = false;
        
        while (true)
        {
            foreach(var msg in  _loadingMessages)
            {
                _message.Text = msg;
                // Re-laying out after each text change lets the size subscription resize the card
                // to the new number of lines.
                _messagePanel.Layout();

                await Task.Delay(10000);
                if (token.IsCancellationRequested) return;
            }
        }
    }

    static readonly string[] _loadingMessages = [
            "Sending your request",
            "Checking ISBN demand...",
            "Just a moment...\r\nFinding the best deals",
            "Almost there...\r\nCalculating quotes",
        ];
    
}
