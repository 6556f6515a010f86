using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using OnlinePlots.Diagrams;
using OnlinePlots.Plots.Elements;
using OnlinePlots.Plots.Scales;

namespace OnlinePlots.Plots {
	/// <summary>
	/// Contains the plot that was drawn
	/// </summary>
	public class ExplicitFunctionPlotControl : DiagramControl {
		/// <summary>
		/// <para>Gets or sets the option to fit the logical frame's height according to
		/// the first <see cref="ExplicitFunctionDataSet"/> added into the <see cref="Items"/>
		/// collection that has <see cref="ExplicitFunctionPlotLine.Visible"/> it true.</para>
		/// <para>When the <c>FitLogicalFrameHeight</c> is true, the
		/// <see cref="DiagramControl.LogicalFrameYMin"/> and <see cref="DiagramControl.LogicalFrameYMax"/>
		/// can be changed, but the <see cref="DiagramControl.LogicalFrameWidth"/> cannot be changed
		/// (and thus the frame will always have a fixed width, although its position may change), while
		/// the logical frame's height will always be according to the first visible
		/// <see cref="ExplicitFunctionDataSet"/> - the whole plotted curve will always be
		/// inside the lower and the upper borders. In this case, the logical aspect ratio of
		/// the frame can be changed as
		/// <see cref="DiagramControl.LogicalFrameWidth"/> = <see cref="DiagramControl.LogicalFrameHeight"/> *
		/// <see cref="DiagramControl.FixedLogicalFrameAspectRatio"/>, but the aspect ratio for the plot will be
		/// different if the first visible data set has different minimum and maximum values from
		/// the logical frame.
		/// </para>
		/// </summary>
		public bool FitLogicalFrameHeight {
			get { return (bool)GetValue(FitLogicalFrameHeightProperty); }
			set { SetValue(FitLogicalFrameHeightProperty, value); }
		}

		/// <summary>
		/// Gets the option to fit the logical frame's height according to
		/// the first data set drawn
		/// </summary>
		public static DependencyProperty FitLogicalFrameHeightProperty = DependencyProperty.Register(
			"FitLogicalFrameHeight",
			typeof(bool),
			typeof(ExplicitFunctionPlotControl),
			new PropertyMetadata(false /* we want full control of the logical frame after the plot has been drawn */)
		);

		/// <summary>
		/// Stores the list of the added plot lines
		/// </summary>
		protected DiagramElementCollection<ExplicitFunctionPlotItem> items;

		/// <summary>
		/// Stores the point of reference for panning
		/// </summary>
		private Point oldCursorPosition;

		/// <summary>
		/// Stores the flag that indicates whether the pan button is down
		/// </summary>
		private bool arePanMouseButtonsDown;

		/// <summary>
		/// Stores the value of the horizontal scale
		/// </summary>
		protected Scale horizontalScale;

		/// <summary>
		/// Stores the value of the vertical scale
		/// </summary>
		protected Scale verticalScale;

