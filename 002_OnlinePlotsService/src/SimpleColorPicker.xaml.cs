/*
 * Code-behind for a palette: clicking a swatch copies its brush colour into SelectedColor, which
 * raises ColorChanged, and then raises Clicked.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace OnlinePlotsService
{
    /// <summary>
    /// A palette of colour swatches
    /// </summary>
    public partial class SimpleColorPicker : UserControl
    {
        public SimpleColorPicker()
        {
            InitializeComponent();
        }

        public event EventHandler ColorChanged;

        public event EventHandler Clicked;

        private Color selectedColor;

        public Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                selectedColor = value;
                // Raised on every set, even when the colour hasn't changed.
                if (ColorChanged != null) ColorChanged(this, EventArgs.Empty);
            }
        }

        private void Swatch_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Expects each swatch to be a Rectangle filled with a SolidColorBrush; any other
            // sender or fill makes these casts throw.
            SelectedColor = ((SolidColorBrush)((Rectangle)sender).Fill).Color;
            // Clicked follows ColorChanged, so its handlers already see the new colour.
            if (Clicked != null) Clicked(this, EventArgs.Empty);
        }
    }
}
