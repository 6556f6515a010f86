/*
 * Abstract two-way mapping between unscaled and scaled values.
 */
namespace OnlinePlots.Plots.Scales {

    public abstract class Scale {

        public abstract double GetScaledValue(double initialValue);
        public abstract double GetUnscaledValue(double scaledValue);

    }

}
