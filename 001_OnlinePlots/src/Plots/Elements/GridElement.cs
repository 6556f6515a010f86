/*
 * The grid layer of a diagram: a DiagramElement that keeps style settings as dependency properties
 * and builds WPF Line shapes for an axis line, basic lines and dashed auxiliary lines. Each Add
 * method puts its line into the inherited shapes list, where GetAllShapes finds it, and also into
 * a typed list or field exposed read-only. Most settings raise PropertyChanged under their own
 * name when they change. ClearAllShapes empties both the shared and the typed collections so they
 * stay in step.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using OnlinePlots.Diagrams;
using System.Collections.ObjectModel;

namespace OnlinePlots.Plots.Elements {
    public class GridElement : DiagramElement {

        /// <summary>
        /// Hides the base ZOrder with a GridElement property defaulting to 100, below the 500 of
        /// PlotLineElement. With Canvas.ZIndex bound to these values, grid lines render beneath
        /// plot lines. No change callback is registered here, and code holding a DiagramElement
        /// reference reads the base property instead.
        /// </summary>
        public new static readonly DependencyProperty ZOrderProperty =
            DependencyProperty.Register(
                "ZOrder",
                typeof(int),
                typeof(GridElement),
                new PropertyMetadata(100)
            );

        public new int ZOrder
        {
            get { return (int)GetValue(ZOrderProperty); }
            set { SetValue(ZOrderProperty, value); }
        }

        public Brush BasicLineBrush
        {
            get { return (Brush)GetValue(BasicLineBrushProperty); }
            set { SetValue(BasicLineBrushProperty, value); }
        }

        /// <summary>
        /// Defaults to gray. The callback passes changes on as PropertyChanged("BasicLineBrush").
        /// The default brush object is shared by every instance that does not set its own.
        /// </summary>
        public static readonly DependencyProperty BasicLineBrushProperty =
            DependencyProperty.Register(
                "BasicLineBrush",
                typeof(Brush),
                typeof(GridElement),
                new PropertyMetadata(
                    new SolidColorBrush(Colors.Gray),
                    OnBasicLineBrushPropertyChanged
                )
            );

        protected static void OnBasicLineBrushPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e) {

            DiagramElement element = d as DiagramElement;
            element.NotifyPropertyChanged("BasicLineBrush");
        }

        public Brush AxisLineBrush
        {
            get { return (Brush)GetValue(AxisLineBrushProperty); }
            set { SetValue(AxisLineBrushProperty, value); }
        }

        /// <summary>
        /// Defaults to black. Only the line built by AddAxisLine uses it.
        /// </summary>
        public static readonly DependencyProperty AxisLineBrushProperty =
            DependencyProperty.Register(
                "AxisLineBrush",
                typeof(Brush),
                typeof(GridElement),
                new PropertyMetadata(
                    new SolidColorBrush(Colors.Black),
                    OnAxisLineBrushPropertyChanged
                )
            );

        protected static void OnAxisLineBrushPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e) {

            DiagramElement element = d as DiagramElement;
            element.NotifyPropertyChanged("AxisLineBrush");
        }

        public Brush AuxLineBrush
        {
            get { return (Brush)GetValue(AuxLineBrushProperty); }
            set { SetValue(AuxLineBrushProperty, value); }
        }

        /// <summary>
        /// Defaults to gray, like the basic lines. Auxiliary lines differ from basic lines by their
        /// dash pattern.
        /// </summary>
        public static readonly DependencyProperty AuxLineBrushProperty =
            DependencyProperty.Register(
                "AuxLineBrush",
                typeof(Brush),
                typeof(GridElement),
                new PropertyMetadata(
                    new SolidColorBrush(Colors.Gray),
                    OnAuxLineBrushPropertyChanged
                )
            );

        protected static void OnAuxLineBrushPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e) {

            DiagramElement element = d as DiagramElement;
            element.NotifyPropertyChanged("AuxLineBrush");
        }

        public int DesiredLineDensity
        {
            get { return (int)GetValue(DesiredLineDensityProperty); }
            set { SetValue(DesiredLineDensityProperty, value); }
        }

        /// <summary>
        /// Defaults to 10. Changes are raised through PropertyChanged under the same name.
        /// </summary>
        public static readonly DependencyProperty DesiredLineDensityProperty =
            DependencyProperty.Register(
                "DesiredLineDensity",
                typeof(int),
                typeof(GridElement),
                new PropertyMetadata(
                    10,
                    OnDesiredLineDensityPropertyChanged
                )
            );

        protected static void OnDesiredLineDensityPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e) {

            DiagramElement element = d as DiagramElement;
            element.NotifyPropertyChanged("DesiredLineDensity");
        }

        public int DesiredAuxLineDensity
        {
            get { return (int)GetValue(DesiredAuxLineDensityProperty); }
            set { SetValue(DesiredAuxLineDensityProperty, value); }
        }

        /// <summary>
        /// Defaults to 2, with changes raised the same way.
        /// </summary>
        public static readonly DependencyProperty DesiredAuxLineDensityProperty =
            DependencyProperty.Register(
                "DesiredAuxLineDensity",
                typeof(int),
                typeof(GridElement),
                new PropertyMetadata(
                    2,
                    OnDesiredAuxLineDensityPropertyChanged
                )
            );

        protected static void OnDesiredAuxLineDensityPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e) {

            DiagramElement element = d as DiagramElement;
            element.NotifyPropertyChanged("DesiredAuxLineDensity");
        }

        public bool DrawGridFromAxisLine
        {
            get { return (bool)GetValue(DrawGridFromAxisLineProperty); }
            set { SetValue(DrawGridFromAxisLineProperty, value); }
        }

        /// <summary>
        /// Defaults to true, with changes raised the same way.
        /// </summary>
        public static readonly DependencyProperty DrawGridFromAxisLineProperty =
            DependencyProperty.Register(
                "DrawGridFromAxisLine",
                typeof(bool),
                typeof(GridElement),
                new PropertyMetadata(
                    true,
                    OnDrawGridFromAxisLinePropertyChanged
                )
            );

        protected static void OnDrawGridFromAxisLinePropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e) {

            DiagramElement element = d as DiagramElement;
            element.NotifyPropertyChanged("DrawGridFromAxisLine");
        }

        /// <summary>
        /// Holds the most recent line from AddAxisLine, or null after ClearAllShapes. An earlier
        /// axis line stays in shapes when a later call replaces this reference.
        /// </summary>
        protected Line axisLine;
        public Line AxisLine
        {
            get { return axisLine; }
        }

        /// <summary>
        /// Lines from AddAuxLine, exposed through AuxLines. The property declared just after this
        /// field wraps basicLines.
        /// </summary>
        protected List<Line> auxLines = new List<Line>();
        /// <summary>
        /// AsReadOnly wraps the list without copying, so later Add and Clear calls show through the
        /// returned collection.
        /// </summary>
        public ReadOnlyCollection<Line> BasicLines
        {
            get { return basicLines.AsReadOnly();}
        }

        protected List<Line> basicLines = new List<Line>();
        public ReadOnlyCollection<Line> AuxLines
        {
            get { return auxLines.AsReadOnly(); }
        }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        /// <summary>
        /// Defaults to 1.0, fully opaque. It is applied to every line the Add methods build.
        /// </summary>
        public static readonly DependencyProperty OpacityProperty =
            DependencyProperty.Register(
                "Opacity",
                typeof(double),
                typeof(GridElement),
                new PropertyMetadata(1.0, OnOpacityPropertyChanged)
            );

        protected static void OnOpacityPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e) {

            DiagramElement element = d as DiagramElement;
            element.NotifyPropertyChanged("Opacity");
        }

        public GridElement() {

        }        

        /// <summary>
        /// Endpoints are in the caller's coordinates, and Tag keeps the passed value so it can be
        /// read back from the shape. Each binding has a Source but no Path, so the target takes the
        /// source object itself: the brush, opacity and Z order current at this call.
        /// </summary>
        internal void AddAxisLine(Point begin, Point end, double value) {
            Line newLine = new Line();
            newLine.X1 = begin.X;
            newLine.Y1 = begin.Y;
            newLine.X2 = end.X;
            newLine.Y2 = end.Y;
            newLine.Tag = value;
            Binding brushBinding = new Binding();
            brushBinding.Source = AxisLineBrush;
            newLine.SetBinding(Line.StrokeProperty, brushBinding);
            Binding opacityBinding = new Binding();
            opacityBinding.Source = Opacity;
            newLine.SetBinding(Line.OpacityProperty, opacityBinding);
            Binding ZOrderBinding = new Binding();
            ZOrderBinding.Source = ZOrder;
            newLine.SetBinding(Canvas.ZIndexProperty, ZOrderBinding);
            // Added to shapes so GetAllShapes includes it, and also kept as axisLine for direct
            // access.
            shapes.Add(newLine);
            axisLine = newLine;
        }

        /// <summary>
        /// Built the same way as the axis line but with BasicLineBrush. The line is appended to
        /// basicLines rather than stored in a single field.
        /// </summary>
        internal void AddBasicLine(Point begin, Point end, double value) {
            Line newLine = new Line();
            newLine.X1 = begin.X;
            newLine.Y1 = begin.Y;
            newLine.X2 = end.X;
            newLine.Y2 = end.Y;
            newLine.Tag = value;
            Binding brushBinding = new Binding();
            brushBinding.Source = BasicLineBrush;
            newLine.SetBinding(Line.StrokeProperty, brushBinding);
            Binding opacityBinding = new Binding();
            opacityBinding.Source = Opacity;
            newLine.SetBinding(Line.OpacityProperty, opacityBinding);
            Binding ZOrderBinding = new Binding();
            ZOrderBinding.Source = ZOrder;
            newLine.SetBinding(Canvas.ZIndexProperty, ZOrderBinding);
            shapes.Add(newLine);
            basicLines.Add(newLine);
        }

        internal void AddAuxLine(Point begin, Point end, double value) {
            Line newLine = new Line();
            newLine.X1 = begin.X;
            newLine.Y1 = begin.Y;
            newLine.X2 = end.X;
            newLine.Y2 = end.Y;
            newLine.Tag = value;
            // Dash pattern of 5 units drawn and 2 skipped. WPF measures these units in multiples
            // of the stroke thickness.
            newLine.StrokeDashArray.Add(5);
            newLine.StrokeDashArray.Add(2);
            Binding brushBinding = new Binding();
            brushBinding.Source = AuxLineBrush;
            newLine.SetBinding(Line.StrokeProperty, brushBinding);
            Binding opacityBinding = new Binding();
            opacityBinding.Source = Opacity;
            newLine.SetBinding(Line.OpacityProperty, opacityBinding);
            Binding ZOrderBinding = new Binding();
            ZOrderBinding.Source = ZOrder;
            newLine.SetBinding(Canvas.ZIndexProperty, ZOrderBinding);
            shapes.Add(newLine);
            auxLines.Add(newLine);
        }

        /// <summary>
        /// Does not call the base method. It repeats the base steps and also empties auxLines,
        /// basicLines and axisLine, so BasicLines, AuxLines and AxisLine drop the removed shapes.
        /// </summary>
        internal override void ClearAllShapes() {
            shapes.Clear();
            auxLines.Clear();
            basicLines.Clear();
            axisLine = null;
            foreach (DiagramElement tmp in children)
                tmp.ClearAllShapes();
        }

    }
}
