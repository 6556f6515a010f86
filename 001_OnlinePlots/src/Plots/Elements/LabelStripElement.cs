/*
 * Defines a chart part that holds a strip of axis text labels, each a TextBlock placed on a
 * canvas. It has styling properties for opacity, alignment, font, size, brush, margin, z-order and
 * vertical rotation. AddLabel creates a label at a pixel position, keeps the numeric value in its
 * Tag, and copies the strip's current styling onto it through bindings before adding it to the
 * element's shapes. Most property callbacks only pass the property name to NotifyPropertyChanged,
 * while the Vertical callback rewrites the rotation of every existing label. Labels reads the same
 * shapes back as TextBlocks.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using OnlinePlots.Diagrams;

namespace OnlinePlots.Plots.Elements
{
    public class LabelStripElement : DiagramElement
    {
        /// <summary>
        /// The default of 300 is applied to each label's Canvas.ZIndex in AddLabel, so labels stack
        /// above canvas children with a lower index.
        /// </summary>
        public static readonly DependencyProperty ZOrderProperty =
            DependencyProperty.Register("ZOrder",
                                        typeof(int),
                                        typeof(LabelStripElement),
                                        new PropertyMetadata(300));

        public new int ZOrder
        {
            get { return (int)GetValue(ZOrderProperty); }
            set { SetValue(ZOrderProperty, value); }
        }

        public static readonly DependencyProperty OpacityProperty =
    DependencyProperty.Register("Opacity",
        typeof(double),
        typeof(LabelStripElement),
        new PropertyMetadata(1.0, OnOpacityPropertyChanged));

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        /// <summary>
        /// Casts to the base DiagramElement and forwards only the property name; existing labels
        /// keep the opacity they were given when they were added.
        /// </summary>
        protected static void OnOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as DiagramElement;
            obj.NotifyPropertyChanged("Opacity");
        }

        public static readonly DependencyProperty VerticalProperty =
                    DependencyProperty.Register("Vertical",
                        typeof(bool),
                        typeof(LabelStripElement),
                        new PropertyMetadata(false, OnVerticalPropertyChanged));

        public bool Vertical
        {
            get { return (bool)GetValue(VerticalProperty); }
            set { SetValue(VerticalProperty, value); }
        }

        /// <summary>
        /// Rotates every current label: true sets the -90-degree angle that AddLabel gives, creating
        /// a RotateTransform when the label has none and replacing any other kind of transform; false
        /// only zeroes the angle of an existing RotateTransform and leaves other transforms alone.
        /// </summary>
        protected static void OnVerticalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as LabelStripElement;
            if (obj != null)
            {
                // Labels returns a fresh snapshot list, so this loop walks a copy of the shapes
                // collection.
                obj.Labels.ToList().ForEach(t =>
                {
                    var rotate = t.RenderTransform as RotateTransform;
                    if ((bool)e.NewValue)
                    {
                        if (rotate == null) t.RenderTransform = new RotateTransform() { Angle = -90 };
                        else rotate.Angle = -90;
                    }
                    else
                    {
                        if (rotate != null) rotate.Angle = 0;
                    }
                });
            }
        }

        public static readonly DependencyProperty AlignmentProperty =
                    DependencyProperty.Register("Alignment",
                        typeof(TextAlignment),
                        typeof(LabelStripElement),
                        new PropertyMetadata(TextAlignment.Right, OnAlignmentPropertyChanged));

        public TextAlignment Alignment
        {
            get { return (TextAlignment)GetValue(AlignmentProperty); }
            set { SetValue(AlignmentProperty, value); }
        }

        /// <summary>
        /// Like the other styling callbacks, this only forwards the name and does not touch labels
        /// already created.
        /// </summary>
        protected static void OnAlignmentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as DiagramElement;
            obj.NotifyPropertyChanged("Alignment");
        }

        public static readonly DependencyProperty FontProperty =
            DependencyProperty.Register("Font",
                                        typeof(FontFamily),
                                        typeof(LabelStripElement),
                                        new PropertyMetadata(new FontFamily("Arial"), OnFontPropertyChanged));
        public FontFamily Font
        {
            get { return (FontFamily)GetValue(FontProperty); }
            set { SetValue(FontProperty, value); }
        }

        protected static void OnFontPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as DiagramElement;
            obj.NotifyPropertyChanged("Font");
        }

        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size",
                                        typeof(double),
                                        typeof(LabelStripElement),
                                        new PropertyMetadata(13.0, OnSizePropertyChanged));
        public double Size
        {
            get { return (double)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        protected static void OnSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as DiagramElement;
            obj.NotifyPropertyChanged("Size");
        }

        public static readonly DependencyProperty ForegroundProperty =
            DependencyProperty.Register("Foreground",
                                        typeof(Brush),
                                        typeof(LabelStripElement),
                      new PropertyMetadata(new SolidColorBrush(Colors.Blue), OnForegroundPropertyChanged));
        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        protected static void OnForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as DiagramElement;
            obj.NotifyPropertyChanged("Foreground");
        }


        public static readonly DependencyProperty MarginProperty =
            DependencyProperty.Register("Margin",
                                        typeof(Thickness),
                                        typeof(LabelStripElement),
                                        new PropertyMetadata(new Thickness(1), OnMarginPropertyChanged));
        public Thickness Margin
        {
            get { return (Thickness)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        protected static void OnMarginPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as DiagramElement;
            obj.NotifyPropertyChanged("Margin");
        }

        /// <summary>
        /// Creates one label, with position as its top-left canvas offset in pixels, value stored
        /// in Tag and text as the displayed string. Each binding below uses the strip's current
        /// property value itself as Source with no path, so the label receives that value as it
        /// stands at the time of this call.
        /// </summary>
        internal void AddLabel(Point position, double value, string text)
        {
            var label = new TextBlock { Text = text, Tag = value };
            Canvas.SetLeft(label, position.X);
            Canvas.SetTop(label, position.Y);

            label.SetBinding(FrameworkElement.MarginProperty, new Binding { Source = Margin });

            label.SetBinding(TextBlock.TextAlignmentProperty, new Binding { Source = Alignment });

            label.SetBinding(TextBlock.FontFamilyProperty, new Binding { Source = Font });

            label.SetBinding(TextBlock.FontSizeProperty, new Binding { Source = Size });

            label.SetBinding(TextBlock.ForegroundProperty, new Binding { Source = Foreground });

            label.SetBinding(UIElement.OpacityProperty, new Binding { Source = Opacity });

            label.SetBinding(Canvas.ZIndexProperty, new Binding { Source = ZOrder });

            // Labels created while Vertical is true turn by -90 degrees about their top-left
            // corner, which is the default render transform origin.
            if (Vertical) label.RenderTransform = new RotateTransform() { Angle = -90 };

            // shapes is inherited from DiagramElement, and Labels reads the same collection back.
            shapes.Add(label);
        }

        /// <summary>
        /// Builds a new read-only list on every call. Every shape must be a TextBlock, or Cast
        /// throws InvalidCastException while ToList runs.
        /// </summary>
        public ReadOnlyCollection<TextBlock> Labels
        {
            get
            {
                return shapes.Cast<TextBlock>().ToList().AsReadOnly();
            }
        }
    }
}
