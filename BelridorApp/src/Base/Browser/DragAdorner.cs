/*
 * Shows a preview element above the adorned element in its adorner layer, joining that layer as
 * soon as it is constructed. Setting MousePosition makes the layer update, and the layer then asks
 * GetDesiredTransform again, which shifts the preview by that position. The preview is the only
 * visual child, sized to its own desired size. Detatch removes the adorner from the layer.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace BelriDor.Base.Browser
{
    /// <summary>
    /// Shows a drag preview in the adorner layer of the adorned element, with its top-left corner
    /// at MousePosition (in the adorned element's coordinates).
    /// </summary>
    public class DragAdorner : Adorner
    {
        private readonly AdornerLayer _layer;
        private readonly UIElement _preview;
        private Point _mousePosition;

        public DragAdorner(UIElement adornedElement, UIElement preview)
            : base(adornedElement)
        {
            _preview = preview;
            // With hit testing off, mouse input passes through the preview to the elements beneath
            // it.
            IsHitTestVisible = false;
            AddVisualChild(_preview);
            _layer = AdornerLayer.GetAdornerLayer(adornedElement);
            _layer.Add(this);
        }

        public Point MousePosition
        {
            get { return _mousePosition; }
            set
            {
                _mousePosition = value;
                // The layer asks GetDesiredTransform again when it updates.
                _layer.Update(AdornedElement);
            }
        }

        protected override int VisualChildrenCount => 1;

        public void Detatch()
        {
            _layer.Remove(this);
        }

        /// <summary>
        /// The layer's own transform is applied first, then the shift; for example, MousePosition
        /// (30, 12) draws the preview 30 right and 12 down of the adorned element's origin.
        /// </summary>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(_mousePosition.X, _mousePosition.Y));
            return result;
        }

        protected override Visual GetVisualChild(int index)
        {
            return _preview;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _preview.Measure(constraint);
            return _preview.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The preview is placed at the origin at its desired size, whatever finalSize is; the
            // transform alone sets where it shows.
            _preview.Arrange(new Rect(_preview.DesiredSize));
            return finalSize;
        }
    }
}
