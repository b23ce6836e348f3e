using System;
using GalaSoft.MvvmLight.CommandWpf;

namespace BelriDor.Base.Misc
{
    /// <summary>
    /// A command that can always execute; MVVM Light's RelayCommand does the work.
    /// </summary>
    public class DelegateCommand : RelayCommand
    {
        public DelegateCommand(Action execute)
            : base(execute)
        {
        }
    }

    public class DelegateCommand<T> : RelayCommand<T>
    {
        public DelegateCommand(Action<T> execute)
            : base(execute)
        {
        }
    }
}
