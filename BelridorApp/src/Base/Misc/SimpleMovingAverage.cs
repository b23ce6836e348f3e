using System.Collections.Generic;

namespace BelriDor.Base.Misc
{
    /// <summary>
    /// Average of the last samples, at most as many as the window; 0 before the first sample.
    /// </summary>
    public class SimpleMovingAverage
    {
        private readonly Queue<long> _samples = new Queue<long>();
        private readonly int _window;
        private long _sum;

        public SimpleMovingAverage(int window)
        {
            _window = window;
        }

        public double Average => _samples.Count == 0 ? 0 : (double)_sum / _samples.Count;

        public void AddSample(long sample)
        {
            _samples.Enqueue(sample);
            _sum += sample;
            if (_samples.Count > _window)
            {
                _sum -= _samples.Dequeue();
            }
        }
    }
}
