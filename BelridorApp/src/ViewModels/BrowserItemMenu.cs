/*
 * Builds the context menu for one browser item as a fresh list of MenuItems on each call: entries
 * from every loaded extension come first, then the fixed entries, whose commands come from the
 * browser view model. Separators are MenuItems too, so the whole menu fits one list type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using BelriDor.Base.Browser;
using BelriDor.Views;
using BelriDor.Views.Controls;

namespace BelriDor.ViewModels
{
    /// <summary>
    /// Context menu of a single item, the sibling of BrowserMenu.GetMultipleFilesContextMenu:
    /// extension entries first, then the entries for the item.
    /// </summary>
    internal static class BrowserItemMenu
    {
        public static IEnumerable<MenuItem> GetContextMenu(BrowserViewModel browser, BrowserItemViewModel item)
        {
            var items = new List<MenuItem>();

            // Extension entries keep the order in which ExtensionsManager.Extensions lists the
            // extensions.
            foreach (var extension in ExtensionsManager.Extensions)
            {
                // An extension that throws is left out; the menu is built from the others.
                try
                {
                    items.AddRange(extension.GetSingleFileContextMenuItems(browser));
                }
                catch (Exception)
                {
                }
            }

            // Open, Open in new tab, Open with and Share get the item as command parameter; Cut,
            // Copy, Delete, Rename and Properties pass none.
            items.Add(MenuItemFactory.Create("Open", browser.OpenManager.OpenCommand, null, item));
            // A directory gets Open in new tab and a file gets Open with..., so the menu has the
            // same length either way.
            items.Add(item.IsDirectory
                ? MenuItemFactory.Create("Open in new tab", browser.FileCommands.OpenInNewTabCommand, null, item)
                : MenuItemFactory.Create("Open with...", browser.OpenManager.OpenWithCommand, null, item));
            items.Add(MenuItemFactory.CreateSeparator());
            items.Add(MenuItemFactory.Create(LanguageManager.Instance.Cut, browser.FileCommands.CutCommand, FlatIcon.Get("ActionCut")));
            items.Add(MenuItemFactory.Create(LanguageManager.Instance.Copy, browser.FileCommands.CopyCommand, FlatIcon.Get("ActionCopy")));
            items.Add(MenuItemFactory.Create(LanguageManager.Instance.Delete, browser.FileCommands.RemoveCommand, FlatIcon.Get("ActionDelete")));
            items.Add(MenuItemFactory.Create("Rename", browser.FileCommands.RenameCommand));
            items.Add(MenuItemFactory.Create("Share", browser.FileCommands.ShareCommand, FlatIcon.Get("ShareIcon"), item));
            items.Add(MenuItemFactory.CreateSeparator());
            items.Add(MenuItemFactory.Create(LanguageManager.Instance.Properties, browser.ItemProperties.ShowPropertiesCommand));

            return items;
        }
    }
}
