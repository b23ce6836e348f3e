/*
 * Keeps a linear back/forward navigation history with a current index. Direct or NewFolder
 * navigation drops all forward entries and then appends the new one. Backward and Forward only
 * move the index, so callers read the target first through GetPreviousItem or GetNextItem. Only
 * Update and Reset take the lock.
 */
using System.Collections.Generic;

namespace BelriDor.Base.Browser
{
    public class NavigationHistoryCollection<T>
    {
        private readonly List<T> _navigationHistory;
        private readonly object _syncLock = new object();
        /// <summary>
        /// -1 means empty; the first Direct or NewFolder update makes it 0.
        /// </summary>
        private int _index = -1;

        public NavigationHistoryCollection()
        {
            _navigationHistory = new List<T>();
        }

        public IEnumerable<T> History
        {
            get { return _navigationHistory.AsReadOnly(); }
        }

        /// <summary>
        /// Returns default(T) at the end of the history, which is null for reference types.
        /// </summary>
        public T GetNextItem()
        {
            if (_index < _navigationHistory.Count - 1)
            {
                return _navigationHistory[_index + 1];
            }

            return default(T);
        }

        public T GetPreviousItem()
        {
            if (_index <= 0)
            {
                return default(T);
            }

            return _navigationHistory[_index - 1];
        }

        /// <summary>
        /// Keeps only the current entry, so back and forward have nothing left; with an empty
        /// history _index is -1 and the indexer throws.
        /// </summary>
        public void Reset()
        {
            lock (_syncLock)
            {
                var item = _navigationHistory[_index];
                _navigationHistory.Clear();
                _navigationHistory.Add(item);
                _index = 0;
            }
        }

        public void Update(T item, NavigationType navType)
        {
            lock (_syncLock)
            {
                if (navType == NavigationType.Direct || navType == NavigationType.NewFolder)
                {
                    var nextItem = GetNextItem();
                    if (nextItem != null)
                    {
                        // Removes every entry after the current one: for [A,B,C] at index 0, count
                        // = 3-0-1 = 2, so B and C go, D is appended and the index becomes 1.
                        var count = _navigationHistory.Count - _index - 1;
                        _navigationHistory.RemoveRange(_index + 1, count);
                    }

                    _navigationHistory.Add(item);
                    _index++;
                    return;
                }

                // Backward and Forward do not check bounds; the index can move past either end.
                if (navType == NavigationType.Backward)
                {
                    _index--;
                    return;
                }

                if (navType == NavigationType.Forward)
                {
                    _index++;
                }
            }
        }
    }
}
