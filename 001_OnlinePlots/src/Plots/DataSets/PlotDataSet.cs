/*
 * Abstract source of plot values, one value per argument.
 */
namespace OnlinePlots.Plots.DataSets {

    public abstract class PlotDataSet {

        public abstract double GetValue(double argument);

    }

}
