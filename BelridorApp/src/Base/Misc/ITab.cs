using System;
using System.ComponentModel;

namespace BelriDor.Base.Misc
{
    /// <summary>
    /// Content of a main-window tab: TabsControlManager creates UserControlType with the tab as
    /// argument and asks OnClosing before it closes the tab.
    /// </summary>
    public interface ITab
    {
        object Icon { get; }

        string Title { get; }

        Type UserControlType { get; }

        void OnClosing(ClosingEventArgs args);
    }

    /// <summary>
    /// Setting Cancel keeps the tab open.
    /// </summary>
    public class ClosingEventArgs : CancelEventArgs
    {
    }
}
