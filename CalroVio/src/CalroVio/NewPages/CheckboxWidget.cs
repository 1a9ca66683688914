/*
 * Builds a checkbox row from a 22×22 icon button and a white text label. Clicking either one flips
 * the state and reports the new value. The Checked property only swaps the icon, so setting it
 * from code does not fire the changed callback.
 */
using System;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class CheckboxWidget : HorizontalStackWidget
{
    readonly ButtonWidget _image;
    readonly ImageRepository _imageRepository;
    readonly Action<bool> _changed;

    /// <summary>
    /// Backing value for Checked. UpdateCheckbox reads this field directly.
    /// </summary>
    bool _checked;
    public bool Checked
    {
        get => _checked;
        set
        {
            _checked = value;
            UpdateCheckbox();
        }
    }

    public CheckboxWidget(
        ImageRepository imageRepository,
        string title,
        Action<bool> changed)
    {
        _imageRepository = imageRepository;
        _changed = changed;

        _image = new ButtonWidget
        {
            Constraints =
            {
                Size = (22, 22),
                Left = 0
            },
            ClickAction = Toggle,
        };

        var label = new ButtonWidget
        {
            Text = title,
            TextColor = (255, 255, 255),
            ClickAction = Toggle,
        };

        // Sets the label width to the measured text width (Item1), so the row is only as wide as
        // icon, spacing and text.
        label.Constraints.Width = imageRepository.MeasureText(label).Item1;

        Spacing = 10;
        Constraints.Height = 22;

        Widgets = new AWidget[]
        {
            _image,
            label
        }.ToImmutableList();

        // Sets the initial unchecked icon, because the icon button is created without one.
        UpdateCheckbox();
    }

    /// <summary>
    /// Shared by both buttons. It goes through the Checked setter, so the icon updates before the
    /// callback receives the new value.
    /// </summary>
    void Toggle()
    {
        Checked = !Checked;
        _changed?.Invoke(Checked);
    }

    void UpdateCheckbox()
    {
        _image.Icon = _checked
            ? _imageRepository.GetImage("ic_check_box_white_48dp.png")!
            : _imageRepository.GetImage("ic_check_box_outline_blank_white_48dp.png")!;
    }
}
