/*
 * A plot item that pairs a data set and a name with one PlotLineElement child. The constructors
 * bind the default line under the item, so it is in the item's children and GetAllShapes gathers
 * its shapes. The PlotLine setter swaps the child, unbinding the old one first.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Shapes;
using OnlinePlots.Diagrams;
using OnlinePlots.Plots.DataSets;

namespace OnlinePlots.Plots.Elements {
    public class ExplicitFunctionPlotItem : DiagramElement {

        [Description("Name of the plot")]
        public string Name {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register(
                "Name",
                typeof(string),
                typeof(ExplicitFunctionPlotItem),
                new PropertyMetadata("New plot")
            );

        [Description("Data set of the plot")]
        public PlotDataSet DataSet
        {
            get { return (PlotDataSet)GetValue(DataSetProperty); }
            set { SetValue(DataSetProperty, value); }
        }

        /// <summary>
        /// The default instance is created once, when the property is registered. Every item that
        /// never sets DataSet shares this one zero-valued data set.
        /// </summary>
        public static readonly DependencyProperty DataSetProperty =
            DependencyProperty.Register(
                "DataSet",
                typeof(PlotDataSet),
                typeof(ExplicitFunctionPlotItem),
                new PropertyMetadata(new ContinousPlotDataSet(x => { return 0; }))
            );

        protected PlotLineElement plotLine = new PlotLineElement();

        [Description("Line of the plot")]
        public PlotLineElement PlotLine
        {
            get { return plotLine; }
            // Unbinding first removes the old line from this item's children, so the tree holds
            // only the current line.
            set {
                plotLine.Unbind();
                plotLine = value;
                plotLine.BindToDiagramElement(this);
            }
        }

        public ExplicitFunctionPlotItem()
            : base() {
            plotLine.BindToDiagramElement(this);
        }

        public ExplicitFunctionPlotItem(PlotDataSet dataSet)
            : this() {
            DataSet = dataSet;
        }

        public ExplicitFunctionPlotItem(PlotDataSet dataSet, string name)
            : this(dataSet) {
            Name = name;
        }
        
        /// <summary>
        /// Returns Name, so a list that shows items by ToString shows the plot name.
        /// </summary>
        public override string ToString() {
            return Name;
        }

    }
}
