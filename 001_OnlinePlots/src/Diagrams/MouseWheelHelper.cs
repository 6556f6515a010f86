/*
 * Raises Moved for the wheel turns made while the mouse is over one element. In the browser the
 * plug-in leaves wheel turns to the page, so the helper listens to the page's events through the
 * HTML bridge: DOMMouseScroll (whose detail is negative for a turn away from the user) and
 * onmousewheel (whose wheelDelta is positive for it). Delta is positive for a turn away from the
 * user. A handler that sets Handled keeps the page from scrolling. Without HTML access the helper
 * does nothing.
 */
using System;
using System.Windows;
using System.Windows.Browser;

namespace OnlinePlots.Diagrams
{
    public class MouseWheelHelper
    {
        public event EventHandler<MouseWheelEventArgs> Moved;

        private bool isMouseOver;

        public MouseWheelHelper(UIElement element)
        {
            if (!HtmlPage.IsEnabled) return;

            element.MouseEnter += (sender, e) => isMouseOver = true;
            element.MouseLeave += (sender, e) => isMouseOver = false;

            HtmlPage.Window.AttachEvent("DOMMouseScroll", OnPageMouseWheel);
            HtmlPage.Document.AttachEvent("onmousewheel", OnPageMouseWheel);
        }

        private void OnPageMouseWheel(object sender, HtmlEventArgs args)
        {
            if (!isMouseOver || Moved == null) return;

            ScriptObject eventObject = args.EventObject;
            object wheelDelta = eventObject.GetProperty("wheelDelta");
            double delta = (wheelDelta != null)
                ? Convert.ToDouble(wheelDelta) / 120
                : -Convert.ToDouble(eventObject.GetProperty("detail")) / 3;

            var e = new MouseWheelEventArgs(delta);
            Moved(this, e);
            if (e.Handled) args.PreventDefault();
        }
    }
}
