/*
 * Draws grey italic placeholder text over an empty TextBox or PasswordBox through attached
 * properties. Turning IsMonitoring on subscribes to the box's text-change event and to Loaded, and
 * each of these, like a change of WaterMarkText, runs Update. Update drops any shown watermark and
 * adds a fresh adorner only when all its conditions hold. The adorner in use is kept in a private
 * attached property on the box so the next Update can remove it.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace BelriDor.Views.Controls.Extent
{
    /// <summary>
    /// Shows WaterMarkText over an empty TextBox or PasswordBox while IsMonitoring is on. The text
    /// is drawn in the adorner layer, which exists only once the box is loaded.
    /// </summary>
    public static class WaterMarkTextHelper
    {
        public static readonly DependencyProperty IsMonitoringProperty = DependencyProperty.RegisterAttached(
            "IsMonitoring", typeof(bool), typeof(WaterMarkTextHelper), new PropertyMetadata(false, OnIsMonitoringChanged));

        public static readonly DependencyProperty WaterMarkTextProperty = DependencyProperty.RegisterAttached(
            "WaterMarkText", typeof(string), typeof(WaterMarkTextHelper), new PropertyMetadata(null, (d, e) => Update((Control)d)));

        /// <summary>
        /// Per-box store of the watermark currently in the adorner layer; null when none is shown.
        /// </summary>
        private static readonly DependencyProperty AdornerProperty = DependencyProperty.RegisterAttached(
            "Adorner", typeof(Adorner), typeof(WaterMarkTextHelper), new PropertyMetadata(null));

        public static bool GetIsMonitoring(DependencyObject element)
        {
            return (bool)element.GetValue(IsMonitoringProperty);
        }

        public static void SetIsMonitoring(DependencyObject element, bool value)
        {
            element.SetValue(IsMonitoringProperty, value);
        }

        public static string GetWaterMarkText(DependencyObject element)
        {
            return (string)element.GetValue(WaterMarkTextProperty);
        }

        public static void SetWaterMarkText(DependencyObject element, string value)
        {
            element.SetValue(WaterMarkTextProperty, value);
        }

        private static void OnIsMonitoringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (Control)d;
            // PasswordBox raises PasswordChanged instead of TextChanged, so the event is chosen by
            // box type.
            var textEvent = control is PasswordBox ? PasswordBox.PasswordChangedEvent : TextBoxBase.TextChangedEvent;
            // Handlers are always removed first, so switching off unsubscribes and switching on
            // never leaves two subscriptions; removal works with a new delegate because delegates
            // to the same static method compare equal.
            control.RemoveHandler(textEvent, new RoutedEventHandler(OnTextChanged));
            control.Loaded -= OnTextChanged;
            if ((bool)e.NewValue)
            {
                control.AddHandler(textEvent, new RoutedEventHandler(OnTextChanged));
                // The adorner layer is there only once the box is loaded.
                control.Loaded += OnTextChanged;
            }
            // Runs at once, so switching off removes a shown watermark and switching on after load
            // shows it without waiting for an event.
            Update(control);
        }

        private static void OnTextChanged(object sender, RoutedEventArgs e)
        {
            Update((Control)sender);
        }

        /// <summary>
        /// Removes the shown watermark and adds a new one when the box is monitored, empty and
        /// loaded.
        /// </summary>
        private static void Update(Control control)
        {
            // Null until the box is in a visual tree with an adorner layer, e.g. before Loaded.
            var layer = AdornerLayer.GetAdornerLayer(control);
            var adorner = (Adorner)control.GetValue(AdornerProperty);
            if (adorner != null)
            {
                layer?.Remove(adorner);
                control.ClearValue(AdornerProperty);
            }

            // Any control other than PasswordBox is cast to TextBox, so another Control type with
            // IsMonitoring set throws InvalidCastException here.
            var isEmpty = control is PasswordBox passwordBox ? passwordBox.SecurePassword.Length == 0 : ((TextBox)control).Text.Length == 0;
            var text = GetWaterMarkText(control);
            if (layer != null && GetIsMonitoring(control) && isEmpty && !string.IsNullOrEmpty(text))
            {
                adorner = new WaterMarkAdorner(control, text);
                layer.Add(adorner);
                control.SetValue(AdornerProperty, adorner);
            }
        }

        private sealed class WaterMarkAdorner : Adorner
        {
            private readonly Control _control;
            private readonly string _text;

            public WaterMarkAdorner(Control control, string text) : base(control)
            {
                _control = control;
                _text = text;
                // Hit testing is off, so clicks go through the watermark to the box underneath.
                IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                var typeface = new Typeface(_control.FontFamily, FontStyles.Italic, _control.FontWeight, _control.FontStretch);
                var text = new FormattedText(_text, CultureInfo.CurrentUICulture, _control.FlowDirection, typeface,
                    _control.FontSize, Brushes.Gray, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                // The text starts 4 units from the left and is centred vertically: a 24-high box
                // and 16-high text put it at y = 4.
                drawingContext.DrawText(text, new Point(4, (_control.ActualHeight - text.Height) / 2));
            }
        }
    }
}