		/// <summary>
		/// <para>Gets the collection of plot items (Line plots, etc.)</para>
		/// </summary>
		public DiagramElementCollection<ExplicitFunctionPlotItem> Items {
			get { return items; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExplicitFunctionPlotControl"/> class
		/// </summary>
		public ExplicitFunctionPlotControl()
			: base() {
			// Initialize the point of reference for panning
			oldCursorPosition = new Point();

			// Initialize the scales of the X and Y axes
			horizontalScale = new LinearScale(1);
			verticalScale = new LinearScale(1);

			// Grid lines and label strips
			horizontalLabelStrip = new HorizontalLabelStripElement();
			verticalLabelStrip = new VerticalLabelStripElement();
			horizontalGrid = new GridElement();
			verticalGrid = new GridElement();

			// Initialize the list with plot lines
			items = new DiagramElementCollection<ExplicitFunctionPlotItem>(diagramElementsContainer);

			// Mouse zoom and shift events
			new MouseWheelHelper(this).Moved += OnMouseWheel;

			// Bind the elements
			horizontalLabelStrip.BindToDiagramElement(diagramElementsContainer);
			verticalLabelStrip.BindToDiagramElement(diagramElementsContainer);
			horizontalGrid.BindToDiagramElement(diagramElementsContainer);
			verticalGrid.BindToDiagramElement(diagramElementsContainer);
		}

		/// <summary>
		/// <para>Gets or sets the option to enable zooming with the mouse wheel</para>
		/// </summary>
		public bool EnableMouseZoom {
			get { return (bool)GetValue(EnableMouseZoomProperty); }
			set { SetValue(EnableMouseZoomProperty, value); } 
		}

		/// <summary>
		/// A dependency property for masking from XAML
		/// </summary>
		public static DependencyProperty EnableMouseZoomProperty = DependencyProperty.Register(
			"EnableMouseZoom",
			typeof(bool),
			typeof(ExplicitFunctionPlotControl),
			new PropertyMetadata(true)
		);

		/// <summary>
		/// <para>Gets or sets the option to enable panning with the mouse</para>
		/// </summary>
		public bool EnableMousePan {
			get { return (bool)GetValue(EnableMousePanProperty); }
			set { SetValue(EnableMousePanProperty, value); }
		}

		/// <summary>
		/// A dependency property for masking from XAML
		/// </summary>
		public static DependencyProperty EnableMousePanProperty = DependencyProperty.Register(
			"EnableMousePan",
			typeof(bool),
			typeof(ExplicitFunctionPlotControl),
			new PropertyMetadata(true) // Default value
		);

		/// <summary>
		/// <para>Gets or sets the mouse zoom factor, which is used for zooming in/out with the mouse wheel</para>
		/// </summary>
		public double MouseZoomFactor {
			get { return (double)GetValue(MouseZoomFactorProperty); }
			set { SetValue(MouseZoomFactorProperty, value); }
		}

		/// <summary>
		/// A dependency property for masking from XAML
		/// </summary>
		public static DependencyProperty MouseZoomFactorProperty = DependencyProperty.Register(
			"MouseZoomFactor",
			typeof(double),
			typeof(ExplicitFunctionPlotControl),
			new PropertyMetadata(1.1) // Default value
		);

		/// <summary>
		/// <para>Gets or sets the scales used for the horizontal axis</para>
		/// </summary>
		public Scale HorizontalScale {
			get { return horizontalScale; }
			set { horizontalScale = value; }
		}

		/// <summary>
		/// <para>Gets or sets the scales used for the vertical axis</para>
		/// </summary>
		public Scale VerticalScale {
			get { return verticalScale; }
			set { verticalScale = value; }
		}

		protected HorizontalLabelStripElement horizontalLabelStrip;
		/// <summary>
		/// <para>Gets or sets the element used for drawing the strip with labels
		/// for the horizontal grid lines</para>
		/// </summary>
		public HorizontalLabelStripElement HorizontalLabelStrip {
			get { return horizontalLabelStrip; }
			set {
				horizontalLabelStrip.Unbind();
				horizontalLabelStrip = value;
				horizontalLabelStrip.BindToDiagramElement(diagramElementsContainer);
			}
		}

		protected VerticalLabelStripElement verticalLabelStrip;
		/// <summary>
		/// <para>Gets or sets the element used for drawing the strip with labels
		/// for the vertical grid lines</para>
		/// </summary>
		public VerticalLabelStripElement VerticalLabelStrip {
			get { return verticalLabelStrip; }
			set {
				verticalLabelStrip.Unbind();
				verticalLabelStrip = value;
				verticalLabelStrip.BindToDiagramElement(diagramElementsContainer);
			}
		}

		protected GridElement horizontalGrid;
		/// <summary>
		/// <para>Gets or sets the element used for drawing the grid for the horizontal axis</para>
		/// </summary>
		public GridElement HorizontalGrid {
			get { return horizontalGrid; }
			set {
				horizontalGrid.Unbind();
				horizontalGrid = value;
				horizontalGrid.BindToDiagramElement(diagramElementsContainer);
			}
		}

		protected GridElement verticalGrid;
		/// <summary>
		/// <para>Gets or sets the element used for drawing the grid for the vertical axis</para>
		/// </summary>
		public GridElement VerticalGrid {
			get { return verticalGrid; }
			set {
				verticalGrid.Unbind();
				verticalGrid = value;
				verticalGrid.BindToDiagramElement(diagramElementsContainer);
			}
		}

		/// <summary>
		/// <para>Gets the algorithm-computed grid step</para>
		/// <para> </para>
		/// <para>This method is based on the algorithm used in R language</para>
		/// </summary>
		/// <param name="intervalLength">The logical frame's width or height</param>
		/// <param name="desiredStepsCount">The desired number of basic lines per the corresponding logical frame's width or height</param>
		/// <returns>The computed grid step</returns>
		protected double GetGridStep(double intervalLength, int desiredStepsCount) {
			double step = intervalLength / desiredStepsCount;
			double magnitude = Math.Pow(10, Math.Floor(Math.Log10(step)));

			double difference = Math.Abs(step - magnitude);
			double minCorrectedStep = magnitude;
			if (difference > Math.Abs(step - 2 * magnitude)) {
				difference = Math.Abs(step - 2 * magnitude);
				minCorrectedStep = 2 * magnitude;
			}
			if (difference > Math.Abs(step - 5 * magnitude)) {
				difference = Math.Abs(step - 5 * magnitude);
				minCorrectedStep = 5 * magnitude;
			}
			if (difference > Math.Abs(step - 10 * magnitude)) {
				difference = Math.Abs(step - 10 * magnitude);
				minCorrectedStep = 10 * magnitude;
			}

			return minCorrectedStep;
		}
		
		/// <summary>
		/// Prepares the shapes of an explicit function plot
		/// </summary>
		protected override void PrepareDiagramShapes() {
			////////////////////////
			// Horizontal grid
			////////////////////////
			if (HorizontalGrid.Visible) {
				// Get the configuration
				double horizontalGridStepLength = GetGridStep(LogicalFrameHeight, HorizontalGrid.DesiredLineDensity);
				double horizontalGridStepAuxLength = horizontalGridStepLength /
					HorizontalGrid.DesiredAuxLineDensity;

				// Run the algorithm for the Y axis

				// If the top border and the bottom border of the logical frame are located
				// at the same side of the horizontal axis, or the grid is not drawn from the axis line
				if (LogicalFrameYMin * LogicalFrameYMax > 0 || !HorizontalGrid.DrawGridFromAxisLine) {
					// Auxiliary lines below the lowest basic line
					double upMostHorizontalGridAux = Math.Ceiling(LogicalFrameYMin / horizontalGridStepLength) * horizontalGridStepLength - horizontalGridStepAuxLength;
					for (double i = upMostHorizontalGridAux; i >= logicalFrameYMin; i -= horizontalGridStepAuxLength) {
						HorizontalGrid.AddAuxLine(
							FromLogicalToPhysical(LogicalFrameXMin, i),
							FromLogicalToPhysical(LogicalFrameXMax, i),
							VerticalScale.GetScaledValue(i)
						);
					}

					// Basic lines
					double lowestHorizontalGridBasic = Math.Ceiling(logicalFrameYMin / horizontalGridStepLength) * horizontalGridStepLength;
					for (double i = lowestHorizontalGridBasic; i <= logicalFrameYMax; i += horizontalGridStepLength) {
						Point point1 = FromLogicalToPhysical(LogicalFrameXMin, i);
						Point point2 = FromLogicalToPhysical(LogicalFrameXMax, i);

						if (Math.Abs(i) < horizontalGridStepLength / 2 /* the basic grid line falls on the horizontal axis */) {
							HorizontalGrid.AddAxisLine(point1, point2, VerticalScale.GetScaledValue(0));
						} else {
							HorizontalGrid.AddBasicLine(point1, point2, VerticalScale.GetScaledValue(i));
						}

						// And the accompanying aux lines
						for (double j = i + horizontalGridStepAuxLength; j < i + horizontalGridStepLength && j <= logicalFrameYMax; j += horizontalGridStepAuxLength) {
							HorizontalGrid.AddAuxLine(
								FromLogicalToPhysical(LogicalFrameXMin, j),
								FromLogicalToPhysical(LogicalFrameXMax, j),
								VerticalScale.GetScaledValue(j)
							);
						}
					}
				} else {
					// Axis grid line
					Point pt1 = FromLogicalToPhysical(LogicalFrameXMin, 0);
					Point pt2 = FromLogicalToPhysical(LogicalFrameXMax, 0);
					HorizontalGrid.AddAxisLine(pt1, pt2, VerticalScale.GetScaledValue(0));

					// Aux lines above the axis
					for (double i = horizontalGridStepAuxLength; i < horizontalGridStepLength && i <= logicalFrameYMax; i += horizontalGridStepAuxLength) {
						HorizontalGrid.AddAuxLine(
							FromLogicalToPhysical(LogicalFrameXMin, i),
							FromLogicalToPhysical(LogicalFrameXMax, i),
							VerticalScale.GetScaledValue(i)
						);
					}

					// Aux lines below the axis
					for (double i = -horizontalGridStepAuxLength; i > -horizontalGridStepLength && i >= logicalFrameYMin; i -= horizontalGridStepAuxLength) {
						HorizontalGrid.AddAuxLine(
							FromLogicalToPhysical(LogicalFrameXMin, i),
							FromLogicalToPhysical(LogicalFrameXMax, i),
							VerticalScale.GetScaledValue(i)
						);
					}

					// Subsequent lines above the axis
					for (double i = horizontalGridStepLength; i <= logicalFrameYMax; i += horizontalGridStepLength) {
						// Basic line
						Point pt3 = FromLogicalToPhysical(LogicalFrameXMin, i);
						Point pt4 = FromLogicalToPhysical(LogicalFrameXMax, i);
						HorizontalGrid.AddBasicLine(pt3, pt4, VerticalScale.GetScaledValue(i));

						// Aux lines
						for (double j = i + horizontalGridStepAuxLength; j < i + horizontalGridStepLength && j <= logicalFrameYMax; j += horizontalGridStepAuxLength) {
							HorizontalGrid.AddAuxLine(
								FromLogicalToPhysical(LogicalFrameXMin, j),
								FromLogicalToPhysical(LogicalFrameXMax, j),
								VerticalScale.GetScaledValue(j)
							);
						}
					}

					// Subsequent lines below the axis
					for (double i = -horizontalGridStepLength; i >= logicalFrameYMin; i -= horizontalGridStepLength) {
						// Basic line
						Point pt3 = FromLogicalToPhysical(LogicalFrameXMin, i);
						Point pt4 = FromLogicalToPhysical(LogicalFrameXMax, i);
						HorizontalGrid.AddBasicLine(pt3, pt4, VerticalScale.GetScaledValue(i));

						// Aux lines
						for (double j = i - horizontalGridStepAuxLength; j > i - horizontalGridStepLength && j >= logicalFrameYMin; j -= horizontalGridStepAuxLength) {
							HorizontalGrid.AddAuxLine(
								FromLogicalToPhysical(LogicalFrameXMin, j),
								FromLogicalToPhysical(LogicalFrameXMax, j),
								VerticalScale.GetScaledValue(j)
							);
						}
					}
				}
			}

			//////////////////////
			// Vertical grid
			//////////////////////
			if (VerticalGrid.Visible) {
				// Get the configuration
				double verticalGridStepLength = GetGridStep(LogicalFrameWidth, VerticalGrid.DesiredLineDensity);
				double verticalGridStepAuxLength = verticalGridStepLength /
					VerticalGrid.DesiredAuxLineDensity;

				// Run the algorithm for the X axis

				// If the left border and the right border of the logical frame are located
				// at the same side of the vertical axis, or the grid is not drawn from the axis line
				if (LogicalFrameXMin * LogicalFrameXMax > 0 || !VerticalGrid.DrawGridFromAxisLine) {
					// Auxiliary lines
					double upMostVerticalGridAux = Math.Ceiling(logicalFrameXMin / verticalGridStepLength) * verticalGridStepLength - verticalGridStepAuxLength;
					for (double i = upMostVerticalGridAux; i >= logicalFrameXMin; i -= verticalGridStepAuxLength) {
						VerticalGrid.AddAuxLine(
							FromLogicalToPhysical(i, logicalFrameYMin),
							FromLogicalToPhysical(i, logicalFrameYMax),
							HorizontalScale.GetScaledValue(i)
						);
					}

					// Basic lines
					double leftmostVerticalGridBasic = Math.Ceiling(logicalFrameXMin / verticalGridStepLength) * verticalGridStepLength;
					for (double i = leftmostVerticalGridBasic; i <= logicalFrameXMax; i += verticalGridStepLength) {
						// Differ the vertical grid axis if it falls on the vertical axis
						if (Math.Abs(i) < verticalGridStepLength / 2) {
							VerticalGrid.AddAxisLine(
								FromLogicalToPhysical(0, logicalFrameYMin),
								FromLogicalToPhysical(0, logicalFrameYMax),
								HorizontalScale.GetScaledValue(0)
							);
						} else {
							// Basic line
							VerticalGrid.AddBasicLine(
								FromLogicalToPhysical(i, logicalFrameYMin),
								FromLogicalToPhysical(i, logicalFrameYMax),
								HorizontalScale.GetScaledValue(i)
							);
						}

						// And the accompanying aux lines
						for (double j = i + verticalGridStepAuxLength; j < i + verticalGridStepLength && j <= logicalFrameXMax; j += verticalGridStepAuxLength) {
							VerticalGrid.AddAuxLine(
								FromLogicalToPhysical(j, logicalFrameYMin),
								FromLogicalToPhysical(j, logicalFrameYMax),
								HorizontalScale.GetScaledValue(j)
							);
						}
					}
				} else {
					// Axis grid line
					VerticalGrid.AddAxisLine(
						FromLogicalToPhysical(0, logicalFrameYMin),
						FromLogicalToPhysical(0, logicalFrameYMax),
						HorizontalScale.GetScaledValue(0)
					);

					// Aux lines to the right of the axis
					for (double i = verticalGridStepAuxLength; i < verticalGridStepLength && i <= logicalFrameXMax; i += verticalGridStepAuxLength) {
						VerticalGrid.AddAuxLine(
							FromLogicalToPhysical(i, logicalFrameYMin),
							FromLogicalToPhysical(i, logicalFrameYMax),
							HorizontalScale.GetScaledValue(i)
						);
					}

					// Aux lines to the left of the axis
					for (double i = -verticalGridStepAuxLength; i > -verticalGridStepLength && i >= logicalFrameXMin; i -= verticalGridStepAuxLength) {
						VerticalGrid.AddAuxLine(
							FromLogicalToPhysical(i, logicalFrameYMin),
							FromLogicalToPhysical(i, logicalFrameYMax),
							HorizontalScale.GetScaledValue(i)
						);
					}

					// Subsequent lines to the right of the axis
					for (double i = verticalGridStepLength; i <= logicalFrameXMax; i += verticalGridStepLength) {
						// Basic line
						VerticalGrid.AddBasicLine(
							FromLogicalToPhysical(i, logicalFrameYMin),
							FromLogicalToPhysical(i, logicalFrameYMax),
							HorizontalScale.GetScaledValue(i)
						);

						// Aux lines
						for (double j = i + verticalGridStepAuxLength; j < i + verticalGridStepLength && j <= logicalFrameXMax; j += verticalGridStepAuxLength) {
							VerticalGrid.AddAuxLine(
								FromLogicalToPhysical(j, logicalFrameYMin),
								FromLogicalToPhysical(j, logicalFrameYMax),
								HorizontalScale.GetScaledValue(j)
							);
						}
					}

					// Subsequent lines to the left of the axis
					for (double i = -verticalGridStepLength; i >= logicalFrameXMin; i -= verticalGridStepLength) {
						// Basic line
						VerticalGrid.AddBasicLine(
							FromLogicalToPhysical(i, logicalFrameYMin),
							FromLogicalToPhysical(i, logicalFrameYMax),
							HorizontalScale.GetScaledValue(i)
						);

						// Aux lines
						for (double j = i - verticalGridStepAuxLength; j > i - verticalGridStepLength && j >= logicalFrameXMin; j -= verticalGridStepAuxLength) {
							VerticalGrid.AddAuxLine(
								FromLogicalToPhysical(j, logicalFrameYMin),
								FromLogicalToPhysical(j, logicalFrameYMax),
								HorizontalScale.GetScaledValue(j)
							);
						}
					}
				}
			}

			//////////////////////////
			// Horizontal label strip
			//////////////////////////
			if (HorizontalLabelStrip.Visible) {
				// Get the y-coordinate according to the label strip position
				int labelStripY = TopMargin;
				switch (HorizontalLabelStrip.Position) {
					case HorizontalLabelStripPosition.UpperBorder: labelStripY = TopMargin; break;
					case HorizontalLabelStripPosition.LowerBorder: labelStripY = (int)root.ActualHeight - BottomMargin; break;
					case HorizontalLabelStripPosition.AxisGridLine: {
						if (null != HorizontalGrid.AxisLine) {
							labelStripY = (int)HorizontalGrid.AxisLine.Y1;
						}
						break;
					}
					case HorizontalLabelStripPosition.HighestGridLine: {
						Line highest = null;
						foreach (var line in HorizontalGrid.BasicLines) {
							if (null == highest || line.Y1 < highest.Y1) {
								highest = line;
							}
						}

						if (null != highest) {
							labelStripY = (int)highest.Y1;
						}
						break;
					}
					case HorizontalLabelStripPosition.LowestGridLine: {
						Line lowest = null;
						foreach (var line in HorizontalGrid.BasicLines) {
							if (null == lowest || line.Y1 > lowest.Y1) {
								lowest = line;
							}
						}

						if (null != lowest) {
							labelStripY = (int)lowest.Y1;
						}
						break;
					}
				}

				if (null != VerticalGrid.AxisLine) {
				    HorizontalLabelStrip.AddLabel(
						new Point(VerticalGrid.AxisLine.X1, labelStripY),
						(double)VerticalGrid.AxisLine.Tag,
						((double)VerticalGrid.AxisLine.Tag).ToString("G14", CultureInfo.InvariantCulture)
					);
				}

				foreach (var line in VerticalGrid.BasicLines) {
					HorizontalLabelStrip.AddLabel(
						new Point(line.X1, labelStripY),
						(double)line.Tag,
						((double)line.Tag).ToString("G14", CultureInfo.InvariantCulture)
					);
				}
			}

			////////////////////////
			// Vertical label strip
			////////////////////////
			if (VerticalLabelStrip.Visible) {
				// Get the x-coordinate according to the label strip position
				int labelStripX = LeftMargin;
				switch (VerticalLabelStrip.Position) {
					case VerticalLabelStripPosition.LeftBorder: labelStripX = LeftMargin; break;
					case VerticalLabelStripPosition.RightBorder: labelStripX = (int)root.ActualWidth - RightMargin; break;
					case VerticalLabelStripPosition.AxisGridLine: {
						if (null != VerticalGrid.AxisLine) {
							labelStripX = (int)VerticalGrid.AxisLine.X1;
						}
						break;
					}
					case VerticalLabelStripPosition.LeftmostGridLine: {
						Line leftmost = null;
						foreach (var line in VerticalGrid.BasicLines) {
							if (null == leftmost || line.X1 < leftmost.X1) {
								leftmost = line;
							}
						}

						if (null != leftmost) {
							labelStripX = (int)leftmost.X1;
						}
						break;
					}
					case VerticalLabelStripPosition.RightmostGridLine: {
						Line rightmost = null;
						foreach (var line in VerticalGrid.BasicLines) {
							if (null == rightmost || line.X1 > rightmost.X1) {
								rightmost = line;
							}
						}

						if (null != rightmost) {
							labelStripX = (int)rightmost.X1;
						}
						break;
					}
				}

				if (null != HorizontalGrid.AxisLine) {
					VerticalLabelStrip.AddLabel(
						new Point(labelStripX, HorizontalGrid.AxisLine.Y1),
						(double)HorizontalGrid.AxisLine.Tag,
							((double)HorizontalGrid.AxisLine.Tag).ToString("G14", CultureInfo.InvariantCulture)
					);
				}

				foreach (var line in HorizontalGrid.BasicLines) {
					VerticalLabelStrip.AddLabel(
						new Point(labelStripX, line.Y1),
						(double)line.Tag,
						((double)line.Tag).ToString("G14", CultureInfo.InvariantCulture)
					);
				}
			}

			////////////////////
			// Label-line bond
			////////////////////

			// Y labels
			List<Line> VerticalGridLines = new List<Line>(HorizontalGrid.BasicLines);
			if (null != HorizontalGrid.AxisLine) {
				VerticalGridLines.Add(HorizontalGrid.AxisLine);
			}
			List<TextBlock> YLabels = new List<TextBlock>(VerticalLabelStrip.Labels);

			if (VerticalGridLines.Count > 1 && YLabels.Count > 1) {
				VerticalGridLines.Sort(new Comparison<Line>((a, b) => {	return ((double)a.Tag).CompareTo(b.Tag); }));
				YLabels.Sort(new Comparison<TextBlock>((a, b) => { return ((double)a.Tag).CompareTo(b.Tag); }));

				int origoIndex = -1;
				try {
					origoIndex = VerticalGridLines.IndexOf(VerticalGridLines.First(line => (double)line.Tag == 0));
				} catch (InvalidOperationException) {
				}

				int largestLabelSize = 1;
				foreach (TextBlock label in YLabels) {
					largestLabelSize = Math.Max((int)label.ActualHeight, largestLabelSize);
				}
				int gridStepLength = (int)Math.Abs(VerticalGridLines[0].Y1 - VerticalGridLines[1].Y1);
				int physicalStep = Math.Max(1, (int)Math.Ceiling((double)(largestLabelSize + 5) / gridStepLength));

				if (origoIndex == -1) {
					for (int i = 0; i < YLabels.Count; ++i) {
						YLabels[i].Visibility = (i % physicalStep == 0) ? Visibility.Visible : Visibility.Collapsed;
					}
				} else {
					for (int i = 1; i + origoIndex < YLabels.Count; ++i) {
						YLabels[i + origoIndex].Visibility = (i % physicalStep == 0) ? Visibility.Visible : Visibility.Collapsed;
					}
					for (int i = 1; origoIndex - i >= 0; ++i) {
						YLabels[origoIndex - i].Visibility = (i % physicalStep == 0) ? Visibility.Visible : Visibility.Collapsed;
					}
				}
			}

			// X labels
			List<Line> HorizontalGridLines = new List<Line>(VerticalGrid.BasicLines);
			if (null != VerticalGrid.AxisLine) {
				HorizontalGridLines.Add(VerticalGrid.AxisLine);
			}
			List<TextBlock> XLabels = new List<TextBlock>(HorizontalLabelStrip.Labels);

			if (HorizontalGridLines.Count > 1 && XLabels.Count > 1) {
				HorizontalGridLines.Sort(new Comparison<Line>((a, b) => { return ((double)a.Tag).CompareTo(b.Tag); }));
				XLabels.Sort(new Comparison<TextBlock>((a, b) => { return ((double)a.Tag).CompareTo(b.Tag); }));

				int origoIndex = -1;
				try {
					origoIndex = HorizontalGridLines.IndexOf(HorizontalGridLines.First(line => (double)line.Tag == 0));
				} catch (InvalidOperationException) {
				}

				int largestLabelSize = 1;
				foreach (TextBlock label in XLabels) {
					largestLabelSize = Math.Max((int)label.ActualWidth, largestLabelSize);
				}
				int gridStepLength = (int)Math.Abs(HorizontalGridLines[0].X1 - HorizontalGridLines[1].X1);
				int physicalStep = Math.Max(1, (int)Math.Ceiling((double)(largestLabelSize + 5) / gridStepLength));

				if (origoIndex == -1) {
					for (int i = 0; i < XLabels.Count; ++i) {
						XLabels[i].Visibility = (i % physicalStep == 0) ? Visibility.Visible : Visibility.Collapsed;
					}
				} else {
					for (int i = 1; i + origoIndex < XLabels.Count; ++i) {
						XLabels[i + origoIndex].Visibility = (i % physicalStep == 0) ? Visibility.Visible : Visibility.Collapsed;
					}
					for (int i = 1; origoIndex - i >= 0; ++i) {
						XLabels[origoIndex - i].Visibility = (i % physicalStep == 0) ? Visibility.Visible : Visibility.Collapsed;
					}
				}
			}

			// intersections (i.e. vs. (0, 0) strips)
			if (YLabels.Count > 0 && HorizontalLabelStrip.Position == HorizontalLabelStripPosition.AxisGridLine && VerticalLabelStrip.Position == VerticalLabelStripPosition.AxisGridLine && null != HorizontalGrid.AxisLine && null != VerticalGrid.AxisLine) {
				// Remove the intersection strip to prevent the colour bulge
				TextBlock intersectionLabel = YLabels.First(tb => (double)tb.Tag == 0);
				intersectionLabel.Visibility = Visibility.Collapsed;
			}

			/////////////////////////////
			// Data series plot drawing
			/////////////////////////////
			// DataSet to Y-points conversion
			List<List<double>> yPoints = new List<List<double>>();
			List<double> xPoints = new List<double>();
			ExplicitFunctionPlotItem fittedItem = Items.FirstOrDefault(item => item.Visible && item.PlotLine.Visible);
			{
				// X_POINTS:
				// The logical frame is sampled horizontally at every second physical pixel
				// (at least two samples are taken)
				foreach (var plotItem in Items) {
					List<double> dataSetYPoints = new List<double>();
					for (double xLogical = logicalFrameXMin; xLogical < logicalFrameXMax; xLogical += LogicalFrameWidth / Math.Max(root.ActualWidth / 2, 2)) {
						double xScaled = horizontalScale.GetScaledValue(xLogical);

						// Y_POINTS:
						// Y points (scaled) = f(X points (SCALED))
						// y points (logical coordinates) = Y_basic_set(X points (scaled))
						double yScaled = plotItem.DataSet.GetValue(xScaled);
						double yUnscaled = verticalScale.GetUnscaledValue(yScaled);

						if (FitLogicalFrameHeight && plotItem == fittedItem && xLogical == logicalFrameXMin) {
							LogicalFrameYMin = yUnscaled - Math.Abs(yUnscaled * 0.05);
							LogicalFrameYMax = yUnscaled + Math.Abs(yUnscaled * 0.05);
						}
						if (yUnscaled > LogicalFrameYMax) {
							if (FitLogicalFrameHeight && plotItem == fittedItem) {
								LogicalFrameYMax = yUnscaled + Math.Abs(yUnscaled * 0.05);
							} else {
								yUnscaled = logicalFrameYMax;
							}
						}
						if (yUnscaled < logicalFrameYMin) {
							if (FitLogicalFrameHeight && plotItem == fittedItem) {
								LogicalFrameYMin = yUnscaled - Math.Abs(yUnscaled * 0.05);
							} else {
								yUnscaled = logicalFrameYMin;
							}
						}

						dataSetYPoints.Add(yUnscaled);

						if (Items.IndexOf(plotItem) == 0) {
							xPoints.Add(xLogical);
						}
					}

					yPoints.Add(dataSetYPoints);
				}
			}

			// Y-points to logical points to physical points to polyline
			{
				foreach (var plotItem in Items) {
					if (plotItem.Visible && plotItem.PlotLine.Visible) {
						List<Point> polyLine = new List<Point>();

						bool isInInterval = true;
						for (int i = 0; i < xPoints.Count; ++i) {
							// Do not allow Infinity and NaN values on the graph
							if (!double.IsInfinity(xPoints[i]) && !double.IsNaN(xPoints[i])
								&& !double.IsInfinity(yPoints[Items.IndexOf(plotItem)][i])
								&& !double.IsNaN(yPoints[Items.IndexOf(plotItem)][i])) {

								if (isInInterval) {
									polyLine.Add(FromLogicalToPhysical(xPoints[i], yPoints[Items.IndexOf(plotItem)][i]));
									if (yPoints[Items.IndexOf(plotItem)][i] >= logicalFrameYMax || yPoints[Items.IndexOf(plotItem)][i] <= logicalFrameYMin) {
										plotItem.PlotLine.AddPolyline(polyLine);
										isInInterval = false;
									}
								} else {
									if (yPoints[Items.IndexOf(plotItem)][i] < logicalFrameYMax && yPoints[Items.IndexOf(plotItem)][i] > logicalFrameYMin) {
										polyLine = new List<Point>();
										if (i > 0 && !double.IsInfinity(yPoints[Items.IndexOf(plotItem)][i - 1]) && !double.IsNaN(yPoints[Items.IndexOf(plotItem)][i - 1])) {
											polyLine.Add(FromLogicalToPhysical(xPoints[i - 1], yPoints[Items.IndexOf(plotItem)][i - 1]));
										}
										polyLine.Add(FromLogicalToPhysical(xPoints[i], yPoints[Items.IndexOf(plotItem)][i]));
										isInInterval = true;
									}
								}
							}
						}

						plotItem.PlotLine.AddPolyline(polyLine);
					}
				}
			}
		}

		/// <summary>
		/// <para>Implements the handler for the left mouse button down event</para>
		/// </summary>
		/// <param name="e">Provides the mouse button settings</param>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonDown(e);

			if (EnableMousePan) {
				// Get the cursor position at the mouse pressed moment
				Point cursor = e.GetPosition(this);
				oldCursorPosition = FromPhysicalToLogical(cursor.X, cursor.Y);

				// Set the pan button flag to true
				arePanMouseButtonsDown = true;

				// Draw the cursor as an arrow
				CaptureMouse();
				Cursor = Cursors.Arrow;
			}
		}

		/// <summary>
		/// <para>Implements the handler for the left mouse button up event</para>
		/// </summary>
		/// <param name="e">Provides the mouse button settings</param>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonUp(e);

			if (EnableMousePan) {
				// Set the pan button flag to false
				arePanMouseButtonsDown = false;

				// Draw the cursor as an arrow
				ReleaseMouseCapture();
				Cursor = Cursors.Arrow;
			}
		}

