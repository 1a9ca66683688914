/*
 * Shows a value on a tappable background with a down arrow and can switch into an in-place text
 * editor. Tapping fires Command. Edit swaps in the input, and losing focus swaps back and copies
 * any changed text. A static field tracks the input being edited across all instances, so Unfocus
 * can end editing from anywhere.
 */
using System;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
	class DropdownWidget: OverflowWidget
	{
		/// <summary>
		/// Shared by every instance; holds at most the one input last put into editing.
		/// </summary>
		private static TextInputWidget? _focused;
		
		private readonly ButtonWidget _textBack;
		private readonly BorderWidget _inputBack;
		private readonly TextInputWidget _input;
		private readonly ImageWidget _arrow;
		private readonly TextWidget _text;

		public readonly BindableCallback Command;
		
		public event Action? TextChanged;

		public string Text
		{
			get => _text.Text;
			set => _text.Text = value;
		}
		public TextAlignment HorizontalTextAlignment
		{
			get => _text.HorizontalTextAlignment;
			set
			{
				_text.HorizontalTextAlignment = value;
				// Start alignment gets a 10-unit indent; any other alignment gets none.
				_text.Constraints.Left = value == TextAlignment.Start ? 10 : 0;
			}
		}
		

		public DropdownWidget(ImageRepository imageRepository)
		{
			Command = new BindableCallback();
			_textBack = new ButtonWidget()
			{
				BorderFillColor = ImageRepository.ColorBlueSecondary,
				BorderRadius = 6
			}
			.Do(it => it.Command.Add(Command.Fire));

			_text = new TextWidget()
			{
				Constraints =
				{
					Left = 10,
					Right = 28,
				},
				TextColor = (RgbaColor)(0, 0, 0, 204),
			};

			_inputBack = new BorderWidget()
			{
				StrokeColor = ImageRepository.ColorBlueMain,
				StrokeThickness = 1,
				FillColor = RgbaColor.FromRgb(0xffffff),
				Radius = 6,
				Visible = false,
			};

			_input = new TextInputWidget()
			{
				Constraints =
				{
					Left = 5,
					Right = 28,
				},
				TextColor = (RgbaColor)(0, 0, 0, 204),
				Visible = false,
				InputType = TextInputWidget.InputTypes.Text
			};
			
			_arrow = new ImageWidget()
			{
				Constraints =
				{
					Size = (20, 20),
					Right = 13,
				},
				Image = imageRepository.GetImage("arrow_down.png")
			};

			Widgets = (_textBack, _text, _inputBack, _input, _arrow);
			
			_input.FocusedValue.Subscribe(OnFocusChanged);
		}

		public static void Unfocus()
		{
			// The field is cleared before unfocusing so the focus handler finds nothing left to
			// reset.
			var f = _focused;
			_focused = null;
			
			if (f != null)
				f.Focused = false;
		}
		
		private void OnFocusChanged(bool value)
		{
			// Only focus loss matters; gaining focus is already handled by Edit.
			if (!value)
			{
				if (_focused == _input)
				{
					_focused = null;
				}
				
				_textBack.Visible = _text.Visible = true;
				_inputBack.Visible = _input.Visible = false;

				// TextChanged fires only when the edited text differs, so opening and closing
				// unchanged raises nothing.
				if (_text.Text != _input.Text)
				{
 					_text.Text = _input.Text;
					TextChanged?.Invoke();
				}
			}
		}

		internal void Edit()
		{
			_input.Text = _text.Text;

			_textBack.Visible = _text.Visible = false;
			_inputBack.Visible = _input.Visible = true;

			// Puts the caret at the end, e.g. (3, 3) for "abc".
			_input.Selection = (_input.Text.Length, _input.Text.Length);
			_input.Focused = true;
			_focused = _input;
		}
	}
}
