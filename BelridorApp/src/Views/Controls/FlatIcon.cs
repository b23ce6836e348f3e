using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BelriDor.Views.Controls
{
    /// <summary>
    /// A one-colour vector icon: the Geometry stored under its key in the application resources
    /// (FlatIcons.xaml), filled with Color.
    /// </summary>
    public class FlatIcon : ContentControl
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
            "Color", typeof(Brush), typeof(FlatIcon), new PropertyMetadata(Brushes.DimGray));

        public Brush Color
        {
            get { return (Brush)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// The drawn shape; null when no icon is stored under the key.
        /// </summary>
        public Path Visual { get; private set; }

        /// <summary>
        /// Never null: an unknown key gives an empty icon whose Visual is null.
        /// </summary>
        public static FlatIcon Get(string key)
        {
            var icon = new FlatIcon { Width = 16, Height = 16 };
            var data = Application.Current?.TryFindResource(key) as Geometry;
            if (data != null)
            {
                icon.Visual = new Path { Data = data, Stretch = Stretch.Uniform };
                icon.Visual.SetBinding(Shape.FillProperty, new Binding("Color") { Source = icon });
                icon.Content = icon.Visual;
            }
            return icon;
        }
    }
}
