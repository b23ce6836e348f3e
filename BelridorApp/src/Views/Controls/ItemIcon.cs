/*
 * Shows an icon and a color for a file entry that is given either as a BrowserItemViewModel or as
 * a FileEntryBase model. Setting File rebuilds Content from a custom folder icon, a FlatIcon
 * chosen by the directory flag or by normalized extension, or a default file icon, and an
 * ImageSource result is wrapped in an Image. A default brush derived from the entry is stored and
 * applied unless Color is set, and later Color changes recolor only FlatIcon content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BelriDor.Base;
using BelriDor.ViewModels;
using BelriDor.Views.Misc;

namespace BelriDor.Views.Controls
{
	public class ItemIcon: ContentControl
	{
		#region Static members
		/// <summary>
		/// One shared converter, used to parse the directory color.
		/// </summary>
		private static readonly BrushConverter BrushConverter = new BrushConverter();

		public static readonly DependencyProperty ShowDefaultFileIconProperty = DependencyProperty.Register(
			"ShowDefaultFileIcon", typeof(bool), typeof(ItemIcon), new PropertyMetadata(false));
		/// <summary>
		/// Overrides the brush derived from the entry; setting it back to null restores that brush.
		/// </summary>
		public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
			"Color", typeof(Brush), typeof(ItemIcon), new PropertyMetadata(null));
		/// <summary>
		/// True by default, so a view model's own folder icon wins over the generic folder glyph.
		/// </summary>
		public static readonly DependencyProperty ShowCustomFolderIconIfAvailableProperty = DependencyProperty.Register(
			"ShowCustomFolderIconIfAvailable", typeof(bool), typeof(ItemIcon), new PropertyMetadata(true));
		public static readonly DependencyProperty FileProperty = DependencyProperty.Register(
			"File", typeof(object), typeof(ItemIcon), new PropertyMetadata(null));
		#endregion

		#region Dependency properties
		
		public bool ShowCustomFolderIconIfAvailable
		{
			get { return (bool)GetValue(ShowCustomFolderIconIfAvailableProperty); }
			set { SetValue(ShowCustomFolderIconIfAvailableProperty, value); }
		}

		public bool ShowDefaultFileIcon
		{
			get { return (bool)GetValue(ShowDefaultFileIconProperty); }
			set { SetValue(ShowDefaultFileIconProperty, value); }
		}

		public object File
		{
			get { return GetValue(FileProperty); }
			set { SetValue(FileProperty, value); }
		}

		public Brush Color
		{
			get { return (Brush)GetValue(ColorProperty); }
			set { SetValue(ColorProperty, value); }
		}

		#endregion

		/// <summary>
		/// Brush derived from the last non-null File, kept so that clearing Color can fall back to
		/// it.
		/// </summary>
		private Brush _defaultColor;

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			if (e.Property == ColorProperty) {
				ChangeColor(Color ?? _defaultColor);
			}

			// Only a non-null File rebuilds Content, and ShowDefaultFileIcon is read at this
			// moment, so changing it later has no effect until File changes.
			if (e.Property == FileProperty && File != null) {
				Content = GetIcon() switch
				{
					ImageSource iconImg => new Image { Source = iconImg },
					var other => other
				};
				if (Content == null && ShowDefaultFileIcon) {
					Content = FlatIcon.Get("FileIcon");
				}
				_defaultColor = GetColor();
				ChangeColor(Color ?? _defaultColor);
			}

			base.OnPropertyChanged(e);
		}

		private object GetIcon()
		{
			var vm = File as BrowserItemViewModel;
			// The custom folder icon is returned as is; if it is an ImageSource, the caller wraps
			// it in an Image.
			if (vm != null && vm.IsDirectory && ShowCustomFolderIconIfAvailable && vm.FolderIcon != null) {
				return vm.FolderIcon;
			}
			// Accepts either the view model's Model or a bare FileEntryBase; anything else gives
			// null.
			var file = vm?.Model ?? File as Models.FileEntryBase;
			if (file == null) {
				return null;
			}

			if (file.IsDirectory) {
				return FlatIcon.Get("IconFolder");
			}

			var extension = file.Name.GetExtension();
			if (string.IsNullOrEmpty(extension)) {
				return null;
			}
			// E.g. ".pdf" becomes "PDF", an alias may remap it, and the lookup key is then
			// "IconPDF".
			extension = extension.TrimStart('.').ToUpper();
			if (IconAliases.Aliases.ContainsKey(extension)) {
				extension = IconAliases.Aliases[extension];
			}
			var result = FlatIcon.Get("Icon" + extension);
			// A key with no glyph gives null, so the caller can fall back to the default file
			// icon.
			if (result.Visual == null) {
				return null;
			}
			return result;
		}
		
		private Brush GetColor()
		{
			var file = (File as BrowserItemViewModel)?.Model ?? File as Models.FileEntryBase;
			if (file == null) {
				return null;
			}
			if (file.IsDirectory) {
				// Directories get a fixed brush parsed from a hex color string.
				return (Brush)BrushConverter.ConvertFromString("#EFCE4A");
			}
			// Uses the model's Extension, normalized the same way as the icon key, and passes null
			// when there is none.
			return IconColors.GetColor(file.Extension?.TrimStart('.').ToUpper());
		}

		private void ChangeColor(Brush color)
		{
			// Image content and view-model folder icons keep their own colors.
			if (Content is FlatIcon icon) {
				icon.Color = color;
			}
		}
	}
}
