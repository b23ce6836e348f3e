/*
 * Wraps a FileEntryBase model for the browser views. Name, type, dates, size and the directory
 * flag are forwarded to the model, and UI-only state (selected, cut, busy, expanded) is kept here
 * and raises change notifications. The Can* properties, all virtual, work out permissions from the
 * entry type, the name and the account. Thumbnails load lazily: reading Thumbnail for an image
 * entry asks ThumbnailsManager to load it, and SetThumbnail later stores the bitmap and re-raises
 * Thumbnail. Account, sub-folders, content and the toolbar and context-menu item lists return null
 * or empty here, while GetContextMenu delegates to BrowserItemMenu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BelriDor.Base;
using BelriDor.Base.Browser;
using BelriDor.Models;
using GalaSoft.MvvmLight;

namespace BelriDor.ViewModels
{
    public class BrowserItemViewModel : ViewModelBase
    {
        private BitmapSource _folderIcon;
        private bool _isBusy;
        private bool _isCut;
        private bool _isExpanded;
        private bool _isSelected;
        private FileEntryBase _model;
        private BitmapImage _thumbnail;

        /// <summary>
        /// Parameterless construction uses a DummyFileEntry so the forwarding properties have a
        /// model to read from.
        /// </summary>
        public BrowserItemViewModel()
        {
            _model = new DummyFileEntry();
        }

        public BrowserItemViewModel(FileEntryBase model)
        {
            _model = model;
        }

        /// <summary>
        /// The base item has no account, so the account-dependent checks below take their null
        /// branches: CanBeOpenned is true and CanUploadFolderInto is false.
        /// </summary>
        public virtual AccountBase Account
        {
            get
            {
                return null;
            }
        }

        public virtual bool CanBeOpenned
        {
            // With no account the null-conditional yields null, which is not equal to Social, so
            // the item counts as openable.
            get { return Account?.AccountType != ServiceAccountType.Social; }
        }

        public virtual bool CanCreateSubFolder
        {
            get { return Type != StorageEntryType.SpecialFolder; }
        }

        public virtual bool CanTransferInto
        {
            get { return IsDirectory && Type != StorageEntryType.SpecialFolder; }
        }

        public virtual bool CanBeDeleted
        {
            get
            {
                // Only plain folders and files qualify, so Root and SpecialFolder entries can't be
                // deleted, renamed, shared as a link or transferred.
                return Type == StorageEntryType.Folder || Type == StorageEntryType.File;
            }
        }

        public virtual bool CanBeRenamed
        {
            get
            {
                return Type == StorageEntryType.Folder || Type == StorageEntryType.File;
            }
        }

        public virtual bool CanBeSharedAsLink
        {
            get
            {
                return Type == StorageEntryType.Folder || Type == StorageEntryType.File;
            }
        }
        
        public virtual bool CanBeSharedToSocial
        {
            // The extension test lower-cases the name, so "Photo.JPG" qualifies. A null name gives
            // false instead of throwing.
            get { return Name != null && (Name.ToLower().EndsWith(".jpg") || Name.ToLower().EndsWith(".gif") || Name.ToLower().EndsWith(".png") || Name.ToLower().EndsWith(".bmp")); }
        }
        
        public virtual bool CanUploadFolderInto
        {
            // HasFlag treats AccountType as a flag set, so an account whose type combines Storage
            // with other flags still qualifies.
            get { return Account != null && Account.AccountType.HasFlag(ServiceAccountType.Storage); }
        }
        
        public virtual bool CanUploadFileInto
        {
            get { return IsDirectory; }
        }

        public ImageSource Thumbnail
        {
            get
            {
                // A stored bitmap is returned directly. Until SetThumbnail supplies one, each read
                // of an image entry requests a load again and returns null. The later notification
                // from SetThumbnail makes bindings read the cached bitmap.
                if (_thumbnail != null)
                {
                    return _thumbnail;
                }
                
                if (Model.MimeType.StartsWith("image"))
                {
                    ThumbnailsManager.Instance.LoadThumnail(this);
                }
                return null;
            }
        }

        public virtual bool CanBeTransferred
        {
            get
            {
                return Type == StorageEntryType.Folder || Type == StorageEntryType.File;
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public StorageEntryType Type
        {
            get { return Model.Type; }
            set { Model.Type = value; }
        }

        public virtual FileEntryBase Model
        {
            get { return _model; }
            set
            {
                _model = value;
                // Only Name is re-announced when the model is swapped. The other forwarded
                // properties raise no notification here.
                RaisePropertyChanged(() => Name);
            }
        }

        public string ID => Model?.ID;

        /// <summary>
        /// The icon is cached on first read. A null result is not cached, so GetFolderIcon runs
        /// again on the next read.
        /// </summary>
        public BitmapSource FolderIcon => _folderIcon ?? (_folderIcon = (BitmapSource)GetFolderIcon());

        public virtual bool HasSubFolders => false;

        public virtual string Name
        {
            get { return Model.Name; }
            set
            {
                Model.Name = value;
                RaisePropertyChanged(() => Name);
            }
        }


        /// <summary>
        /// Directories report -1 instead of the model size; files report Model.Size.
        /// </summary>
        public long Size => IsDirectory ? -1 : Model.Size;

        public bool IsCut
        {
            get { return _isCut; }
            set
            {
                _isCut = value;
                RaisePropertyChanged(() => IsCut);
            }
        }

        public DateTime? LastModification
        {
            get { return Model.LastModification; }
            set { Model.LastModification = value; }
        }

        public string FullName
        {
            get { return Model.FullName; }
            set { Model.FullName = value; }
        }  

        public bool IsDirectory
        {
            get { return Model.IsDirectory; }
            set { Model.IsDirectory = value; }
        }

        public DateTime? CreatedTime
        {
            get { return Model.CreatedTime; }
            // DateTime.MinValue is stored as null, so this setter never leaves MinValue in the
            // model.
            set { Model.CreatedTime = value == DateTime.MinValue ? null : value; }
        }

        public virtual bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public string FileExtension
        {
            get
            {
                if (IsDirectory) return null;

                var extension = CommonHelper.GetExtension(Name);

                if (!string.IsNullOrEmpty(extension))
                {
                    // Drops the first character and upper-cases the rest, so an extension of
                    // ".png" yields "PNG". A null or empty extension yields null, as do
                    // directories.
                    return extension.Substring(1).ToUpper();
                }

                return null;
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(() => IsExpanded);
                // SubFoldersView is re-announced only on expansion. When collapsed, its getter
                // returns null the next time it is read.
                if (value) RaisePropertyChanged("SubFoldersView");
            }
        }

        public IEnumerable<BrowserItemViewModel> SubFoldersView
        {
            get
            {
                if (!IsExpanded) return null;

                return GetSubFolders();
            }
        }

        public virtual IEnumerable<MenuItem> GetBrowserContextMenuItems(BrowserViewModel browser)
        {
            return Enumerable.Empty<MenuItem>();
        }

        public virtual IEnumerable<MenuItem> GetBrowserToolbarButtons(BrowserViewModel browser)
        {
            return Enumerable.Empty<MenuItem>();
        }
        
        public virtual Task<System.Collections.ObjectModel.Collection<BrowserItemViewModel>> GetContent(bool refresh = false)
        {
            return null;
        }

        public virtual IEnumerable<MenuItem> GetContextMenu(BrowserViewModel browser)
        {
            return BrowserItemMenu.GetContextMenu(browser, this);
        }

        public virtual object GetFolderIcon()
        {
            if (Type == StorageEntryType.Root)
            {
                // Only root entries get an icon, built from the account's small logo path. This
                // needs a non-null Account, which the base class does not provide.
                return new BitmapImage(new Uri(Account.SmallLogoResourcePath));
            }
            return null;
        }

        public virtual void StopLoading()
        {
        }

        public override string ToString()
        {
            return Model.ToString();
        }

        protected virtual IEnumerable<BrowserItemViewModel> GetSubFolders()
        {
            return null;
        }

        internal  void SetThumbnail(BitmapImage img)
        {
            _thumbnail = img;
            // The change notification is raised through CommonHelper.Invoke, so bindings re-read
            // Thumbnail and get the stored bitmap.
            CommonHelper.Invoke(()=> RaisePropertyChanged(()=> Thumbnail));
        }
    }
}
