/*
 * Lets assemblies add context-menu items to the browser: LoadAssembly instantiates an assembly's
 * public BrowserExtension type into the shared Extensions list, and each extension supplies menu
 * items for single- or multiple-file selections.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using BelriDor.ViewModels;

namespace BelriDor.Base.Browser
{
	public abstract class BrowserBaseExtension
	{
		protected BrowserBaseExtension()
		{
		}

		/// <summary>
		/// Defaults to an empty list, so an extension only contributes items for the selections it
		/// overrides.
		/// </summary>
		public virtual List<MenuItem> GetMultipleFilesContextMenuItems(BrowserViewModel browser)
		{
			return new List<MenuItem>();
		}

		public virtual List<MenuItem> GetSingleFileContextMenuItems(BrowserViewModel browser)
		{
			return new List<MenuItem>();
		}
	}

	public static class ExtensionsManager
	{
		public static List<BrowserBaseExtension> Extensions { get; }

		static ExtensionsManager()
		{
			Extensions = new List<BrowserBaseExtension>();
		}

		public static void LoadAssembly(Assembly assembly)
		{
			// SingleOrDefault throws if several exported types share this name, and the activation
			// and cast below need a public parameterless constructor and a BrowserBaseExtension
			// base. Loading the same assembly twice adds two instances.
			var type = assembly.GetExportedTypes().SingleOrDefault(c => c.Name == "BrowserExtension");
			if (type == null)
			{
				return;
			}

			var plugin = (BrowserBaseExtension)System.Activator.CreateInstance(type);
			Extensions.Add(plugin);
		}
	}
}
