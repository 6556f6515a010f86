/*
 * xUnit tests pin down what the plot data sets return from GetValue. They cover discrete sets
 * built from points, or from a start and a step, under each interpolation type. They also cover a
 * continuous set wrapping a function, and Interval intersection and subtraction. Each case uses
 * small numbers that can be checked by hand.
 */
using System;
using OnlinePlots.Plots.DataSets;
using Xunit;

namespace OnlinePlots.Tests
{
    public class DiscretePlotDataSetTests
    {
        /// <summary>
        /// Points (0,0), (1,1), (2,4), (3,9): x squared at four sorted integer arguments.
        /// </summary>
        private static DiscretePlotDataSet Squares(InterpolationType interpolationType)
        {
            return new DiscretePlotDataSet(new double[] { 0, 1, 2, 3 }, new double[] { 0, 1, 4, 9 }, interpolationType);
        }

        [Theory]
        [InlineData(InterpolationType.Step)]
        [InlineData(InterpolationType.Linear)]
        [InlineData(InterpolationType.Spline)]
        public void GivenPointAndOutsideTheRange(InterpolationType interpolationType)
        {
            var dataSet = Squares(interpolationType);
            // At a stored argument every interpolation returns the stored value exactly.
            Assert.Equal(4, dataSet.GetValue(2));
            // Outside the points the first and the last values stand.
            Assert.Equal(0, dataSet.GetValue(-1));
            Assert.Equal(9, dataSet.GetValue(5));
        }

        [Fact]
        public void BetweenPoints()
        {
            // Step takes the next point's value.
            Assert.Equal(4, Squares(InterpolationType.Step).GetValue(1.5));
            // Linear at 1.5 lies halfway between 1 and 4, which gives 2.5.
            Assert.Equal(2.5, Squares(InterpolationType.Linear).GetValue(1.5), 10);
            // The cubic with central-difference slopes is exact for x^2 between inner points.
            Assert.Equal(2.25, Squares(InterpolationType.Spline).GetValue(1.5), 10);
        }

        [Fact]
        public void PointsGivenOutOfOrderKeepTheirValues()
        {
            // The pairs are (3,1), (1,2), (0,0), (2,3). Sorted by argument they become (0,0),
            // (1,2), (2,3), (3,1), and each y must stay with its own x.
            var dataSet = new DiscretePlotDataSet(new double[] { 3, 1, 0, 2 }, new double[] { 1, 2, 0, 3 }, InterpolationType.Linear);
            Assert.Equal(3, dataSet.GetValue(2));
            // Halfway between (0,0) and (1,2) gives 1.
            Assert.Equal(1, dataSet.GetValue(0.5), 10);
            // The values outside the range come from the smallest and the largest argument.
            Assert.Equal(0, dataSet.GetValue(-1));
            Assert.Equal(1, dataSet.GetValue(7));
        }

        [Fact]
        public void StartAndFractionalStepGiveOneArgumentAValue()
        {
            // Ten steps of 0.1 add up to less than 1, which once gave an eleventh argument.
            var dataSet = new DiscretePlotDataSet(0, 0.1, new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, InterpolationType.Linear);
            // The arguments are 0, 0.1, ..., 0.9 with values 0 to 9, so 0.5 maps to 5.
            Assert.Equal(5, dataSet.GetValue(0.5), 10);
            // 0.95 lies past the last argument 0.9, so it takes the last value, 9.
            Assert.Equal(9, dataSet.GetValue(0.95));
        }

        [Fact]
        public void SplineFollowsStraightDataUpToTheLastPoint()
        {
            var dataSet = new DiscretePlotDataSet(new double[] { 0, 1, 2, 3 }, new double[] { 0, 2, 4, 6 }, InterpolationType.Spline);
            // The data are y = 2x. At 2.5, between the last two points, the spline must give 5, as
            // a straight line does.
            Assert.Equal(5, dataSet.GetValue(2.5), 10);
        }
    }

    public class ContinousPlotDataSetTests
    {
        [Fact]
        public void ValuesOfTheFunctionAndNaNWhereItThrows()
        {
            // The function throws for negative x, and the data set must turn that into NaN rather
            // than let the exception out.
            var dataSet = new ContinousPlotDataSet(x =>
            {
                if (x < 0) throw new ArgumentException();
                return Math.Sqrt(x);
            });
            Assert.Equal(3, dataSet.GetValue(9));
            Assert.True(double.IsNaN(dataSet.GetValue(-1)));
        }
    }

    public class IntervalTests
    {
        [Fact]
        public void IntersectWith()
        {
            // [0,10] and [5,20] overlap in [5,10]. Disjoint intervals give an empty one.
            var intersection = new Interval(0, 10).IntersectWith(new Interval(5, 20));
            Assert.Equal(5, intersection.MinValue);
            Assert.Equal(10, intersection.MaxValue);
            Assert.True(new Interval(0, 1).IntersectWith(new Interval(2, 3)).IsEmpty());
        }

        [Fact]
        public void Minus()
        {
            // Minus returns an array of the pieces left over. Cutting away the right end leaves
            // [0,5].
            var left = new Interval(0, 10).Minus(new Interval(5, 20));
            Assert.Single(left);
            Assert.Equal(0, left[0].MinValue);
            Assert.Equal(5, left[0].MaxValue);

            var right = new Interval(0, 10).Minus(new Interval(-5, 5));
            Assert.Single(right);
            Assert.Equal(5, right[0].MinValue);
            Assert.Equal(10, right[0].MaxValue);

            // A hole in the middle splits the interval into [0,2] and [8,10].
            var both = new Interval(0, 10).Minus(new Interval(2, 8));
            Assert.Equal(2, both.Length);
            Assert.Equal(2, both[0].MaxValue);
            Assert.Equal(8, both[1].MinValue);

            // Removing nothing leaves one piece that keeps its length of 10.
            var disjoint = new Interval(0, 10).Minus(new Interval(20, 30));
            Assert.Single(disjoint);
            Assert.Equal(10, disjoint[0].Length);
        }
    }
}