		/// <summary>
		/// <para>Implements the handler for the mouse move event</para>
		/// </summary>
		/// <param name="e">Provides the mouse state</param>
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);

			if (EnableMousePan) {
				// Get the coordinates of the mouse cursor
				Point cursor = e.GetPosition(this);
				Point newCursorLogical = FromPhysicalToLogical(cursor.X, cursor.Y);

				// Pan
				if (arePanMouseButtonsDown) {
					double xShift = -(newCursorLogical.X - oldCursorPosition.X);
					double yShift = -(newCursorLogical.Y - oldCursorPosition.Y);

					MoveLogicalFrame(xShift, yShift);
					Redraw();
				}
			}
		}

		/// <summary>
		/// <para>Implements the handler for the mouse wheel event</para>
		/// </summary>
		/// <param name="sender">The object that has sent the event</param>
		/// <param name="e">Contains the mouse state</param>
		protected void OnMouseWheel(object sender, Diagrams.MouseWheelEventArgs e) {
			if (EnableMouseZoom) {
				if (e.Delta > 0) {
					ZoomLogicalFrame(1 / MouseZoomFactor);
					Redraw();
				}

				if (e.Delta < 0) {
					ZoomLogicalFrame(MouseZoomFactor);
					Redraw();
				}
			}
		}

		/// <summary>
		/// <para>Implements the <see cref="ItemsControl.GetContainerForItemOverride"/>
		/// method</para>
		/// <para> </para>
		/// <para>Returns a <see cref="ExplicitFunctionPlotItem"/> instance</para>
		/// </summary>
		/// <returns>A <see cref="ExplicitFunctionPlotItem"/> instance</returns>
		protected override DependencyObject GetContainerForItemOverride() {
			return new ExplicitFunctionPlotItem();
		}

		/// <summary>
		/// <para>Implements the <see cref="ItemsControl.IsItemItsOwnContainerOverride"/>
		/// method</para>
		/// <para> </para>
		/// <para>Returns whether a given element is a <see cref="ExplicitFunctionPlotItem"/>
		/// object</para>
		/// </summary>
		/// <param name="item">An element to check</param>
		/// <returns>Returns whether a given element is a <see cref="ExplicitFunctionPlotItem"/>
		/// object</returns>
		protected override bool IsItemItsOwnContainerOverride(object item) {
			return item is ExplicitFunctionPlotItem;
		}

		/// <summary>
		/// <para>Implements the <see cref="ItemsControl.PrepareContainerForItemOverride"/>
		/// method</para>
		/// <para> </para>
		/// <para>Adds the <see cref="ExplicitFunctionPlotItem"/> into the <see cref="Items"/>
		/// collection</para>
		/// </summary>
		/// <param name="element">See <see cref="ItemsControl.PrepareContainerForItemOverride"/></param>
		/// <param name="item">See <see cref="ItemsControl.PrepareContainerForItemOverride"/></param>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
			var plotItem = element as ExplicitFunctionPlotItem;
			if (null != plotItem) {
				Items.Add(plotItem);
			}
			base.PrepareContainerForItemOverride(element, item);
		}

		/// <summary>
		/// <para>Implements the <see cref="ItemsControl.ClearContainerForItemOverride"/>
		/// method</para>
		/// <para> </para>
		/// <para>Removes the <see cref="ExplicitFunctionPlotItem"/> from the
		/// <see cref="Items"/> collection</para>
		/// </summary>
		/// <param name="element">See <see cref="ItemsControl.ClearContainerForItemOverride"/></param>
		/// <param name="item">See <see cref="ItemsControl.ClearContainerForItemOverride"/></param>
		protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
			var plotItem = element as ExplicitFunctionPlotItem;
			if (null != plotItem) {
				Items.Remove(plotItem);
			}
			base.ClearContainerForItemOverride(element, item);
		}

		/// <summary>
		/// <para>Implements the <see cref="ItemsControl.OnItemsChanged"/>
		/// method</para>
		/// <para> </para>
		/// <para>Adds or removes a subset of <see cref="ExplicitFunctionPlotItem"/>
		/// objects into/from the <see cref="Items"/> collection</para>
		/// </summary>
		/// <param name="e">See <see cref="ItemsControl.OnItemsChanged"/></param>
		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e) {
			base.OnItemsChanged(e);
			switch (e.Action) {
				case NotifyCollectionChangedAction.Add:
					e.NewItems.OfType<ExplicitFunctionPlotItem>().ToList().ForEach(
						new Action<ExplicitFunctionPlotItem>((ExplicitFunctionPlotItem item) => {
							Items.Add(item);
						})
					);
					break;
				case NotifyCollectionChangedAction.Move:
					break;
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Reset:
					if (null != e.OldItems) {
						e.OldItems.OfType<ExplicitFunctionPlotItem>().ToList().ForEach(
							new Action<ExplicitFunctionPlotItem>((ExplicitFunctionPlotItem item) => {
								Items.Remove(item);
							})
						);
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					e.OldItems.OfType<ExplicitFunctionPlotItem>().ToList().ForEach(
						new Action<ExplicitFunctionPlotItem>((ExplicitFunctionPlotItem item) => {
							Items.Remove(item);
						})
					);
					e.NewItems.OfType<ExplicitFunctionPlotItem>().ToList().ForEach(
						new Action<ExplicitFunctionPlotItem>((ExplicitFunctionPlotItem item) => {
							Items.Add(item);
						})
					);
					break;
			}
		}
	}
}
