using System.Collections.Generic;
using System.Linq;
using BelriDor.ViewModels;

namespace BelriDor.Base
{
    /// <summary>
    /// The browser's clipboard: the items copied or cut last, shared by all browser tabs.
    /// </summary>
    public sealed class CopyPasteManager
    {
        private List<BrowserItemViewModel> _objects = new List<BrowserItemViewModel>();

        private CopyPasteManager()
        {
        }

        public static CopyPasteManager Instance { get; } = new CopyPasteManager();

        /// <summary>
        /// True when the items were cut: pasting moves them.
        /// </summary>
        public bool IsCutSelected { get; set; }

        public bool CanPaste => _objects.Any();

        /// <summary>
        /// Replaces the items held.
        /// </summary>
        public void AddObjects(List<BrowserItemViewModel> items)
        {
            _objects = items.ToList();
        }

        public List<BrowserItemViewModel> GetObjects()
        {
            return _objects.ToList();
        }

        /// <summary>
        /// Empties the clipboard, the cut mark included.
        /// </summary>
        public void Clear()
        {
            _objects = new List<BrowserItemViewModel>();
            IsCutSelected = false;
        }
    }
}
