/*
 * Provides a templated items control that draws chart shapes on a canvas taken from its template,
 * mapping a logical frame (the visible range of chart values) onto that canvas's pixels minus four
 * margins. Pixel-per-unit ratios are cached in two fields and recomputed when the frame bounds
 * change or the control is arranged at a new size, and the coordinate conversions read those
 * cached ratios. Redraw clears the canvas, lets a subclass fill the shared DiagramElement
 * container, raises DiagramShapesPrepared, and then copies every shape onto the canvas. Panning,
 * centring and zooming only change the frame and ratios and never redraw. A small event-args class
 * carries a wheel delta and a settable Handled flag.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OnlinePlots.Diagrams
{
    public class MouseWheelEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of MouseWheelEventArgs
        /// </summary>
        public MouseWheelEventArgs(double delta)
        {
            this.delta = delta;
        }

        private double delta;
        /// <summary>
        /// Delta
        /// </summary>
        public double Delta
        {
            get { return this.delta; }
        }

        private bool handled;
        /// <summary>
        /// Handled
        /// </summary>
        public bool Handled
        {
            get
            {
                return this.handled;
            }
            set
            {
                this.handled = value;
            }
        }

    }

    public abstract class DiagramControl : ItemsControl
    {
        public event EventHandler DiagramShapesPrepared;
        public event EventHandler LogicalFrameZoomed;

        #region Constructors
        /// <summary>
        /// ApplyTemplate is called here so that OnApplyTemplate assigns root before any layout. The
        /// template must contain a Canvas named ElementRootName, because arrange, the conversions
        /// and Redraw all dereference root.
        /// </summary>
        public DiagramControl()
        {
            DefaultStyleKey = typeof(DiagramControl);

            // The container is created once and reused; Redraw clears and refills it rather than
            // replacing it.
            diagramElementsContainer = new DiagramElement(this);

            ApplyTemplate();
        }
        #endregion

        #region Overriden Methods
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Ratios and shapes are recomputed only when the canvas's current size differs from
            // the offered size; arranging again at an unchanged size just runs the base arrange.
            if (root.ActualHeight != finalSize.Height ||
                   root.ActualWidth != finalSize.Width)
            {
                var result = base.ArrangeOverride(finalSize);

                RecalculateRatios();

                Redraw();

                return result;
            }
            else return base.ArrangeOverride(finalSize);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            root = GetTemplateChild(ElementRootName) as Canvas;
        }
        #endregion

        #region Canvas Area Margins (DependencyProperties)
        /// <summary>
        /// Margins are in pixels and have no change callback. A new value affects the ratios only
        /// at the next RecalculateRatios, while the conversions read it immediately.
        /// </summary>
        public static DependencyProperty RightMarginProperty =
            DependencyProperty.Register("RightMargin",
                                        typeof(int),
                                        typeof(DiagramControl),
                                        new PropertyMetadata(10));

        public int RightMargin
        {
            get { return (int)GetValue(RightMarginProperty); }
            set { SetValue(RightMarginProperty, value); }
        }

        public static DependencyProperty LeftMarginProperty =
            DependencyProperty.Register("LeftMargin",
                                        typeof(int),
                                        typeof(DiagramControl),
                                        new PropertyMetadata(10));

        public int LeftMargin
        {
            get { return (int)GetValue(LeftMarginProperty); }
            set { SetValue(LeftMarginProperty, value); }
        }

        public static DependencyProperty TopMarginProperty =
            DependencyProperty.Register("TopMargin",
                                        typeof(int),
                                        typeof(DiagramControl),
                                        new PropertyMetadata(10));

        public int TopMargin
        {
            get { return (int)GetValue(TopMarginProperty); }
            set { SetValue(TopMarginProperty, value); }
        }

        public static DependencyProperty BottomMarginProperty =
            DependencyProperty.Register("BottomMargin",
                                        typeof(int),
                                        typeof(DiagramControl),
                                        new PropertyMetadata(10));

        public int BottomMargin
        {
            get { return (int)GetValue(BottomMarginProperty); }
            set { SetValue(BottomMarginProperty, value); }
        }
        #endregion

        #region Logical Frame Boundaries (Properties)

        protected double logicalFrameXMin = 0.0d;
        public double LogicalFrameXMin
        {
            get
            {
                return logicalFrameXMin;
            }
            set
            {
                // A value that would leave the minimum at or above the maximum is ignored without
                // error, which keeps the width positive. To move 0..10 to 20..30, set the maximum
                // first; setting the minimum to 20 first is dropped because 20 >= 10.
                if (value >= logicalFrameXMax) return;
                else
                {
                    logicalFrameXMin = value;
                    RecalculateRatios();
                }
            }
        }

        protected double logicalFrameXMax = 10.0d;
        public double LogicalFrameXMax
        {
            get
            {
                return logicalFrameXMax;
            }
            set
            {
                // The upper bound follows the same rule: a value at or below the minimum is
                // ignored.
                if (value <= logicalFrameXMin) return;
                else
                {
                    logicalFrameXMax = value;
                    RecalculateRatios();
                }
            }
        }

        public double LogicalFrameWidth
        {
            get
            {
                return logicalFrameXMax - logicalFrameXMin;
            }
        }


        protected double logicalFrameYMin = 0.0d;
        public double LogicalFrameYMin
        {
            get
            {
                return logicalFrameYMin;
            }
            set
            {
                // The Y bounds follow the same ordering rule as the X bounds, which keeps the
                // height positive.
                if (value >= logicalFrameYMax) return;
                else
                {
                    logicalFrameYMin = value;
                    RecalculateRatios();
                }
            }
        }

        protected double logicalFrameYMax = 10.0d;
        public double LogicalFrameYMax
        {
            get
            {
                return logicalFrameYMax;
            }
            set
            {
                if (value <= logicalFrameYMin) return;
                else
                {
                    logicalFrameYMax = value;
                    RecalculateRatios();
                }
            }
        }

        public double LogicalFrameHeight
        {
            get
            {
                return logicalFrameYMax - logicalFrameYMin;
            }
        }
        #endregion

        #region Logical-Physical Ratios Recalculation
        private double framesHorizontalRatio = 1.0;
        private double framesVerticalRatio = 1.0;
        private void RecalculateRatios()
        {
            // Ratios are pixels per logical unit. A 420-pixel-wide canvas with margins of 10 and
            // 10 and a frame of 0..10 leaves 400 usable pixels, giving a ratio of 40. Math.Max
            // keeps the pixel span at least 1 when the margins exceed the canvas, so the ratio
            // stays positive. Before the template is applied there is no canvas yet; arranging
            // computes the ratios then.
            if (root == null) return;
            framesHorizontalRatio = Math.Max(1, root.ActualWidth - (RightMargin + LeftMargin)) / this.LogicalFrameWidth;
            framesVerticalRatio = Math.Max(1, root.ActualHeight - (TopMargin + BottomMargin)) / this.LogicalFrameHeight;
        }
        #endregion

        #region Diagram Element Root Layer Name (Constant Member)
        internal const string ElementRootName = "PlotsRootLayer";
        #endregion

        #region Template Parts (Instance Members)
        protected Canvas root;
        #endregion

        #region Diagram Shapes (Instance Members)
        protected DiagramElement diagramElementsContainer;

        /// <summary>
        /// Raised after PrepareDiagramShapes and before the shapes are added, so handlers run while
        /// the canvas is still empty.
        /// </summary>
        protected void OnDiagramShapesPrepared()
        {
            if (DiagramShapesPrepared != null) DiagramShapesPrepared(this, new EventArgs());
        }

        protected virtual void ClearDiagramShapes()
        {
            diagramElementsContainer.ClearAllShapes();
        }

        private void DrawDiagramShapes()
        {
            // A UIElement can have only one visual parent, so the shapes added here must not
            // already sit in another panel; Redraw empties the canvas before this runs.
            diagramElementsContainer.GetAllShapes().ForEach(shape =>
            root.Children.Add(shape));
        }

        public IList<UIElement> CustomShapes
        {
            get
            {
                return diagramElementsContainer.Shapes;
            }
        }
        #endregion

        #region Calculations Related Methods

        /// <summary>
        /// Does nothing here; it is the hook Redraw calls, after clearing, for subclasses to build
        /// their shapes in diagramElementsContainer.
        /// </summary>
        protected virtual void PrepareDiagramShapes()
        { }

        public virtual void Redraw()
        {
            // The container is cleared even when the canvas has no size yet, so an early call
            // leaves nothing prepared.
            ClearDiagramShapes();

            // don't try to draw anything, if Layout haven't been effected

            if (root.ActualWidth > 0 && root.ActualHeight > 0)
            {
                // Without this, the previous pass's shapes would stay on the canvas alongside the
                // new ones.
                root.Children.Clear();

                PrepareDiagramShapes();

                OnDiagramShapesPrepared();

                DrawDiagramShapes();
            }

        }
        #endregion

        #region Misc Methods
        public Point FromLogicalToPhysical(double logicalX, double logicalY)
        {
            // Y is flipped because screen Y grows downward, so logical YMin lands BottomMargin
            // pixels above the canvas bottom. With a 420 by 300 canvas, margins of 10 and a frame
            // of 0..10 on both axes, the ratios are 40 and 28; logical (5, 0) maps to (210, 290)
            // and (0, 10) maps to (10, 10).
            var physicalX = LeftMargin + framesHorizontalRatio * (logicalX - logicalFrameXMin);
            var physicalY = root.ActualHeight - framesVerticalRatio * (logicalY - logicalFrameYMin) - BottomMargin;

            return new Point(physicalX, physicalY);
        }

        public Point FromPhysicalToLogical(double physicalX, double physicalY)
        {
            // This is the exact inverse of FromLogicalToPhysical using the same cached ratios; in
            // the example there, pixel (210, 290) returns (5, 0).
            var logicalX = (physicalX - LeftMargin) / framesHorizontalRatio + logicalFrameXMin;
            var logicalY = logicalFrameYMin + (root.ActualHeight - physicalY - BottomMargin) / framesVerticalRatio;

            return new Point(logicalX, logicalY);
        }

        /// <summary>
        /// Writes the fields directly, bypassing the setters' ordering checks. Width and height are
        /// unchanged, so the ratios come out the same, and LogicalFrameZoomed is not raised.
        /// </summary>
        public void MoveLogicalFrame(double dx, double dy)
        {
            logicalFrameXMin += dx;
            logicalFrameXMax += dx;
            logicalFrameYMin += dy;
            logicalFrameYMax += dy;
            RecalculateRatios();
        }

        public void CenterLogicalFrameAtPoint(double x, double y)
        {
            // dx is the distance from the frame's current centre to the target, so a frame of
            // 0..10 centred at 8 gives dx = 3 and becomes 3..13.
            var dx = x - (logicalFrameXMin + LogicalFrameWidth / 2);
            var dy = y - (logicalFrameYMin + LogicalFrameHeight / 2);
            MoveLogicalFrame(dx, dy);
        }

        public void ZoomLogicalFrame(double zoomFactor)
        {
            var oldLogicalFrameWidth = LogicalFrameWidth;
            var oldLogicalFrameHeight = LogicalFrameHeight;
            double dx;
            double dy;
            // Each axis is scaled about its centre, so the new width is the old width times
            // zoomFactor. Narrowing stops once the span is 0.0001 or less and widening once it is
            // 100000 or more. The axes are checked separately, so one may change while the other
            // does not.
            if ((logicalFrameXMax - logicalFrameXMin > 0.0001) || (zoomFactor > 1))
                if ((logicalFrameXMax - logicalFrameXMin < 100000) || (zoomFactor < 1))
                {
                    // For 0..10, a factor of 0.5 gives dx = 2.5 and a range of 2.5..7.5, while a
                    // factor of 2 gives dx = -5 and a range of -5..15.
                    dx = oldLogicalFrameWidth * (1 - zoomFactor) / 2;
                    logicalFrameXMin += dx;
                    logicalFrameXMax -= dx;
                }
            if ((logicalFrameYMax - logicalFrameYMin > 0.0001) || (zoomFactor > 1))
                if ((logicalFrameYMax - logicalFrameYMin < 100000) || (zoomFactor < 1))
                {
                    dy = oldLogicalFrameHeight * (1 - zoomFactor) / 2;
                    logicalFrameYMin += dy;
                    logicalFrameYMax -= dy;
                }
            RecalculateRatios();
            // Raised on every call, even when both guards skipped the change.
            if (LogicalFrameZoomed != null) LogicalFrameZoomed(this, System.EventArgs.Empty);
        }

        #endregion
    }
}
