/*
 * Shows a centered single-choice popup: a header with a close button over a list of text buttons
 * separated by thin dividers. The vertical stack is the foreground of PopupWidgetBase, which
 * centers it over the fog and the white backing, and any change in the stack's size re-centers it.
 * SetItems rebuilds the whole list. Picking an item calls SelectItemAction with its name and then
 * closes, and closing also clears the action, so callers set it again each time the popup opens.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class PopupChooseOneWidget : PopupWidgetBase
{
    public string Header
    {
        get => _headerText.Text;
        set => _headerText.Text = value;
    }

    public Action<string> SelectItemAction;
    
    readonly TextWidget _headerText;
    readonly HorizontalGridWidget _headerHost;
    readonly VerticalStackWidget _verticalStack;

    public PopupChooseOneWidget(ImageRepository imageRepository)
    {
        _headerText = new TextWidget()
        {
            TextColor = 0x000000CCu,
            HorizontalTextAlignment = TextAlignment.Left,
            Font = imageRepository.SemiBold,
            FontSize = 18,
        }; 

        _headerHost = new HorizontalGridWidget()
        {
            Constraints = { Left = 5, Height = 30, Bottom = 10 },
            Widgets = (
                _headerText,
                new ButtonWidget()
                {
                    Constraints = { Size = (30, 30), },
                    Icon = imageRepository.GetImage("close_dialog_cross.png"),
                    ClickAction = OnClose
                }
            )
        };

        _verticalStack = new VerticalStackWidget()
        {
            Padding = 10,
            Width = 300
        };
        ForegroundWidgetValue.Value = _verticalStack;
        
        // Adding or removing items changes the stack's size, which would leave it off center
        // without this re-layout.
        _verticalStack.SizeValue.Subscribe(_ => LayoutInternal());
    }


    void OnClose()
    {
        Visible = false;
        SelectItemAction = null;
    }

    void OnSelectItem(string name)
    {
        // The action is invoked before OnClose because closing sets it to null.
        SelectItemAction?.Invoke(name);
        OnClose();
    }
    
    public void SetItems(IReadOnlyList<string> value)
    {
        // Plain names are shown with none of them marked as selected.
        SetItems(value.Select(it => (it, false)).ToList());
    }
     
    public void SetItems(IReadOnlyList<(string name, bool selected)> value)
    {
        // The header is put back as the first child on every rebuild. Three items give six
        // children: header, item, divider, item, divider, item; an empty list leaves only the
        // header.
        List<AWidget> widgets = [
            _headerHost,
        ];
        // True once an item has been added, meaning a divider is needed.
        var needsDivider = false;
        foreach (var (name, selected) in value)
        {
            if (needsDivider)
            {
                widgets.Add(new BorderWidget()
                {
                    Constraints =
                    {
                        Height = 1,
                        LeftRight = 5,
                    },
                    FillColor = ImageRepository.ColorBlueSecondary
                });
            }
            needsDivider = true;
            
            widgets.Add(new ButtonWidget()
            {
                Constraints =
                {
                    Height = 47,
                    Left = 5
                },
                Text = name,
                TextColor = selected ? ImageRepository.ColorBlueMain : 0x000000CCu, 
                HorizontalTextAlignment = TextAlignment.Left,
                FontSize = 16,
                ClickAction = () => OnSelectItem(name)
            });
        }
        _verticalStack.Widgets = widgets.ToImmutableList();
    }
}
