/*
 * Tests the animation classes. A sequence plays its parts one after another over their summed
 * duration. The ping-pong wrapper runs the sequence forward, then backward. Each easing starts at
 * the first bound, ends at the second and stays there after the duration.
 */
using System;
using CalroVio.NewPages;
using Xunit;

namespace CalroVio.Tests.Screens;

public class AnimationTests
{
    [Fact]
    public void SequencePlaysItsPartsInTurnAndPingPongGoesBack()
    {
        var sequence = new SequenceAnimation()
            .AddAnimation(new Animation().WithDuration(1000).WithBounds(100, 200))
            .AddAnimation(new Animation().WithDuration(500).WithBounds(200, 200));
        var pingPong = new PingPongInfiniteAnimation(sequence);

        Assert.Equal(TimeSpan.FromMilliseconds(1500), sequence.Duration);
        // At 500 ms the first part (100 to 200 over 1000 ms) is halfway, giving 150. At 1200 ms
        // the second part holds 200.
        Assert.Equal(150, sequence.GetValue(TimeSpan.FromMilliseconds(500)), 3);
        Assert.Equal(200, sequence.GetValue(TimeSpan.FromMilliseconds(1200)), 3);
        // At 2500 ms the run is 1000 ms into the backward pass, which is sequence time 500 and
        // gives 150. At 3500 ms it is 500 ms into the next forward pass, again 150.
        Assert.Equal(150, pingPong.GetValue(TimeSpan.FromMilliseconds(2500)), 3);
        Assert.Equal(150, pingPong.GetValue(TimeSpan.FromMilliseconds(3500)), 3);
    }

    [Fact]
    public void EasingsStartAtTheFirstBoundAndEndAtTheSecond()
    {
        foreach (var easing in new[] { Animation.EaseInOutQuad, Animation.EaseInOutCubic, Animation.EaseOutCubic, Animation.EaseOutBack })
        {
            var animation = new Animation().WithDuration(400).WithBounds(31, 79).WithEasing(easing);
            Assert.Equal(31, animation.GetValue(TimeSpan.Zero), 3);
            Assert.Equal(79, animation.GetValue(TimeSpan.FromMilliseconds(400)), 3);
            // Past the duration the value stays at the second bound.
            Assert.Equal(79, animation.GetValue(TimeSpan.FromMilliseconds(900)), 3);
        }
    }
}
