using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Xml.Serialization;
using MathCompiler;
using MathCompiler.Executables;
using OnlinePlots.Plots.DataSets;
using OnlinePlots.Plots.Elements;

namespace OnlinePlotsService
{
    public delegate void MathCompilerExceptionEventHandler(object sender, Exception e);

    /// <summary>
    /// One function of the list: its definition, visibility and colour (what the .xplt file holds)
    /// and the plot item that draws it
    /// </summary>
    public class FunctionItem : INotifyPropertyChanged
    {
        public FunctionItem()
        {
            PlotItem = new ExplicitFunctionPlotItem();
            Function = "0";
        }

        private string function;

        /// <summary>
        /// The definition in x. Setting it compiles the text and throws on a malformed one.
        /// </summary>
        public string Function
        {
            get { return function; }
            set
            {
                Executable executable = Compiler.Compile(value);
                bool reported = false;
                PlotItem.DataSet = new ContinousPlotDataSet(x =>
                {
                    try { return executable.Execute(x); }
                    catch (MathCompilerException ex)
                    {
                        // Once for a definition, not once per sampled point; the point is NaN.
                        if (!reported && MathCompilerExceptionRaised != null) MathCompilerExceptionRaised(this, ex);
                        reported = true;
                        throw;
                    }
                });
                function = value;
                NotifyPropertyChanged("Function");
            }
        }

        public bool Visible
        {
            get { return PlotItem.Visible; }
            set
            {
                PlotItem.Visible = value;
                if (VisibilityChanged != null) VisibilityChanged(this, EventArgs.Empty);
            }
        }

        public Color Color
        {
            get { return ((SolidColorBrush)PlotItem.PlotLine.Brush).Color; }
            set { PlotItem.PlotLine.Brush = new SolidColorBrush(value); }
        }

        [XmlIgnore]
        public ExplicitFunctionPlotItem PlotItem { get; private set; }

        public event EventHandler VisibilityChanged;

        public event MathCompilerExceptionEventHandler MathCompilerExceptionRaised;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
