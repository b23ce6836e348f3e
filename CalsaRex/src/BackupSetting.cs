/*
 * Backup options holding one ActionFilter, created empty so Filter starts non-null.
 */
using System;

namespace CalsaRex
{
    [Serializable]
    public class BackupSetting
    {
        public ActionFilter Filter { get; set; }

        public BackupSetting()
        {
            Filter = new ActionFilter();
        }
    }
}
