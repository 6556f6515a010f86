/*
 * Supplies plot values by calling a delegate, and tracks sampled extrema over an argument range.
 * GetValue turns any exception from the delegate into NaN. FindExtremaValues samples GetValue,
 * skips NaN results, and records the smallest and largest value and the smallest and largest
 * finite value, each with its argument. These results and the last sampled interval stay in
 * fields, so a later call can scan only the part of a new interval not already covered.
 */
using System;
using System.Linq;
using System.Windows;

namespace OnlinePlots.Plots.DataSets {
    public class ContinousPlotDataSet : PlotDataSet {

        /// <summary>
        /// The default returns 0 for every argument.
        /// </summary>
        private FunctionDelegate function =
            x => {
                return 0;
            };

        public FunctionDelegate Function
        {
            get { return function; }
            set { function = value; }
        }

        /// <summary>
        /// Number of sampling steps used for a full scan.
        /// </summary>
        private int stepsCount = 1000;

        private Interval lastUsedArgumentInterval = new Interval(0, 0);

        /// <summary>
        /// Sentinels that the first non-NaN sample replaces. ContainsValue is false for NaN, so
        /// while any stored argument is still NaN the cache check fails and a full scan runs.
        /// </summary>
        private double lastFoundMinValue = Double.PositiveInfinity;
        private double lastFoundMinValueArgument = Double.NaN;
        private double lastFoundMaxValue = Double.NegativeInfinity;
        private double lastFoundMaxValueArgument = Double.NaN;

        /// <summary>
        /// Finite extrema start from the largest and the most negative doubles, so any finite
        /// sample replaces them. Infinite samples update only the fields above.
        /// </summary>
        private double lastFoundMinFiniteValue = Double.MaxValue;
        private double lastFoundMinFiniteValueArgument = Double.NaN;
        private double lastFoundMaxFiniteValue = Double.MinValue;
        private double lastFoundMaxFiniteValueArgument = Double.NaN;

        /// <summary>
        /// The incremental path runs only when the old and new intervals overlap with nonzero
        /// length and all four stored arguments lie in that overlap, so the cached extrema still
        /// belong to the new interval. It then samples only the leftover pieces. Otherwise every
        /// result is reset and the whole interval is sampled with stepsCount steps.
        /// </summary>
        private void FindExtremaValues(double minArgument, double maxArgument) {

            Interval newInterval = new Interval(minArgument, maxArgument);
            Interval intersection = lastUsedArgumentInterval.IntersectWith(newInterval);

            if (!intersection.IsEmpty() &&
                intersection.ContainsValue(lastFoundMinValueArgument) &&
                intersection.ContainsValue(lastFoundMaxValueArgument) &&
                intersection.ContainsValue(lastFoundMinFiniteValueArgument) &&
                intersection.ContainsValue(lastFoundMaxFiniteValueArgument)) {

                Interval[] freeIntervals = newInterval.Minus(intersection);

                foreach (Interval interval in freeIntervals) {

                    // Each piece gets steps in proportion to its share of the new interval, with a
                    // floor of stepsCount * 0.01 + 1. With 1000 steps, interval [0, 10] and
                    // leftover [8, 10], this is Max(11, 200) = 200, a step of 0.01.
                    int localStepsCount = (int)Math.Max(
                        stepsCount * 0.01 + 1,
                        stepsCount * interval.Length / newInterval.Length
                    );
                    double localStepLength = interval.Length / localStepsCount;

                    // A zero-length piece gives a step of 0, for example the ones Minus returns
                    // when the new interval equals the overlap. The localStepLength > 0 test keeps
                    // that case from looping forever.
                    for (double x = interval.MinValue; x <= interval.MaxValue && localStepLength > 0; x += localStepLength) {
                        double y = GetValue(x);
                        if (!Double.IsNaN(y)) {
                            if (y < lastFoundMinValue) {
                                lastFoundMinValue = y;
                                lastFoundMinValueArgument = x;
                            }
                            if (y > lastFoundMaxValue) {
                                lastFoundMaxValue = y;
                                lastFoundMaxValueArgument = x;
                            }
                            if (!Double.IsInfinity(y) && y < lastFoundMinFiniteValue) {
                                lastFoundMinFiniteValue = y;
                                lastFoundMinFiniteValueArgument = x;
                            }
                            if (!Double.IsInfinity(y) && y > lastFoundMaxFiniteValue) {
                                lastFoundMaxFiniteValue = y;
                                lastFoundMaxFiniteValueArgument = x;
                            }
                        }
                    }

                }

            } else {

                lastFoundMinValue = Double.PositiveInfinity;
                lastFoundMaxValue = Double.NegativeInfinity;
                lastFoundMinFiniteValue = Double.MaxValue;
                lastFoundMaxFiniteValue = Double.MinValue;
                lastFoundMinValueArgument = lastFoundMaxValueArgument = lastFoundMinFiniteValueArgument = lastFoundMaxFiniteValueArgument = Double.NaN;

                // For [0, 10] the step is 0.01, so about 1001 samples with both ends included,
                // unless rounding in the running sum passes the last one.
                double localStepLength = newInterval.Length / stepsCount;

                for (double x = newInterval.MinValue; x <= newInterval.MaxValue && localStepLength > 0; x += localStepLength) {
                    double y = GetValue(x);
                    if (!Double.IsNaN(y)) {
                        if (y < lastFoundMinValue) {
                            lastFoundMinValue = y;
                            lastFoundMinValueArgument = x;
                        }
                        if (y > lastFoundMaxValue) {
                            lastFoundMaxValue = y;
                            lastFoundMaxValueArgument = x;
                        }
                        if (!Double.IsInfinity(y) && y < lastFoundMinFiniteValue) {
                            lastFoundMinFiniteValue = y;
                            lastFoundMinFiniteValueArgument = x;
                        }
                        if (!Double.IsInfinity(y) && y > lastFoundMaxFiniteValue) {
                            lastFoundMaxFiniteValue = y;
                            lastFoundMaxFiniteValueArgument = x;
                        }
                    }
                }

            }

            lastUsedArgumentInterval = newInterval;

        }

        public ContinousPlotDataSet(FunctionDelegate function)
            : base() {
            this.function = function;
        }

        /// <summary>
        /// Any exception from the delegate, including a call on a null delegate, yields NaN, which
        /// the sampling loops skip.
        /// </summary>
        public override double GetValue(double argument) {
            double result = double.NaN;
            try {
                result = function(argument);
            } catch (Exception) {
            }
            return result;
        }

        public delegate double FunctionDelegate(double x);

    }

}
