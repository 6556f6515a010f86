/*
 * A closed numeric interval with intersection and difference, used to find which argument ranges
 * still need sampling. The constructor never stores a minimum above the maximum, and a zero-length
 * interval counts as empty.
 */
using System;

namespace OnlinePlots.Plots.DataSets {
    internal class Interval {

        private double minValue, maxValue;

        /// <summary>
        /// Reversed bounds collapse to the minimum: (5, 2) becomes [5, 5]. The setters below skip
        /// this check.
        /// </summary>
        public Interval(double minValue, double maxValue) {
            if (minValue > maxValue)
                maxValue = minValue;
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        public bool ContainsValue(double value) {
            return (value >= MinValue && value <= MaxValue);
        }

        public bool IsEmpty() {
            return (MinValue == MaxValue);
        }

        public double MinValue {
            get { return minValue; }
            set { minValue = value; }
        }

        public double MaxValue {
            get { return maxValue; }
            set { maxValue = value; }
        }

        public double Length {
            get { return maxValue - minValue; }
        }

        /// <summary>
        /// Disjoint intervals collapse to a point. [0, 2] with [5, 8] gives bounds 5 and 2, stored
        /// as [5, 5], which IsEmpty reports as empty.
        /// </summary>
        public Interval IntersectWith(Interval interval) {
            return new Interval(
                Math.Max(minValue, interval.MinValue),
                Math.Min(maxValue, interval.MaxValue)
            );
        }

        /// <summary>
        /// Returns the parts of this interval outside the overlap: [0, 10] minus [3, 5] gives [0,
        /// 3] and [5, 10]. When the overlap covers the whole interval, the last branch returns the
        /// zero-length pieces [0, 0] and [10, 10].
        /// </summary>
        public Interval[] Minus(Interval interval) {
            Interval intersection = IntersectWith(interval);
            if (!intersection.IsEmpty()) {
                if (minValue < intersection.MinValue && maxValue == intersection.MaxValue) {
                    return new Interval[1] {
                        new Interval(minValue, intersection.MinValue)
                    };
                } else if (minValue == intersection.MinValue && maxValue > intersection.MaxValue) {
                    return new Interval[1] {
                        new Interval(intersection.MaxValue, maxValue)
                    };
                } else {
                    return new Interval[2] {
                        new Interval(minValue, intersection.MinValue),
                        new Interval(intersection.MaxValue, maxValue)
                    };
                }
            } else {
                return new Interval[1] {
                    new Interval(minValue, maxValue)
                };
            }
        }

    }

}
