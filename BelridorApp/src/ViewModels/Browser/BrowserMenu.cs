/*
 * Builds the menu item lists that the browser view binds to: the empty-area context menu with its
 * New and View submenus, the toolbar buttons, and the menu for a multi-file selection. Each
 * builder takes the BrowserViewModel and wires every entry to a command from its FileCommands,
 * Navigation, Window or ItemProperties parts, so the menus keep no state of their own. The current
 * folder and the loaded extensions may add their own entries, which are merged with the fixed
 * ones. Each finished list is wrapped in its default collection view for binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using BelriDor.Base.Browser;
using BelriDor.Models;
using BelriDor.Views;
using BelriDor.Views.Controls;

namespace BelriDor.ViewModels.Browser
{
    internal static class BrowserMenu
    {
        public static ICollectionView GetBrowserContextMenu(BrowserViewModel browser)
        {
            var items = new List<MenuItem>();

            // Entries supplied by the current folder come first, ahead of the common New, View,
            // Refresh and Paste entries.
            var specificFolderMenu = browser.Content.CurrentFolder.GetBrowserContextMenuItems(browser);

            // The separator is added only when the folder supplied entries, so the menu never
            // opens with a separator at the top.
            if (specificFolderMenu.Any())
            {
                items.AddRange(specificFolderMenu);
                items.Add(MenuItemFactory.CreateSeparator());
            }

            var newItem = MenuItemFactory.Create("New");
            // This is a lazy iterator, so the submenu items and their icons are created when the
            // menu enumerates ItemsSource, not here.
            newItem.ItemsSource = GetNewMenuSubItems(browser);
            items.Add(newItem);

            var viewItem = MenuItemFactory.Create(LanguageManager.Instance.View);
            // This is also lazy, so each view entry's check mark reflects browser.Window.ViewMode
            // at the moment the submenu is enumerated.
            viewItem.ItemsSource = GetViewMenuSubItems(browser);
            items.Add(viewItem);

            items.Add(MenuItemFactory.Create(LanguageManager.Instance.Refresh, browser.Navigation.RefreshCommand,
                FlatIcon.Get("RefreshIcon")));
            items.Add(MenuItemFactory.Create(LanguageManager.Instance.Paste, browser.FileCommands.PasteCommand,
                FlatIcon.Get("ActionPaste")));

            // GetDefaultView returns the collection view WPF associates with this list. A new
            // list, and so a new view, is built on every call.
            return CollectionViewSource.GetDefaultView(items);
        }

        public static IEnumerable<MenuItem> GetNewMenuSubItems(BrowserViewModel browser)
        {
            yield return MenuItemFactory.Create(LanguageManager.Instance.New_Folder,
                browser.FileCommands.CreateDirectoryCommand, FlatIcon.Get("ActionNewFolder"));
            yield return MenuItemFactory.CreateSeparator();
            yield return MenuItemFactory.Create("Upload", browser.FileCommands.UploadCommand, FlatIcon.Get("UploadIcon"));
            yield return MenuItemFactory.Create("Upload from URL", browser.FileCommands.UploadUrlCommand,
                FlatIcon.Get("LinkIcon"));
            yield return MenuItemFactory.CreateSeparator();

            // Each file type gets its own icon instance from FlatIcon.Get and is recoloured
            // through IconColors by its type key before it goes to the item.
            var iconTXT = FlatIcon.Get("IconTXT");
            iconTXT.Color = IconColors.GetColor("TXT");
            // All five file entries share the CreateFile command and differ only in the default
            // file name passed after the icon, for example "New text.txt" here.
            yield return MenuItemFactory.Create("Text", browser.FileCommands.CreateFile, iconTXT, "New text.txt");

            var iconDOC = FlatIcon.Get("IconDOC");
            iconDOC.Color = IconColors.GetColor("DOC");
            yield return MenuItemFactory.Create("Document", browser.FileCommands.CreateFile, iconDOC, "New document.docx");

            var iconXls = FlatIcon.Get("IconXLS");
            iconXls.Color = IconColors.GetColor("XLS");
            yield return MenuItemFactory.Create("Spreadsheet", browser.FileCommands.CreateFile, iconXls, "New spreadsheet.xlsx");

            var iconPpt = FlatIcon.Get("IconPPT");
            iconPpt.Color = IconColors.GetColor("PPT");
            yield return MenuItemFactory.Create("Presentation", browser.FileCommands.CreateFile, iconPpt, "New presentation.pptx");

            var iconPNG = FlatIcon.Get("IconPNG");
            iconPNG.Color = IconColors.GetColor("PNG");
            yield return MenuItemFactory.Create("Drawing", browser.FileCommands.CreateFile, iconPNG, "New drawing.bmp");
        }

        public static IEnumerable<MenuItem> GetViewMenuSubItems(BrowserViewModel browser)
        {
            // The three view entries share ChangeViewCommand, and each is given its own KnownView
            // value.
            var viewIcons = MenuItemFactory.Create("Icons", browser.Window.ChangeViewCommand, FlatIcon.Get("BrowserViewModeIcons"),
                KnownView.Icons);

            // Exactly one entry is checked when ViewMode is Icons, Details or Preview. For any
            // other value, none is.
            viewIcons.IsChecked = browser.Window.ViewMode == KnownView.Icons;
            yield return viewIcons;

            var viewDetails = MenuItemFactory.Create("Details", browser.Window.ChangeViewCommand, FlatIcon.Get("BrowserViewModeDetails"),
                KnownView.Details);
            viewDetails.IsChecked = browser.Window.ViewMode == KnownView.Details;
            yield return viewDetails;

            var viewPreview = MenuItemFactory.Create("Preview", browser.Window.ChangeViewCommand, FlatIcon.Get("BrowserViewModePreview"),
                KnownView.Preview);
            viewPreview.IsChecked = browser.Window.ViewMode == KnownView.Preview;
            yield return viewPreview;
        }

        public static ICollectionView GetBrowserToolbarButtons(BrowserViewModel browser)
        {
            // Five fixed actions come first in this order, and the current folder's own buttons
            // are appended after them.
            var items = new List<MenuItem>()
            {
                MenuItemFactory.Create(LanguageManager.Instance.Cut, browser.FileCommands.CutCommand, FlatIcon.Get("ActionCut")),
                MenuItemFactory.Create(LanguageManager.Instance.Copy, browser.FileCommands.CopyCommand, FlatIcon.Get("ActionCopy")),
                MenuItemFactory.Create(LanguageManager.Instance.Paste, browser.FileCommands.PasteCommand, FlatIcon.Get("ActionPaste")),
                MenuItemFactory.Create(LanguageManager.Instance.Delete, browser.FileCommands.RemoveCommand, FlatIcon.Get("ActionDelete")),
                MenuItemFactory.Create("Share", browser.FileCommands.ShareCommand, FlatIcon.Get("ShareIcon"))
            };

            items.AddRange(browser.Content.CurrentFolder.GetBrowserToolbarButtons(browser));
            return CollectionViewSource.GetDefaultView(items);
        }

        public static ICollectionView GetMultipleFilesContextMenu(BrowserViewModel browser)
        {
            var items = new List<MenuItem>();

            // Every loaded extension may add items for a multi-file selection. They are placed
            // before the fixed Copy, Cut, Delete and Properties entries.
            foreach (var extension in ExtensionsManager.Extensions)
            {
                try
                {
                    items.AddRange(extension.GetMultipleFilesContextMenuItems(browser));
                }
                catch (Exception)
                {
                }
            }
            items.Add(MenuItemFactory.Create(LanguageManager.Instance.Copy, browser.FileCommands.CopyCommand, FlatIcon.Get("ActionCopy")));
            items.Add(MenuItemFactory.Create(LanguageManager.Instance.Cut, browser.FileCommands.CutCommand, FlatIcon.Get("ActionCut")));
            items.Add(MenuItemFactory.Create(LanguageManager.Instance.Delete, browser.FileCommands.RemoveCommand, FlatIcon.Get("ActionDelete")));
            // Unlike the other fixed entries, Properties is created without an icon.
            items.Add(MenuItemFactory.Create(LanguageManager.Instance.Properties, browser.ItemProperties.ShowPropertiesCommand));

            return CollectionViewSource.GetDefaultView(items);
        }
    }
}
