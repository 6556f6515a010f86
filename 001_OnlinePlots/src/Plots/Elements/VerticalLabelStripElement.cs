using System.Windows;

using OnlinePlots.Diagrams;

namespace OnlinePlots.Plots.Elements
{
    /// <summary>
    /// Полоса вертикальных надписей
    /// </summary>
    public class VerticalLabelStripElement : LabelStripElement
    {
        /// <summary>
        /// Конструктор для инициализации полосы надписей
        /// </summary>
        public VerticalLabelStripElement()
            : base()
        {
        }

        /// <summary>
        /// Расположение полосы вертикальных надписей
        /// </summary>
        public VerticalLabelStripPosition Position
        {
            get { return (VerticalLabelStripPosition)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        /// <summary>
        /// Обработчик изменения расположения полосы
        /// </summary>
        protected static void OnPositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // При любом изменении необходимо вызвать ArrangeOverride
            DiagramElement ctrl = d as DiagramElement;
            ctrl.NotifyPropertyChanged("Position");
        }

        /// <summary>
        /// Расположение полосы вертикальных надписей
        /// </summary>
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
            "Position",
            typeof(VerticalLabelStripPosition),
            typeof(VerticalLabelStripElement),
            new PropertyMetadata(VerticalLabelStripPosition.AxisGridLine, OnPositionPropertyChanged));
    }
}
