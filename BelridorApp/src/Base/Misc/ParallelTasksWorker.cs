using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace BelriDor.Base.Misc
{
    /// <summary>
    /// Runs queued work items on at most maxParallel tasks at a time. Work items may queue further
    /// items; Wait returns only when the queue is empty and nothing runs.
    /// </summary>
    public class ParallelTasksWorker
    {
        #region Fields

        private readonly int _maxParallel;
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly List<Exception> _errors = new List<Exception>();
        private readonly object _syncLock = new object();
        private int _running;
        private bool _isCancelled;

        #endregion

        public ParallelTasksWorker(int maxParallel)
        {
            _maxParallel = maxParallel;
        }

        #region Public Methods

        /// <summary>
        /// Ignored after Cancel.
        /// </summary>
        public void AddNewWorkItem(Action action)
        {
            lock (_syncLock)
            {
                if (_isCancelled)
                {
                    return;
                }

                _queue.Enqueue(action);
                StartPendingItems();
            }
        }

        /// <summary>
        /// Blocks until all work, including work queued meanwhile, is done; then throws the
        /// failures of the work items, if any, as one AggregateException.
        /// </summary>
        public void Wait()
        {
            lock (_syncLock)
            {
                while (_running > 0 || _queue.Count > 0)
                {
                    Monitor.Wait(_syncLock);
                }

                if (_errors.Count > 0)
                {
                    var error = new AggregateException(_errors);
                    _errors.Clear();
                    throw error;
                }
            }
        }

        /// <summary>
        /// Drops the items not started yet; running items finish.
        /// </summary>
        public void Cancel()
        {
            lock (_syncLock)
            {
                _isCancelled = true;
                _queue.Clear();
                Monitor.PulseAll(_syncLock);
            }
        }

        #endregion

        #region Methods

        private void StartPendingItems()
        {
            while (_running < _maxParallel && _queue.Count > 0)
            {
                var action = _queue.Dequeue();
                _running++;
                Task.Factory.StartNew(() => Run(action));
            }
        }

        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                lock (_syncLock)
                {
                    _errors.Add(ex);
                }
            }
            finally
            {
                lock (_syncLock)
                {
                    _running--;
                    StartPendingItems();
                    Monitor.PulseAll(_syncLock);
                }
            }
        }

        #endregion
    }
}
