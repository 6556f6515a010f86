/*
 * Hosts the plotting page: a grid of function items bound to _functions, a text box that edits the
 * selected item's formula, and explicitFunctionPlotControl, which draws each item's PlotItem.
 * AddNewFunction, bDelete_Click and bOpen_Click change _functions and the control's Items
 * together, and the first and last of these attach this page's handlers to each item, so both
 * lists stay matched. Zoom and pan come from keys, buttons and a slider whose value is the base-10
 * logarithm of the frame width. Plots are loaded from a local XML file and saved by posting the
 * same XML from a worker thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Serialization;
using MathCompiler;
using MathCompiler.Executables;
using OnlinePlots;
using OnlinePlots.Plots;

namespace OnlinePlotsService
{
    public partial class Page : UserControl
    {
        public Page()
        {
            InitializeComponent();
            dgFunctions.ItemsSource = _functions;
            Application.Current.Host.Content.FullScreenChanged += Content_FullScreenChanged;
            KeyDown += Page_KeyDown;
            // Sets the slider from the plot control's starting frame width.
            RefreshZoomSliderValue();
        }

        /// <summary>
        /// Plus and PageUp zoom by 1/MouseZoomFactor and Minus and PageDown by MouseZoomFactor, the
        /// same as bZoomIn_Click and bZoomOut_Click. The arrow keys pan by half the frame, so Left
        /// with a 10-wide frame shifts it by -5 along x.
        /// </summary>
        void Page_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.PageUp:
                case Key.Add:
                    {
                        this.explicitFunctionPlotControl.ZoomLogicalFrame(1 / this.explicitFunctionPlotControl.MouseZoomFactor);
                        this.explicitFunctionPlotControl.Redraw();
                        break;
                    }
                case Key.PageDown:
                case Key.Subtract:
                    {
                        this.explicitFunctionPlotControl.ZoomLogicalFrame(this.explicitFunctionPlotControl.MouseZoomFactor);
                        this.explicitFunctionPlotControl.Redraw();
                        break;
                    }
                case Key.Left:
                    {
                        this.explicitFunctionPlotControl.MoveLogicalFrame(-this.explicitFunctionPlotControl.LogicalFrameWidth / 2, 0);
                        this.explicitFunctionPlotControl.Redraw();
                        break;
                    }
                case Key.Right:
                    {
                        this.explicitFunctionPlotControl.MoveLogicalFrame(this.explicitFunctionPlotControl.LogicalFrameWidth / 2, 0);
                        this.explicitFunctionPlotControl.Redraw();
                        break;
                    }
                case Key.Down:
                    {
                        this.explicitFunctionPlotControl.MoveLogicalFrame(0, -this.explicitFunctionPlotControl.LogicalFrameHeight / 2);
                        this.explicitFunctionPlotControl.Redraw();
                        break;
                    }
                case Key.Up:
                    {
                        this.explicitFunctionPlotControl.MoveLogicalFrame(0, this.explicitFunctionPlotControl.LogicalFrameHeight / 2);
                        this.explicitFunctionPlotControl.Redraw();
                        break;
                    }
                default: break;
            }
        }

		void function_MathCompilerExceptionRaised(object sender, Exception e)
		{
			// The alert is queued through the dispatcher instead of being shown inline.
			HtmlPage.Window.Dispatcher.BeginInvoke(
				() => HtmlPage.Window.Alert(string.Format("Syntax error:\n {0}\n\nPlease, correct function definition.", e.Message)));
		}

		void function_VisibilityChanged(object sender, EventArgs e)
		{
			this.explicitFunctionPlotControl.Redraw();
		}

		/// <summary>
		/// Assigning Function parses the text; on failure the item falls back to the formula "0"
		/// and the error is shown once the handler returns. Does nothing when no row is selected,
		/// and does not redraw, so callers call Redraw afterwards.
		/// </summary>
		private void ApplyFunction()
		{
			FunctionItem function = (FunctionItem)dgFunctions.SelectedItem;
			if (function == null) return;
			try { function.Function = tbFunction.Text; }
			catch (Exception ex)
			{
				function.Function = "0";
				HtmlPage.Window.Dispatcher.BeginInvoke(
					() => HtmlPage.Window.Alert(string.Format("Syntax error:\n {0}\n\nPlease, correct function definition.", ex.Message)));
			}
		}

		private void ApplyButton_Click(object sender, RoutedEventArgs e)
		{
			ApplyFunction();
			this.explicitFunctionPlotControl.Redraw();
		}

		private void FunctionTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				ApplyFunction();
				this.explicitFunctionPlotControl.Redraw();
			}
		}

		private void dgFunctions_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// With no row selected, the editor, Apply and Delete are all disabled.
			if (dgFunctions.SelectedIndex == -1)
			{
				tbFunction.Text = string.Empty;
				bDelete.IsEnabled = false;
                tbFunction.IsEnabled = false;
                bApply.IsEnabled = false;
			}
			else
			{
				FunctionItem function = (FunctionItem)dgFunctions.SelectedItem;
				tbFunction.Text = function.Function;
				bDelete.IsEnabled = true;
                tbFunction.IsEnabled = true;
                bApply.IsEnabled = true;
            }
		}

		private void dgFunctions_CurrentCellChanged(object sender, EventArgs e)
		{
			// Redraws only when the current cell is in the column at display index 1.
			if (dgFunctions.CurrentColumn.DisplayIndex == 1)
			{
				this.explicitFunctionPlotControl.Redraw();
			}
		}

		/// <summary>
		/// The page's handlers are attached before the item is added. Selecting the new row loads
		/// its formula into the editor through dgFunctions_SelectionChanged. Add is disabled once
		/// ten items exist; bDelete_Click and bOpen_Click enable it again.
		/// </summary>
		private void AddNewFunction()
		{
			var function = new FunctionItem();
			function.MathCompilerExceptionRaised += this.function_MathCompilerExceptionRaised;
			function.VisibilityChanged += this.function_VisibilityChanged;
			_functions.Add(function);
			this.explicitFunctionPlotControl.Items.Add(function.PlotItem);
			this.explicitFunctionPlotControl.Redraw();
			dgFunctions.SelectedIndex = _functions.Count - 1;
            if (_functions.Count == 10) bAdd.IsEnabled = false;
			bDelete.IsEnabled = true;
            bSave.IsEnabled = true;
		}

		/// <summary>
		/// Runs on the worker thread started by bSave_Click, with the serialized XML as state. Each
		/// asynchronous call is made blocking by waiting on one AutoResetEvent that the callback
		/// sets; the wait resets it, so the same event serves the request stream and then the
		/// response.
		/// </summary>
		private void SavePlots(object state)
		{
			try
			{
				string data = (string)state;
				var request = WebRequest.Create(new Uri(App.SAVE_PLOTS_SCRIPT));
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				AutoResetEvent operationComplete = new AutoResetEvent(false);
				var result = request.BeginGetRequestStream(_ => operationComplete.Set(), null);
				operationComplete.WaitOne();
				using (var stream = request.EndGetRequestStream(result))
				{
					// The body is one form field, data, holding the URL-encoded XML.
					var bytes = Encoding.UTF8.GetBytes(string.Format("data={0}", HttpUtility.UrlEncode(data)));
					stream.Write(bytes, 0, bytes.Length);
					stream.Close();
					result = request.BeginGetResponse(_ => operationComplete.Set(), null);
				}
				operationComplete.WaitOne();

				using (var response = request.EndGetResponse(result))
				{
					var stream = response.GetResponseStream();
					var xml = XmlReader.Create(stream);
					// The reply's elements must be named data with status "0"; the file attribute
					// names the saved file, which the browser opens by navigating to the script
					// with ?file=<name>. Any other element or status throws into the catch below,
					// which shows a generic alert.
					while (xml.Read())
					{
						if (xml.NodeType == XmlNodeType.Element)
						{
							if (xml.Name != "data")
							{
								throw new Exception();
							}
							var status = xml.GetAttribute("status");
							if (status == "0")
							{
								var filename = xml.GetAttribute("file");
								// UI and browser calls go through the dispatcher because this
								// method runs off the UI thread.
								this.Dispatcher.BeginInvoke(
									() => HtmlPage.Window.Navigate(new Uri(string.Format("{0}?file={1}", App.SAVE_PLOTS_SCRIPT, filename))));
							}
							else throw new Exception();
						}
					}
				}
			}
			catch
			{
				this.Dispatcher.BeginInvoke(
					() => HtmlPage.Window.Alert("An error occured while saving. Please, try again later."));
			}
			// Runs after both success and failure to undo the state set in bSave_Click.
			this.Dispatcher.BeginInvoke
				(() =>
				{
					bSave.IsEnabled = true;
					this.Cursor = Cursors.Arrow;
				});
		}

		private void bAdd_Click(object sender, RoutedEventArgs e)
		{
			AddNewFunction();
		}

		private void bDelete_Click(object sender, RoutedEventArgs e)
		{
			// The item is removed from both _functions and the plot control so they stay matched;
			// Save is disabled once none remain.
			if (dgFunctions.SelectedIndex == -1) return;
			var function = (FunctionItem)dgFunctions.SelectedItem;
			_functions.Remove(function);
			this.explicitFunctionPlotControl.Items.Remove(function.PlotItem);
			this.explicitFunctionPlotControl.Redraw();
			bAdd.IsEnabled = true; //now it's definitely less than 10 functions
            if (_functions.Count == 0) bSave.IsEnabled = false;
		}

		private void bOpen_Click(object sender, RoutedEventArgs e)
		{
			var dialog = new System.Windows.Controls.OpenFileDialog();
			dialog.Filter = "Plot Files (.xplt)|*.xplt|All Files (*.*)|*.*";
			dialog.FilterIndex = 1;
			if (dialog.ShowDialog() == true)
			{
				// Deserializes into the same collection type as _functions. An
				// InvalidOperationException is reported as a non-plot file and leaves the current
				// plots unchanged.
				var serializer = new XmlSerializer(_functions.GetType());
				ObservableCollection<FunctionItem> functions;
				try
				{
					using (var stream = dialog.File.OpenRead())
					{
						functions = (ObservableCollection<FunctionItem>)serializer.Deserialize(stream);
					}
				}
				catch (InvalidOperationException)
				{
					HtmlPage.Window.Alert("The file is not a plot file.");
					return;
				}
				// Selection and ItemsSource are cleared before the collection is swapped, and the
				// grid is rebound to the new instance afterwards.
				dgFunctions.SelectedIndex = -1;
				dgFunctions.ItemsSource = null;
				this.explicitFunctionPlotControl.Items.Clear();
				_functions = functions;
				// Loaded items do not pass through AddNewFunction, so their handlers and plot
				// items are attached here, and the button states are recomputed from the new
				// count.
				foreach (var item in _functions)
				{
					item.VisibilityChanged += this.function_VisibilityChanged;
					item.MathCompilerExceptionRaised += this.function_MathCompilerExceptionRaised;
					this.explicitFunctionPlotControl.Items.Add(item.PlotItem);
				}
				dgFunctions.ItemsSource = _functions;
				bAdd.IsEnabled = _functions.Count < 10;
				bSave.IsEnabled = _functions.Count > 0;
				this.explicitFunctionPlotControl.Redraw();
			}
		}

		private void bSave_Click(object sender, RoutedEventArgs e)
		{
			// Save stays disabled and the cursor stays Wait until SavePlots restores them.
			bSave.IsEnabled = false;
			this.Cursor = Cursors.Wait;
			var stream = new MemoryStream();
			// Serialization runs on the UI thread; only the network exchange runs on the new
			// thread, which receives the XML as a UTF-8 string.
			var serializer = new XmlSerializer(_functions.GetType());
			serializer.Serialize(stream, _functions);
			var thread = new Thread(this.SavePlots);
			thread.Start(Encoding.UTF8.GetString(stream.ToArray(), 0, (int)stream.Length));
		}

		private void bExpander_Click(object sender, RoutedEventArgs e)
		{
			// Opening sets the animation target to the column's Width and shows the panel first.
			// Closing targets MinWidth, and the panel is collapsed only in
			// columnAnimation_Completed, after the animation has ended.
			if (cHelp.MinWidth == cHelp.MaxWidth) //help is hidden
			{
				doubleAnimation.To = cHelp.Width.Value;
				pHelp.Visibility = Visibility.Visible;
			}
			else doubleAnimation.To = cHelp.MinWidth;
			columnAnimation.Begin();
		}

        void columnAnimation_Completed(object sender, EventArgs e)
		{
            if (cHelp.MaxWidth == cHelp.MinWidth) //help is hidden
            {
                pHelp.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each sample link makes sure an item exists, puts its formula in the editor and applies
        /// it to the selected item if there is one, as Apply would.
        /// </summary>
        void lSampleFunc1_Click(object sender, RoutedEventArgs e)
		{
			if (_functions.Count == 0) AddNewFunction();
			tbFunction.Text = "1 / x";
			this.ApplyFunction();
			this.explicitFunctionPlotControl.Redraw();
		}

		void lSampleFunc2_Click(object sender, RoutedEventArgs e)
		{
			if (_functions.Count == 0) AddNewFunction();
			tbFunction.Text = "log(x)";
			this.ApplyFunction();
			this.explicitFunctionPlotControl.Redraw();
		}

		void lSampleFunc3_Click(object sender, RoutedEventArgs e)
		{
			if (_functions.Count == 0) AddNewFunction();
			tbFunction.Text = "sqrt(x)";
			this.ApplyFunction();
			this.explicitFunctionPlotControl.Redraw();
		}

		void lSampleFunc4_Click(object sender, RoutedEventArgs e)
		{
			if (_functions.Count == 0) AddNewFunction();
			tbFunction.Text = "x * sin(x)";
			this.ApplyFunction();
			this.explicitFunctionPlotControl.Redraw();
		}

		void lSampleFunc5_Click(object sender, RoutedEventArgs e)
		{
			if (_functions.Count == 0) AddNewFunction();
			tbFunction.Text = "x - 2 ? tg(x) : x";
			this.ApplyFunction();
			this.explicitFunctionPlotControl.Redraw();
		}

		/// <summary>
		/// Toggles the picker. The item is the DataContext of the cell holding the clicked button,
		/// and the picker keeps it in Tag for colorPicker_ColorChanged. The top offset is row
		/// height times (index + 2), so for the first item with 20-pixel cells the picker sits 40
		/// pixels below the grid's top margin.
		/// </summary>
		void bSelectColor_Click(object sender, RoutedEventArgs e)
        {
            if (colorPicker.Visibility == Visibility.Collapsed)
            {
                var item = (FunctionItem)((DataGridCell)((Button)e.OriginalSource).Parent).DataContext;
                colorPicker.SelectedColor = item.Color;
                colorPicker.Tag = item;
                colorPicker.Margin = new Thickness(0, dgFunctions.Margin.Top + ((DataGridCell)((Button)e.OriginalSource).Parent).ActualHeight * (_functions.IndexOf(item) + 2), 0, 0);
                colorPicker.Visibility = Visibility.Visible;
            }
            else colorPicker.Visibility = Visibility.Collapsed;
        }

        private void colorPicker_Clicked(object sender, EventArgs e)
        {
            this.colorPicker.Visibility = Visibility.Collapsed;
        }

        private void colorPicker_ColorChanged(object sender, EventArgs e)
        {
            // Setting SelectedColor in bSelectColor_Click happens while the picker is still
            // collapsed, so any change event from that is ignored here.
            if (colorPicker.Visibility == Visibility.Visible)
            {
                var item = (FunctionItem)colorPicker.Tag;
                item.Color = colorPicker.SelectedColor;
                this.explicitFunctionPlotControl.Redraw();
            }
        }

        void bFullScreen_Click(object sender, RoutedEventArgs e)
        {
			Application.Current.Host.Content.IsFullScreen = !Application.Current.Host.Content.IsFullScreen;
        }

        void Content_FullScreenChanged(object sender, EventArgs e)
        {
            // Full screen shrinks the side row, the side column and the help column to zero.
            // Leaving it restores their maxima from their declared sizes and reopens help to its
            // width only if the help panel was visible.
            if (Application.Current.Host.Content.IsFullScreen)
            {
                LayoutRoot.RowDefinitions[1].MaxHeight = 0;
                LayoutRoot.ColumnDefinitions[1].MaxWidth = 0;
                this.cHelp.MinWidth = 0;
                this.cHelp.MaxWidth = 0;
                bFullScreen.ContentTemplate = (DataTemplate)Resources["UnfullscreenButtonTemplate"];
            }
            else
            {
                Application.Current.Host.Content.IsFullScreen = false;
                LayoutRoot.RowDefinitions[1].MaxHeight = LayoutRoot.RowDefinitions[1].Height.Value;
                LayoutRoot.ColumnDefinitions[1].MaxWidth = LayoutRoot.ColumnDefinitions[1].Width.Value;
                this.cHelp.MinWidth = 35;
                cHelp.MaxWidth = (pHelp.Visibility == Visibility.Collapsed) ? cHelp.MinWidth : cHelp.Width.Value;
                bFullScreen.ContentTemplate = (DataTemplate)Resources["FullscreenButtonTemplate"];
            }
        }

        void bCentre_Click(object sender, RoutedEventArgs e)
        {
            // Resets the view to x and y in [-5, 5] around the origin, then syncs the slider to
            // the new width of 10.
            explicitFunctionPlotControl.CenterLogicalFrameAtPoint(0, 0);
            explicitFunctionPlotControl.LogicalFrameXMin = -5;
            explicitFunctionPlotControl.LogicalFrameXMax = 5;
            explicitFunctionPlotControl.LogicalFrameYMin = -5;
            explicitFunctionPlotControl.LogicalFrameYMax = 5;
            explicitFunctionPlotControl.Redraw();
            RefreshZoomSliderValue();
        }

        void sZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The handler can run before the plot control field is set.
            if (explicitFunctionPlotControl == null) return;
            // A slider value of 1 means width 10 and 2 means width 100. The ratio to the current
            // width goes to ZoomLogicalFrame: going from width 10 to value 2 gives a factor of 10.
            // Tiny differences are skipped, so setting the slider from RefreshZoomSliderValue does
            // not zoom again.
            double newWidth = Math.Pow(10, e.NewValue);
            if (Math.Abs(newWidth - explicitFunctionPlotControl.LogicalFrameWidth) > 0.00001)
            {
                explicitFunctionPlotControl.ZoomLogicalFrame(newWidth / explicitFunctionPlotControl.LogicalFrameWidth);
                explicitFunctionPlotControl.Redraw();
            }
        }

        private void RefreshZoomSliderValue()
        {
            double newVal = Math.Log10(explicitFunctionPlotControl.LogicalFrameWidth);
            // Assigning only on change, together with the tolerance in sZoom_ValueChanged, keeps
            // the slider and the control from feeding back into each other.
            if (newVal != sZoom.Value)
                sZoom.Value = newVal;
        }

        void explicitFunctionPlotControl_LogicalFrameZoomed(object sender, EventArgs e)
        {
            RefreshZoomSliderValue();
            // The zoom buttons are disabled when the slider sits at its minimum or maximum.
            bZoomIn.IsEnabled = (sZoom.Value != sZoom.Minimum);
            bZoomOut.IsEnabled = (sZoom.Value != sZoom.Maximum);
        }

        void bZoomOut_Click(object sender, RoutedEventArgs e)
        {
            explicitFunctionPlotControl.ZoomLogicalFrame(explicitFunctionPlotControl.MouseZoomFactor);
            explicitFunctionPlotControl.Redraw();
        }

        void bZoomIn_Click(object sender, RoutedEventArgs e)
        {
            explicitFunctionPlotControl.ZoomLogicalFrame(1 / explicitFunctionPlotControl.MouseZoomFactor);
            explicitFunctionPlotControl.Redraw();
        }

		/// <summary>
		/// Replaced as a whole by bOpen_Click, so the grid binding and the plot control's Items
		/// must be reset whenever it is.
		/// </summary>
		private ObservableCollection<FunctionItem> _functions = new ObservableCollection<FunctionItem>();
	}
}
