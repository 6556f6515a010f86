/*
 * Adds a Position property to the label strip, typed HorizontalLabelStripPosition with
 * AxisGridLine as its default and a callback that reports changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace OnlinePlots.Plots.Elements
{
    public class HorizontalLabelStripElement : LabelStripElement
    {
        public static readonly DependencyProperty PositionProperty =
                                    DependencyProperty.Register("Position",
                                                                typeof(HorizontalLabelStripPosition),
                                                                typeof(HorizontalLabelStripElement),
                                                                new PropertyMetadata(HorizontalLabelStripPosition.AxisGridLine,
                                                                                     OnPositionPropertyChanged));
        public HorizontalLabelStripPosition Position
        {
            get { return (HorizontalLabelStripPosition)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        /// <summary>
        /// A change only passes the name "Position" to NotifyPropertyChanged; labels already in the
        /// strip are left as they are.
        /// </summary>
        protected static void OnPositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as DiagramElement;
            obj.NotifyPropertyChanged("Position");
        }
    }
}
