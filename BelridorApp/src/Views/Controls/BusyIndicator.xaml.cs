/*
 * Code-behind for a busy indicator control whose background mask opacity callers can adjust.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelriDor.Views.Controls
{
    public partial class BusyIndicator
    {
        /// <summary>
        /// Passes straight through to the _bgMask element's Opacity.
        /// </summary>
        public double MaskOpacity
        {
            get { return _bgMask.Opacity; }
            set { _bgMask.Opacity = value; }
        }



        public BusyIndicator()
        {
            InitializeComponent();
        }
    }
}
