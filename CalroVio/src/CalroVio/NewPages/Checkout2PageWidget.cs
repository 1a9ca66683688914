/*
 * Lays out the address form for checkout step 2. It has a top menu, a step image, and a scrolling
 * stack of street, apartment, city, state and ZIP fields with a Next button. A state picker popup
 * is layered over the form. The page holds no logic of its own: it exposes the field texts as
 * properties and forwards back, next, suggestion requests and chosen suggestions to the controller
 * set in Listener. The street field drives an autocomplete dropdown. Focus and text changes ask
 * the controller for suggestions, and the controller answers through SetStreetSuggestions.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Services;
using Widgets.Core;
using Widgets.Ext;
using Widgets.Maui.Controls;

namespace CalroVio.NewPages;

internal class Checkout2PageWidget : DefaultPageWidgetBase
{
    private readonly VerticalStackWidget _stack;
    
    private readonly CheckoutDropdownWidget _country;
    private readonly CheckoutInputWidget _street;
    private readonly DropdownListWidget _streetDropdownList;
    private readonly CheckoutInputWidget _apartment;
    private readonly CheckoutInputWidget _city;
    private readonly CheckoutDropdownWidget _state;
    private readonly PopupChooseOneWithScrollWidget _statesPopup;
    private readonly CheckoutInputWidget _zip;

    public string Country
    {
        get => _country.Text;
        set => _country.Text = value;
    }

    public string Street
    {
        get => _street.Text;
        set => _street.Text = value;
    }

    public string Apartment
    {
        get => _apartment.Text;
        set => _apartment.Text = value;
    }

    public string City
    {
        get => _city.Text;
        set => _city.Text = value;
    }

    /// <summary>
    /// Setting State also highlights the same entry in the popup, so the list opens on the current
    /// choice.
    /// </summary>
    public string State
    {
        get => _state.Text;
        set
        {
            _state.Text = value;
            _statesPopup.HighlightItem(value);
        }
    }

    /// <summary>
    /// Set-only. After replacing the items it highlights the current State again, because the new
    /// list needs its highlight restored.
    /// </summary>
    public IReadOnlyList<string> StateList
    {
        set
        {
            _statesPopup.SetItems(value);
            _statesPopup.HighlightItem(State);
        }
    }

    public string Zip
    {
        get => _zip.Text;
        set => _zip.Text = value;
    }

    /// <summary>
    /// Every forwarded action checks this for null, so the page does nothing until a controller is
    /// assigned.
    /// </summary>
    public Checkout2PageController? Listener { get; internal set; }
    
    public Checkout2PageWidget(ImageRepository imageRepository, IPlatformInfo? platformInfo = null) : base(imageRepository, platformInfo)
    {
        var safeAreaInsetsTop = (float)platformInfo.SafeAreaInsetsTop;

        _statesPopup = new PopupChooseOneWithScrollWidget(imageRepository)
        {
            Header = "State",
            SelectItemAction = OnStateChanging
        };

        var whiteBackground = new BorderWidget
        {
            FillColor = (0xFF, 0xFF, 0xFF),
        };

        var backContainer = new DefaultWhiteTopMenuWidget(imageRepository, safeAreaInsetsTop)
        {
            Title = "Checkout",
            BackArrowAction = () => Listener?.Back(),
        };

        var iconStep = new ImageWidget
        {
            Image = imageRepository.GetImage("checkout_step_2.png")!,
            ImageAlignment = ImageAlignment.Stretch,
            Constraints =
            {
                Height = 39
            },
        };

        var topContainer = new TextWidget
        {
            Text = "Step 2. Address",
            FontSize = 20,
            Font = imageRepository.OpenSans600,
            HorizontalTextAlignment = TextAlignment.Start,
            Constraints =
            {
                Height = 38
            },
        };

        _country = new CheckoutDropdownWidget(imageRepository)
        {
            Label = "COUNTRY",
            Hint = "Select country"
        };

        _street = new CheckoutInputWidget(imageRepository)
        {
            Label = "STREET NUM, P.O. BOX, C/O",
            Hint = "Street num, P.O. box, c/o",
        };

        _streetDropdownList = new DropdownListWidget
        {
            Command = OnSuggestionSelected,
            Constraints =
            {
                Top = -15,
                Order = 1
            }
        };

        _apartment = new CheckoutInputWidget(imageRepository)
        {
            Label = "APT, UNIT, STE, FLOOR, ETC",
            Hint = "Apt, unit, ste, floor, etc",
        };

        _city = new CheckoutInputWidget(imageRepository)
        {
            Label = "CITY",
            Hint = "Enter your city",
        };

        _state = new CheckoutDropdownWidget(imageRepository)
        {
            Label = "STATE",
            Hint = "Select state",
        };
        // The state field opens the popup instead of taking typed input.
        _state.Command.Add(ShowStateListPopup);

        _zip = new CheckoutInputWidget(imageRepository)
        {
            Label = "ZIP",
            Hint = "e.g. 10001",
        };

        var next = new ButtonWidget
        {
            StyleId = MisalioTheme.PrimaryStyle,
            Text = "Next",
            Constraints =
            {
                Height = 46,
                Top = 5
            },
            ClickAction = () =>
                {
                    // Clears input focus before Next runs. Through the focus subscription, this
                    // also hides the street suggestion list.
                    UnfocusAll();
                    Listener?.Next();
                },
        };

        // A tap on the stack's empty area unfocuses the inputs.
        _stack = new VerticalStackWidget
        {
            Padding = 15,
            Spacing = 15,
            Widgets = new AWidget[]
            {
                topContainer, _street, _apartment, _city, _state, _zip, next,
                _streetDropdownList
            }.ToImmutableList(),
            Gestures = { new UnfocusGesture(UnfocusAll) }
        };

        var scrollBody = new ScrollWidget
        {
            Content = _stack,
            Constraints =
            {
                Order = 10
            }
        };

        var bottomGradient = new GradientWidget();

        var main = new VerticalGridWidget
        {
            Widgets = new AWidget[]
            {
                backContainer,
                iconStep,
                scrollBody,
                bottomGradient
            }.ToImmutableList()
        };

        Widgets = new AWidget[]
        {
            whiteBackground,
            main,
            _statesPopup,
            _loading,
            _noInternet,
        }.ToImmutableList();

        // Both text and focus changes are routed to RequestSuggestion. Typing in the focused field
        // asks for new suggestions, and losing focus hides the list.
        _street.TextValue.SubscribeToChanges(RequestSuggestion);
        _street.FocusedValue.SubscribeToChanges(RequestSuggestion);
    }

    /// <summary>
    /// Unfocusing the street field after the controller fills in the fields hides the dropdown
    /// through the focus subscription.
    /// </summary>
    void OnSuggestionSelected(string item)
    {
        Listener?.OnSuggestionSelected(item);
        _street.Focused = false;
    }

    private void ShowStateListPopup()
    {
        UnfocusAll();
        _statesPopup.HighlightItem(_state.Text);
        _statesPopup.Visible = true;
    }

    /// <summary>
    /// Writes to _state directly rather than through State, so it does not call HighlightItem
    /// again. ShowStateListPopup highlights the value the next time the popup opens.
    /// </summary>
    void OnStateChanging(string value)
    {
        _state.Text = value;
    }

    /// <summary>
    /// Affects only direct children of _stack that are CheckoutInputWidget.
    /// </summary>
    void UnfocusAll()
    {
        foreach (var child in _stack.Widgets)
        {
            if (child is CheckoutInputWidget ciw)
                ciw.Focused = false;
        }
    }


    private void RequestSuggestion()
    {
        if (_street.Focused)
            Listener?.OnRequestSuggestion();
        else
            _streetDropdownList.Visible = false;
    }

    /// <summary>
    /// Checks focus again because results arrive asynchronously. If the user left the field before
    /// the lookup finished, the list stays hidden. Null or empty results also hide it.
    /// </summary>
    internal void SetStreetSuggestions(IReadOnlyList<string>? items)
    {
        if (!_street.Focused || items == null || items.Count == 0)
        {
            _streetDropdownList.Visible = false;
            return;
        }

        _streetDropdownList.SetItems(items);
        _streetDropdownList.Visible = true;
    }
}
