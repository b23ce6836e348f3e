/*
 * Settings view models that wrap settings model objects, exposing their values as bindable
 * properties that write straight through to the model and raise change notifications.
 */
using System;
using System.Linq.Expressions;
using BelriDor.Models.Settings;
using GalaSoft.MvvmLight;

namespace BelriDor.ViewModels.Settings
{
    public class RatingSettingsViewModel : SettingsBaseViewModel
    {
        private readonly SettingsRating _model;

        public RatingSettingsViewModel(SettingsRating model) : base(model)
        {
            _model = model;
        }

        #region Options

        /// <summary>
        /// Each rating setter writes the model first and then notifies; no range is enforced here.
        /// </summary>
        public int Design
        {
            get { return _model.Design; }
            set
            {
                _model.Design = value;
                RaisePropertyChanged(() => Design);
            }
        }

        public int Features
        {
            get { return _model.Features; }
            set
            {
                _model.Features = value;
                RaisePropertyChanged(() => Features);
            }
        }

        public int Stability
        {
            get { return _model.Stability; }
            set
            {
                _model.Stability = value;
                RaisePropertyChanged(() => Stability);
            }
        }

        #endregion Options
    }

    public abstract class SettingsBaseViewModel : ViewModelBase
    {
        /// <summary>
        /// Kept as the base type; each derived class also stores a typed reference to the same
        /// instance, which is why Model can be cast back, as the feedback dialog does.
        /// </summary>
        public SettingsBase Model { get; }

        protected SettingsBaseViewModel(SettingsBase model)
        {
            Model = model;
        }
    }

    public class TransferSettingsViewModel : SettingsBaseViewModel
    {
        private readonly SettingsTransfers _model;

        public TransferSettingsViewModel(SettingsTransfers settings) : base(settings)
        {
            _model = settings;
        }

        public string DownloadLocation
        {
            get
            {
                // Only an exactly empty location is replaced, and a null one is not; the TEMP
                // value is written into the model on read without a change notification.
                if (_model.DownloadLocation == "")
                    _model.DownloadLocation = Environment.GetEnvironmentVariable("TEMP");
                return _model.DownloadLocation;
            }
            set
            {
                _model.DownloadLocation = value;
                RaisePropertyChanged(() => DownloadLocation);
            }
        }
    }
}
