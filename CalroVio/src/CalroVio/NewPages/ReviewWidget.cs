/*
 * Review prompt overlay: a dimmed background with a white box holding an image, question text,
 * five star buttons, Submit and Not now. Clicking a star records the count and lights that many
 * stars. The first click also enables Submit, which until then has the disabled style and no click
 * action. Owners read StarCount and supply NotNowAction and SubmitAction.
 */
using System;
using System.Collections.Generic;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
  internal class ReviewWidget : OverflowWidget
  {
    public Action NotNowAction;
    public Action SubmitAction;

    /// <summary>
    /// Stays -1 until a star is clicked, then holds 1 to 5.
    /// </summary>
    public int StarCount => _selectedStars;
    
    private readonly IImage _goldStar;
    private readonly IImage _greyStar;

    private readonly List<ButtonWidget> _starsList = new();
    private readonly ButtonWidget _submitButton;
    
    private int _selectedStars = -1;
    
    public ReviewWidget(ImageRepository imageRepository)
    {
      _goldStar = imageRepository.GetImage("ui2.rate_star_gold.png");
      _greyStar = imageRepository.GetImage("ui2.rate_star_grey.png");
      
      // Partly transparent black that dims whatever lies behind the box.
      var background = new BorderWidget
      {
        FillColor = (0, 0, 0, 89)
      };
      var box = new BorderWidget
      {
        FillColor = (255, 255, 255),
        Radius = 15
      };
      var boxTom = new ImageWidget
      {
        Image = imageRepository.GetImage("ui2.review_box_tom.png"),
        Constraints =
        {
          Size = (143, 147),
          Top = 26
        }
      };
      var question = new TextWidget
      {
        Text = "Enjoying our App?",
        TextSize = 20,
        TextColor = (51, 51, 51),
        VerticalTextAlignment = TextAlignment.Beginning,
        Constraints =
        {
          Height = 40,
          Top = 197
        }
      };
      var request = new TextWidget
      {
        Text = "Please rate it.",
        TextSize = 16,
        TextColor = (102, 102, 102),
        VerticalTextAlignment = TextAlignment.Beginning,
        Constraints =
        {
          Height = 40,
          Top = 233
        }
      };
      for (var i = 1; i <= 5; ++i)
      {
        // Copies the loop variable so each click handler keeps its own star number; without the
        // copy, every handler would capture the shared i and see its final value of 6.
        var star = i;
        var starButton = new ButtonWidget
        {
          Icon = _greyStar,
          ClickAction = () => OnStarClicked(star)
        };
        _starsList.Add(starButton);
      }
      var starsLayout = new HorizontalGridWidget
      {
        Widgets = _starsList.ToImmutableList<AWidget>(),
        Constraints =
        {
          LeftRight = 49,
          Top = 279,
          Height = 34
        }
      };
      _submitButton = new ButtonWidget
      {
        StyleId = "PrimaryDisabled",
        Text = "Submit",
        Constraints =
        {
          LeftRight = 16,
          Top = 337,
          Height = 48
        },
        // ClickAction = updated when star clicked
      };
      var notNowButton = new ButtonWidget
      {
        StyleId = "Secondary",
        Text = "Not now",
        Constraints =
        {
          LeftRight = 16,
          Top = 401,
          Height = 48
        },
        ClickAction = () => NotNowAction?.Invoke()
      };
      // The Top constraints place each part at a fixed offset inside the 300 by 465 box.
      var contentWidget = new OverflowWidget
      {
        Constraints =
        {
          Size = (300, 465)
        },
        Widgets = (
          box,
          boxTom,
          question,
          request,
          (starsLayout, _submitButton, notNowButton)
        )
      };
      Widgets = (background, contentWidget);
      
      Gestures.Add(new SimpleClickGesture(null));
    }

    private void OnStarClicked(int index)
    {
      _selectedStars = index;
      // The button at 0-based position i turns gold when i < index: index 3 makes the first three
      // gold and the last two grey.
      for (var i = 0; i < _starsList.Count; ++i) _starsList[i].Icon = i < index
        ? _goldStar
        : _greyStar;
      _submitButton.StyleId = "Primary";
      // Reassigned on each click; the lambda reads SubmitAction at click time, so the owner may
      // set it later.
      _submitButton.ClickAction = () => SubmitAction?.Invoke();
    }
  }
}
