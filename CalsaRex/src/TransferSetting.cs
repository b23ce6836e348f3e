/*
 * Transfer options holding one ActionFilter, which the constructor creates empty.
 */
using System;

namespace CalsaRex
{
    [Serializable]
    public class TransferSetting
    {
        public ActionFilter Filter { get; set; }

        public TransferSetting()
        {
            Filter = new ActionFilter();
        }
    }
}
