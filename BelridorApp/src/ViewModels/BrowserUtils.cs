/*
 * Wraps an already-built collection of browser items in a completed task, so synchronous results
 * can be returned from members that must return a task.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace BelriDor.ViewModels
{
    internal static class BrowserUtils
    {
        public static Task<Collection<BrowserItemViewModel>> FromResult(this Collection<BrowserItemViewModel> result)
        {
            var completionSource = new TaskCompletionSource<Collection<BrowserItemViewModel>>();
            completionSource.SetResult(result);
            return completionSource.Task;
        }
    }
}
