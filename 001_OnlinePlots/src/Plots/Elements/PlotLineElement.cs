/*
 * The plot curve layer: a DiagramElement whose shapes are WPF polylines styled by its own
 * dependency properties. AddPolyline copies a point list into a new Polyline and binds its stroke,
 * thickness, opacity and Z index to this element. Polylines reads the shapes back as polylines.
 * Property changes are also passed on to PropertyChanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using OnlinePlots.Diagrams;

namespace OnlinePlots.Plots.Elements {
    public class PlotLineElement : DiagramElement {

        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        /// <summary>
        /// Defaults to blue. The callback passes changes on as PropertyChanged("Brush").
        /// </summary>
        public static readonly DependencyProperty BrushProperty =
            DependencyProperty.Register(
                "Brush",
                typeof(Brush),
                typeof(PlotLineElement),
                new PropertyMetadata(new SolidColorBrush(Colors.Blue), OnBrushPropertyChanged)
            );

        protected static void OnBrushPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e) {

            DiagramElement element = d as DiagramElement;
            element.NotifyPropertyChanged("Brush");
        }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        public static readonly DependencyProperty OpacityProperty =
            DependencyProperty.Register(
                "Opacity",
                typeof(double),
                typeof(PlotLineElement),
                new PropertyMetadata(1.0, OnOpacityPropertyChanged)
            );

        protected static void OnOpacityPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e) {

            DiagramElement element = d as DiagramElement;
            element.NotifyPropertyChanged("Opacity");
        }

        /// <summary>
        /// Hides the base ZOrder with a default of 500, above the 100 that GridElement uses. It
        /// reuses the inherited callback, so changes raise PropertyChanged("ZOrder").
        /// </summary>
        public new static readonly DependencyProperty ZOrderProperty =
            DependencyProperty.Register(
                "ZOrder",
                typeof(int),
                typeof(PlotLineElement),
                new PropertyMetadata(500, OnZOrderPropertyChanged)
            );

        public new int ZOrder
        {
            get { return (int)GetValue(ZOrderProperty); }
            set { SetValue(ZOrderProperty, value); }
        }

        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        /// <summary>
        /// Defaults to 1.0 and is used as the polyline stroke thickness.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register(
                "Thickness",
                typeof(double),
                typeof(PlotLineElement),
                new PropertyMetadata(1.0, OnThicknessPropertyChanged)
            );

        protected static void OnThicknessPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e) {

            DiagramElement element = d as DiagramElement;
            element.NotifyPropertyChanged("Thickness");
        }        

        public PlotLineElement()
            : base() {

        }

        /// <summary>
        /// Each binding has this element as Source and a property name as Path. A polyline that is
        /// already built therefore tracks later changes to Brush, Thickness, Opacity and ZOrder.
        /// </summary>
        internal void AddPolyline(List<Point> points) {
            Polyline newPolyline = new Polyline();
            newPolyline.SetBinding(
                Polyline.StrokeProperty,
                new Binding("Brush") {
                    Source = this
                }
            );
            newPolyline.SetBinding(
                Polyline.StrokeThicknessProperty,
                new Binding("Thickness") {
                    Source = this
                }
            );
            newPolyline.SetBinding(
                Polyline.OpacityProperty,
                new Binding("Opacity") {
                    Source = this
                }
            );
            newPolyline.SetBinding(
                Canvas.ZIndexProperty,
                new Binding("ZOrder") {
                    Source = this
                }
            );
            // Points are appended in list order, which is the order the polyline joins them. An
            // empty list gives a polyline with no points, and it is still added to shapes.
            points.ForEach((Point point) => {
                newPolyline.Points.Add(point);
            });
            shapes.Add(newPolyline);
        }

        /// <summary>
        /// Casts every shape to Polyline, which holds because AddPolyline is the only method in
        /// this class that adds to shapes. ToList makes a fresh snapshot on each call, so later
        /// additions don't appear in a collection already returned.
        /// </summary>
        public ReadOnlyCollection<Polyline> Polylines
        {
            get { return shapes.Cast<Polyline>().ToList().AsReadOnly(); }
        }

    }
}
