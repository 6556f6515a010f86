/*
 * A linear mapping between two coordinate ranges: scaled = value * Coeff + Offset.
 * GetUnscaledValue reverses it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace OnlinePlots.Plots.Scales {
    public class LinearScale : Scale {

        private double offset = 0;
        private double coeff = 1;

        public LinearScale(double coeff) {
            this.coeff = coeff;
        }

        public LinearScale(double coeff, double offset) :
            this(coeff) {
            this.offset = offset;
        }

        public double Coeff {
            get { return coeff; }
            set { coeff = value; }
        }

        public double Offset {
            get { return offset; }
            set { offset = value; }
        }

        public override double GetScaledValue(double initialValue) {
            return initialValue * Coeff + Offset;
        }

        /// <summary>
        /// With Coeff 2 and Offset 10, 3 scales to 16 and 16 unscales to 3. A Coeff of 0 makes this
        /// division give an infinity or NaN.
        /// </summary>
        public override double GetUnscaledValue(double scaledValue) {
            return (scaledValue - Offset) / Coeff;
        }

    }
}
