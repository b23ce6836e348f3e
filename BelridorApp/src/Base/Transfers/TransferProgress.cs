/*
 * Computes live progress for a transfer: bytes done, percent of TotalSize, a smoothed speed and
 * the remaining time. Item state events move finished bytes into a running total and keep a list
 * of active files. Each active file adds its partial bytes to the total. When the transfer enters
 * Active, a timer calls Update every 100 ms. Any other state stops the timer. _syncLock guards the
 * active list and the finished-byte total, which both the event handlers and the timer thread use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BelriDor.Base.Misc;
using BelriDor.Models;

namespace BelriDor.Base.Transfers
{
    public class TransferProgress
    {
        private readonly Transfer _transfer;

        /// <summary>
        /// Null until the first sample window closes, which only records a baseline and gives no
        /// speed yet.
        /// </summary>
        private long? _previousTransferredBytes;

        private Timer _progressUpdateTimer;

        private SimpleMovingAverage _speedSamples;

        private Stopwatch _stopWatch;

        private long _totalTransferredBytes;

        private readonly List<FileEntryBase> _activeFiles;

        private readonly object _syncLock = new object();

        public TransferProgress(Transfer transfer)
        {
            _transfer = transfer;
            _transfer.ItemStateChanged += TransferOnItemStateChanged;
            _transfer.StateChanged += TransferOnStateChanged;

            _activeFiles = new List<FileEntryBase>();
        }

        public long TransferredBytes { get; private set; }

        public float Current { get; private set; }

        public long Speed { get; private set; }

        public TimeSpan? RemainingTime { get; private set; }

        public int UploadedFilesCount { get; set; }

        public int FailedFilesCount { get; set; }

        public List<FileEntryBase> ActiveFiles => _activeFiles;

        private void StartTimer()
        {
            // A due time of 0 makes the first Update run at once; later ones run every 100 ms on
            // thread-pool threads.
            _progressUpdateTimer = new Timer(state => { Update(); }, null, 0, 100);
        }

        private void StopTimer()
        {
            _progressUpdateTimer?.Dispose();
        }

        public event EventHandler<TransferProgressUpdatedEventArgs> Updated;

        public void Update()
        {
            lock (_syncLock)
            {
                // Finished files count by full Size and active files by their partial bytes; a
                // file leaves the active list when it completes, so it is not counted twice.
                TransferredBytes = _totalTransferredBytes + _activeFiles.Sum(c => c.TransferProperties.TransferredBytes);
            }
            // With a TotalSize of 0 the float division yields NaN or infinity; both are clamped to
            // 100 by the next check.
            Current = (TransferredBytes/(float) _transfer.TotalSize)*100;
            if (Current > 100 || float.IsNaN(Current))
            {
                Current = 100;
            }
            if (Speed != 0 && _transfer.TotalSize != 0)
            {
                // The speed used here comes from the previous MeasureSpeed run, and integer
                // division truncates: (1000 - 400) / 250 gives 2 seconds. With Speed at 0, the
                // last value stays.
                RemainingTime = TimeSpan.FromSeconds((_transfer.TotalSize - TransferredBytes)/Speed);
            }
            MeasureSpeed();
            Updated?.Invoke(this, new TransferProgressUpdatedEventArgs(_transfer));
        }

        private void MeasureSpeed()
        {
            // The first call only starts the clock; samples come from later calls.
            if (_stopWatch == null)
            {
                _stopWatch = new Stopwatch();
                _speedSamples = new SimpleMovingAverage(20);
                _stopWatch.Start();
            }
            else
            {
                var elapsedSeconds = _stopWatch.Elapsed.TotalSeconds;
                // A sample is taken only after more than 2 seconds have passed since the last
                // restart.
                if (elapsedSeconds > 2)
                {
                    if (!_previousTransferredBytes.HasValue)
                    {
                        _previousTransferredBytes = TransferredBytes;
                        _stopWatch.Restart();
                    }
                    else
                    {
                        var speedBytes = (long) ((TransferredBytes - _previousTransferredBytes)/elapsedSeconds).Value;
                        _previousTransferredBytes = TransferredBytes;
                        _speedSamples.AddSample(speedBytes);
                        // Mostly the moving average, with the newest sample weighted 0.005; a
                        // sample of 1000 against an average of 800 gives 5 + 796 = 801.
                        Speed = (long) (0.005*speedBytes + (1 - 0.005)*_speedSamples.Average);
                        _stopWatch.Restart();
                    }
                }
            }
        }

        private void TransferOnItemStateChanged(object sender, TransferItemStateChangedEventArgs args)
        {
            // Directories carry no bytes of their own and are left out of all counts.
            if (args.Item.IsDirectory)
            {
                return;
            }
            if (args.NewState == ItemTransferState.Completed)
            {
                lock (_syncLock)
                {
                    _totalTransferredBytes += args.Item.Size;
                }
            }
            if (args.NewState == ItemTransferState.Completed)
            {
                UploadedFilesCount++;
            }
            if (args.NewState == ItemTransferState.Failed)
            {
                FailedFilesCount++;
            }
            else if (args.OldState == ItemTransferState.Failed)
            {
                // Leaving Failed for any other state undoes the earlier increment, so the count
                // tracks files currently failed.
                FailedFilesCount--;
            }
            if (args.NewState == ItemTransferState.Active)
            {
                lock (_syncLock)
                {
                    _activeFiles.Add(args.Item);
                }
            }
            else
            {
                // Every non-Active state removes the item; Remove does nothing when the item is
                // not in the list.
                lock (_syncLock)
                {
                    _activeFiles.Remove(args.Item);
                }
            }
        }

        private void TransferOnStateChanged(object sender, TransferStateChangedEventArgs args)
        {
            if (args.NewState == TransferState.Active)
            {
                StartTimer();
            }
            else
            {
                // Every state other than Active, including paused or finished ones, stops the
                // timer.
                StopTimer();
            }
        }
    }
}
