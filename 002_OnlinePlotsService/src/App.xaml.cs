/*
 * Starts the application by hooking its startup, exit and unhandled-exception events, then shows a
 * Page as the root visual. When no debugger is attached, unhandled exceptions are marked handled
 * and passed to the host page as a JavaScript error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Windows.Browser;

namespace OnlinePlotsService
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new Page();
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // With a debugger attached the exception is left unhandled, so it reaches the debugger
            // instead.
            if (!Debugger.IsAttached)
            {
                e.Handled = true;
                // Reporting is queued on the dispatcher, so it runs after this handler has
                // returned.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Double quotes become single quotes and CRLF becomes a literal backslash-n, so
                // the text can sit inside the double-quoted script literal built below.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", @"\n");

                System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight 2 Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }

		/// <summary>
		/// Endpoint that receives saved plot data and later serves the saved file by name; Page
		/// uses it in SavePlots.
		/// </summary>
		public const string SAVE_PLOTS_SCRIPT = @"http://localhost/save";
    }
}
