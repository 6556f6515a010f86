/*
 * xUnit tests check that each scale's GetScaledValue and GetUnscaledValue undo each other, using
 * hand-picked numbers.
 */
using OnlinePlots.Plots.Scales;
using Xunit;

namespace OnlinePlots.Tests
{
    public class ScaleTests
    {
        [Fact]
        public void LinearScaleBothWays()
        {
            var scale = new LinearScale(2, 3);
            Assert.Equal(13, scale.GetScaledValue(5));
            Assert.Equal(5, scale.GetUnscaledValue(13));
        }

        [Fact]
        public void LogarithmicScaleBothWays()
        {
            var scale = new LogarithmicScale(10);
            // With base 10, 2 maps to 100. Negative values mirror positive ones, and 0 maps to 0.
            Assert.Equal(100, scale.GetScaledValue(2), 10);
            Assert.Equal(-100, scale.GetScaledValue(-2), 10);
            Assert.Equal(0, scale.GetScaledValue(0));
            Assert.Equal(2, scale.GetUnscaledValue(100), 10);
            Assert.Equal(-2, scale.GetUnscaledValue(-100), 10);

            var withCoeff = new LogarithmicScale(2, 3);
            // The second argument changes the result: 3 now maps to 24, and 24 maps back to 3.
            Assert.Equal(24, withCoeff.GetScaledValue(3), 10);
            Assert.Equal(3, withCoeff.GetUnscaledValue(24), 10);
        }
    }
}
