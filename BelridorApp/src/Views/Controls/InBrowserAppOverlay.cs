using System.Windows;
using System.Windows.Controls;

namespace BelriDor.Views.Controls
{
    /// <summary>
    /// Holds the view of an in-browser app over the browser (BrowserWindow.OpenApp); with no
    /// content it is transparent and lets the browser be used.
    /// </summary>
    public class InBrowserAppOverlay : ContentControl
    {
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            Background = newContent == null ? null : SystemColors.WindowBrush;
        }
    }
}
