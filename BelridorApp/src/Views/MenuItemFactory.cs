using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelriDor.Views.Controls;

namespace BelriDor.Views
{
    /// <summary>
    /// Menu and toolbar entries built by the view models.
    /// </summary>
    public static class MenuItemFactory
    {
        public static MenuItem Create(string header, ICommand command = null, FlatIcon icon = null, object commandParameter = null)
        {
            return new MenuItem
            {
                Header = header,
                Command = command,
                Icon = icon,
                CommandParameter = commandParameter
            };
        }

        /// <summary>
        /// A MenuItem drawn as a separator, so it fits the lists of MenuItems.
        /// </summary>
        public static MenuItem CreateSeparator()
        {
            return new MenuItem
            {
                IsEnabled = false,
                Template = new ControlTemplate(typeof(MenuItem)) { VisualTree = new FrameworkElementFactory(typeof(Separator)) }
            };
        }
    }
}
