/*
 * View models for the application's modal dialogs, each deriving from DialogViewModel and naming
 * its view through UserControlType. The prompt dialogs bind a text box to Text and refuse a fixed
 * set of symbols, whether typed or pasted. They revalidate on every change and run their action on
 * a worker task when OK or Enter is used, closing on success and showing a message sub-dialog on
 * failure. UniqueItemNamePromptDialogViewModel adds duplicate-name checks and numbered default
 * names, which CreateDirectoryViewModel uses to create a folder. The other classes send feedback
 * and error reports, pick a browser item, probe a URL for a file name and size, show message
 * boxes, and show version and license details.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using BelriDor.Base;
using BelriDor.Base.Apps;
using BelriDor.Base.Browser;
using BelriDor.Base.Misc;
using BelriDor.Models;
using BelriDor.Models.Settings;
using BelriDor.ViewModels.Misc;
using BelriDor.ViewModels.Settings;
using BelriDor.Views.Controls;
using BelriDor.Views.Dialogs;
using GalaSoft.MvvmLight.CommandWpf;
using NLog;
using NLog.Targets;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using TextBox = System.Windows.Controls.TextBox;
using VerticalAlignment = System.Windows.VerticalAlignment;
using Path = System.IO.Path;
using Convert = System.Convert;

namespace BelriDor.ViewModels.Misc
{
    #region PromptDialogViewModel

    /// <summary>
    /// Base for single-line text prompts; derived classes supply OnAction and may tighten
    /// GetErrorDescription, while this class handles input filtering, validation, key handling and
    /// the busy state around the action.
    /// </summary>
    public abstract class PromptDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// Characters refused both when typed and when pasted; any input containing one of them is
        /// rejected as a whole rather than stripped.
        /// </summary>
        private readonly char[] _restrictedSymbols = { '[', ']', '/', '\\', '&', '~', '?', '*', '|', '<', '>', '"', ';', ':', ',', '+' };
        /// <summary>
        /// Raised by OnPaste when the clipboard text holds a restricted symbol; the next
        /// TextChanged consumes it and puts the text back.
        /// </summary>
        private bool _restrictedCharsPasted;
        /// <summary>
        /// Text as it stood just before a rejected paste, restored by NameTextBoxOnTextChanged.
        /// </summary>
        private string _previousText = "";
        private string _statusMessage;
        private string _text;
        private string _validationErrorMessage;

        protected PromptDialogViewModel()
        {
        }

        public string ValidationErrorMessage
        {
            get { return _validationErrorMessage; }
            set
            {
                _validationErrorMessage = value;
                RaisePropertyChanged(() => ValidationErrorMessage);
            }
        }

        public string StatusMessage
        {
            get { return _statusMessage; }
            set
            {
                _statusMessage = value;
                RaisePropertyChanged(() => StatusMessage);
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        public override Type UserControlType => typeof(PromptDialog);

        public virtual string Header => "Please enter a value";

        /// <summary>
        /// Assigned in OnSetUserControl, so focus and selection code here and in derived classes
        /// depend on that call having run first.
        /// </summary>
        protected TextBox TextBox;

        protected abstract void OnAction();

        /// <summary>
        /// True while OnAction runs; together with IsError it disables OkCommand, so a second OK
        /// cannot start another action.
        /// </summary>
        private bool IsBusy { get; set; }

        private bool IsError => !string.IsNullOrEmpty(ValidationErrorMessage);

        public ICommand CancelCommand => new RelayCommand(OnCancelCommand);

        /// <summary>
        /// A new RelayCommand is built on every read; the Enter handler asks CanExecute on its own
        /// instance, so Enter obeys the same error and busy checks as the button.
        /// </summary>
        public ICommand OkCommand => new RelayCommand(OnOkCommand,() => !IsError && !IsBusy);

        /// <summary>
        /// Null means valid; null, empty or whitespace-only text such as "   " yields the message.
        /// Overrides add their own rules and fall back to this one.
        /// </summary>
        protected virtual string GetErrorDescription()
        {
            return string.IsNullOrEmpty(Text?.Trim()) ? "Please enter a value" : null;
        }

        protected override void OnDialogWindowLoaded()
        {
            TextBox.Focus();
        }

        /// <summary>
        /// Wires the PromptDialog text box: two-way binding, the typing filter, Enter/Escape keys,
        /// per-change validation and the paste check.
        /// </summary>
        protected override void OnSetUserControl()
        {
            var dialog = (PromptDialog)UserControl;
            TextBox = dialog.NameTextBox;
            // PropertyChanged trigger pushes each keystroke into Text at once, so validation and
            // OkCommand follow the box without waiting for focus loss.
            TextBox.SetBinding(TextBox.TextProperty, new Binding("Text") {Source = this,UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});            
            TextBox.PreviewTextInput += NameTextBoxOnPreviewTextInput;
            TextBox.PreviewKeyDown += NameTextBoxOnPreviewKeyDown;
            TextBox.TextChanged += NameTextBoxOnTextChanged;
            // Pasted text does not pass through PreviewTextInput, so a separate pasting handler is
            // needed to catch restricted symbols.
            DataObject.AddPastingHandler(TextBox,OnPaste);
            TextBox.Focus();
        }

        protected override void OnWindowClosing(CancelEventArgs args)
        {
        }

        /// <summary>
        /// Enter runs OK only when CanExecute allows it; Escape closes the dialog through the same
        /// Close(true) call as Cancel.
        /// </summary>
        private void NameTextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (OkCommand.CanExecute(null))
                    OkCommand.Execute(null);
            }
            else if (e.Key == Key.Escape)
            {
                Close(true);
            }
        }
        /// <summary>
        /// Marking the event handled stops the input from reaching the box; typing '?' into
        /// "report" leaves "report".
        /// </summary>
        private void NameTextBoxOnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text.Any(c => _restrictedSymbols.Contains(c)))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// After a rejected paste the pasted text is already in the box, so the earlier text is
        /// written back through Text and the binding before the flag is cleared.
        /// </summary>
        private void NameTextBoxOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (_restrictedCharsPasted)
            {
                Text = _previousText;
                _restrictedCharsPasted = false;
            }
            // Validation is recomputed on every change, so IsError and OkCommand always reflect
            // the current text.
            ValidationErrorMessage = GetErrorDescription();
        }

        private void OnCancelCommand() => Close(true);

        /// <summary>
        /// OnAction runs on a task; the continuation clears StatusMessage and IsBusy whatever the
        /// outcome. A faulted action leaves the dialog open and, if it is still open, shows an
        /// error box; a successful one closes the dialog. The exception is only inspected through
        /// IsFaulted and is not rethrown.
        /// </summary>
        private void OnOkCommand()
        {
            IsBusy = true;
            Task.Factory.StartNew(OnAction)
                .ContinueWith(task =>
                {
                    StatusMessage = null;
                    IsBusy = false;
                    if (task.IsFaulted)
                    {
                        if (IsDialogOpen)
                        {
                            var msgDialog = new MessageBoxDialogViewModel("Something went wrong! Please try again",MessageBoxButton.OK,MessageBoxImage.Error);
                            // StartNew launches the sub-dialog on its own task, so this
                            // continuation returns without waiting for it.
                            Task.Factory.StartNew(() => ShowSubDialog(msgDialog));
                        }
                        return;
                    }
                    Close(true);
                });
        }

        /// <summary>
        /// The paste itself is not cancelled: the current Text and a flag are recorded so
        /// TextChanged reverts it. Pasting "a:b" into "doc" leaves "doc". Data without a text
        /// format is ignored.
        /// </summary>
        private void OnPaste(object sender,DataObjectPastingEventArgs e)
        {
            if (!e.SourceDataObject.GetDataPresent(DataFormats.Text, true))
                return;
            var text = e.SourceDataObject.GetData(DataFormats.Text) as string;
            if (text != null && text.Any(c => _restrictedSymbols.Contains(c)))
            {
                _previousText = Text;
                _restrictedCharsPasted = true;
                return;
            }
        }
    }

    #endregion PromptDialogViewModel

    #region RatingDialogViewModel

    /// <summary>
    /// Collects free-text feedback and sends it together with the current rating settings.
    /// </summary>
    public class RatingDialogViewModel : DialogViewModel
    {
        public override string DialogTitle => "Feedback";

        public string Feedback { get; set; }

        public override object Icon => FlatIcon.Get("SmileIcon");

        public ICommand SendCommand => new RelayCommand(PostToServerAndClose);

        public override Type UserControlType => typeof(RatingDialog);

        /// <summary>
        /// SendFeedback runs synchronously on the calling thread; if it throws, an error box is
        /// shown and the dialog stays open. On success the thanks box is shown on a task, and Close
        /// runs on that task after ShowSubDialog returns.
        /// </summary>
        private void PostToServerAndClose ()
        {
            try
            {
                // The cast throws, and lands in the catch below, unless the Ratings model is a
                // SettingsRating.
                BelriDorServiceClient.SendFeedback((SettingsRating)SettingsViewModel.Instance.Ratings.Model, Feedback);
                Task.Factory.StartNew(() =>
                {
                    ShowSubDialog(new MessageBoxDialogViewModel("Thanks for giving your feedback! We appreciate that.",
                            MessageBoxButton.OK, MessageBoxImage.Asterisk));
                    Close(true);
                });
            }
            catch (Exception)
            {
                Task.Factory.StartNew(() =>
                {
                    ShowSubDialog(new MessageBoxDialogViewModel("Oops, something went wrong. Please try again!",MessageBoxButton.OK, MessageBoxImage.Error));
                });
            }
        }


    }

    #endregion RatingDialogViewModel

    #region UniqueItemNamePromptDialogViewModel

    /// <summary>
    /// Name prompt for an item inside a browser folder: rejects names already shown in the browser
    /// regardless of case and offers numbered default names.
    /// </summary>
    public abstract class UniqueItemNamePromptDialogViewModel : PromptDialogViewModel
    {
        protected UniqueItemNamePromptDialogViewModel(BrowserItemViewModel parent ,BrowserViewModel browser)
        {
            Parent = parent;
            Browser = browser;
        }

        protected BrowserItemViewModel Parent { get; }

        private BrowserViewModel Browser { get; }

        protected override void OnDialogWindowLoaded()
        {
            FocusTextBox();
        }

        protected override void OnSetUserControl()
        {
            base.OnSetUserControl();
            FocusTextBox();
        }

        /// <summary>
        /// Selects the part before the last dot so typing replaces the name but keeps the
        /// extension: "report.txt" selects "report", "New folder" selects all of it. Text must
        /// already be set, as derived constructors do.
        /// </summary>
        private void FocusTextBox()
        {
            var caretIndex = Text.Length;
            if (Text.Contains('.'))
            {
                // LastIndexOf keeps only the final extension unselected: "a.b.c" selects "a.b".
                caretIndex = Text.LastIndexOf('.');
            }
            TextBox.Focus();
            TextBox.Select(0, caretIndex);
        }

        /// <summary>
        /// Comparison lowercases both sides, so "Docs" clashes with "docs"; the duplicate message
        /// takes precedence over the empty-text one. It checks the browser's current content, while
        /// GetValidNameForNewItem checks the parent's cached entries.
        /// </summary>
        protected override string GetErrorDescription()
        {
            return Browser.Content.Items
                .Any(c => c.Name.ToLower() == Text.ToLower()) 
                ? "Item with such name is already exists" 
                : base.GetErrorDescription();
        }

        /// <summary>
        /// Counts up from zero until no cached entry of the same kind has the candidate name; this
        /// comparison is case-sensitive and files do not block directory names. With "New folder"
        /// and "New folder (1)" present the result is "New folder (2)".
        /// </summary>
        protected string GetValidNameForNewItem (string name , bool isDirectory)
        {
            var entries = Parent.Account.Cache.GetContent(Parent.Model);
            var i = 0;
            while (entries.Any(c => c.IsDirectory == isDirectory && c.Name == GetNormalizedName(name, i, isDirectory)))
            {
                i++;
            }
            return GetNormalizedName(name, i, isDirectory);
        }

        /// <summary>
        /// Count zero keeps the name unchanged. Directories get the suffix at the end, and files
        /// get it before the extension: ("a.txt", 1) gives "a (1).txt", and ("x.tar.gz", 2) gives
        /// "x.tar (2).gz".
        /// </summary>
        private string GetNormalizedName (string name, int count, bool isDirectory)
        {
            if (count == 0)
                return name;

            return isDirectory
                ? $"{name} ({count})"
                : $"{Path.GetFileNameWithoutExtension(name)} ({count}){Path.GetExtension(name)}";
        }
    }

    #endregion UniqueItemNamePromptDialogViewModel

    #region OnCreateDirectoryViewModel

    /// <summary>
    /// Prefills the prompt with the localized new-folder name, numbered so it does not repeat a
    /// directory already in the parent.
    /// </summary>
    class CreateDirectoryViewModel : UniqueItemNamePromptDialogViewModel
    {
        public CreateDirectoryViewModel(BrowserItemViewModel parent, BrowserViewModel browser)
            : base(parent, browser)
        {
            Text = GetValidNameForNewItem(LanguageManager.Instance.New_Folder, true);
        }

        public override string Header => "Please enter a name for a new directory";

        /// <summary>
        /// Runs on the base class's worker task; the status text is cleared by the base
        /// continuation, and an exception from CreateDirectory reaches its faulted branch.
        /// </summary>
        protected override void OnAction()
        {
            StatusMessage = "Creating...";
            Parent.Account.ConnectionManager.CreateDirectory(Text, Parent.Model);
        }

        public override string DialogTitle => "New directory";
        public override object Icon => FlatIcon.Get("ActionNewFolder");
    }

    #endregion OnCreateDirectoryViewModel

    #region OpenWithDialogViewModel

    /// <summary>
    /// Open With dialog's view model
    /// </summary>
    public class OpenWithDialogViewModel : DialogViewModel
    {
        private readonly FileEntryBase _file;
        private bool _alwaysUseThisApp;
        private OpenWithAppEntryViewModel _selectedApp;

        /// <summary>
        /// Initialize new instance of the Open With dialog view model
        /// </summary>
        /// <param name="file">file</param>
        /// <param name="openType">open type</param>
        public OpenWithDialogViewModel(FileEntryBase file,OpenType openType)
        {
            _file = file;
            Extension = file.Extension;
            var apps = AppsManager.Instance.GetAppsToOpenFile(file, openType);
            // Each app from AppsManager is wrapped in its own entry view model, and the view is
            // built over a new list.
            Apps = CollectionViewSource.GetDefaultView(new List<OpenWithAppEntryViewModel>(apps.Select(c => new OpenWithAppEntryViewModel(c))));
            if (Apps.GroupDescriptions.Count == 0)
                Apps.GroupDescriptions.Add(new PropertyGroupDescription("AppType"));
            // Sorting by AppType matches the grouping; within each group, entries whose HasImage
            // is true sort first.
            Apps.SortDescriptions.Add(new SortDescription("AppType", ListSortDirection.Ascending));
            Apps.SortDescriptions.Add(new SortDescription("HasImage", ListSortDirection.Descending));
        }

        /// <summary>
        /// Apps list
        /// </summary>
        public ICollectionView Apps { get; private set; }

        /// <summary>
        /// Selected app
        /// </summary>
        public OpenWithAppEntryViewModel SelectedApp
        {
            get { return _selectedApp; }
            set
            {
                _selectedApp = value;
                // if default windows app selected, reset AlwaysUseThisApp
                if (value == null || value.App?.GetName() == null)
                {
                    _alwaysUseThisApp = false;
                    RaisePropertyChanged(() => AlwaysUseThisApp);
                }
            }
        }

        /// <summary>
        /// Always use selected app to open file checker
        /// </summary>
        public bool AlwaysUseThisApp
        {
            get { return _alwaysUseThisApp; }
            set
            {
                // Only named apps can be remembered, because OnOpen stores the association by
                // name; for the unnamed entry, writes are ignored and the value stays false.
                if (SelectedApp?.App?.GetName() == null)
                    return;
                _alwaysUseThisApp = value;
            }
        }

        /// <summary>
        /// File extension
        /// </summary>
        public string Extension { get; }

        /// <summary>
        /// Open file command
        /// </summary>
        public ICommand OpenCommand => new RelayCommand(OnOpen, () => SelectedApp != null);

        /// <summary>
        /// Mouse double click command
        /// </summary>
        public ICommand MouseDoubleClickCommand => new RelayCommand<MouseButtonEventArgs>(OnMouseDoubleClick);

        /// <summary>
        /// Opens only when the clicked element has a ListViewItem ancestor found by FindParent, so
        /// double-clicking empty space or a group header does nothing.
        /// </summary>
        private void OnMouseDoubleClick(MouseButtonEventArgs args)
        {
            if (((DependencyObject)args.OriginalSource).FindParent<ListViewItem>() != null)
                OnOpen();
        }

        /// <summary>
        /// When remembering is on, the extension is mapped to the selected app's name in the app
        /// settings before closing; the dialog itself launches nothing.
        /// </summary>
        private void OnOpen()
        {
            if (AlwaysUseThisApp)
                SettingsViewModel.Instance.Apps.SetAssociatedApp(_file.Extension, SelectedApp.App.GetName());
            Close(true);
        }

        /// <summary>
        /// User control of OpenWith dialog
        /// </summary>
        public override Type UserControlType => typeof(OpenWithDialog);
    }

    #endregion OpenWithDialogViewModel

    /// <summary>
    /// Sends the user's error description by mail, optionally attaching the current log file.
    /// </summary>
    public class ReportAnErrorViewModel : DialogViewModel
    {
        public string ErrorDescription { get; set; }

        public bool IsAttachErrorLogAllowed { get; set; } = true;

        public ICommand SendErrorReportCommand => new RelayCommand(OnSendErrorReport,() => !string.IsNullOrEmpty(ErrorDescription));

        public override Type UserControlType => typeof(ReportAnErrorDialog);

        public override string DialogTitle => "Report an error";

        public override object Icon => FlatIcon.Get("BugIcon");

        private void OnSendErrorReport()
        {
            var subject = "Bug report";
            // The path comes from rendering the NLog file target named "main" at the current time,
            // so date-based file name layouts resolve to the current log file.
            var filePath = IsAttachErrorLogAllowed
                ? ((FileTarget)LogManager.Configuration.FindTargetByName("main")).FileName.Render(new LogEventInfo {TimeStamp = DateTime.Now})
                : null;
            // SendMailFeedBack reports success as a bool: on true the dialog closes and then the
            // thanks message is shown, and on false it stays open so the user can retry.
            if (EmailHelper.SendMailFeedBack("feedback@support.example", subject, ErrorDescription, filePath))
            {
                Close(true);
                CommonHelper.ShowInfoMessage("Thanks a lot! Error log was successfully sent!");
            }
            else
            {
                CommonHelper.ShowErrorMessage("Some error occured :( \nPlease try again");
            }
        }
    }

    /// <summary>
    /// Lets the user pick items from a browser over their accounts, shown without its tree view;
    /// SelectedItems stays null unless Select is used.
    /// </summary>
    public class SelectItemDialogViewModel : DialogViewModel
    {
        public SelectItemDialogViewModel()
        {
            var treeRoot = new MyAccountsViewModel();
            _mainBrowser = new BrowserViewModel(treeRoot);
            _mainBrowser.Window.HideTreeView();
        }

        public override string DialogTitle => "Please select file or folder";

        public ICommand SelectCommand => new RelayCommand(OnSelect, OnCanSelect);

        public ICommand CancelCommand => new RelayCommand(() => Close(false));

        public List<BrowserItemViewModel> SelectedItems;

        public override Type UserControlType => typeof(SelectItemDialog);

        /// <summary>
        /// The browser control is added when the window loads, one control per load event.
        /// </summary>
        protected override void OnDialogWindowLoaded()
        {
            var dialog = (SelectItemDialog)UserControl;
            dialog.Controls.Children.Add(new Views.Controls.Browser(_mainBrowser));
        }

        private bool OnCanSelect()
        {
            // Enabled as soon as at least one selected item is a file or a folder.
            return _mainBrowser.Selection.Items.Any(c => c.Type == StorageEntryType.File || c.Type == StorageEntryType.Folder);
        }

        private void OnSelect()
        {
            // Takes every selected item, not only the files and folders that enabled the command.
            SelectedItems = _mainBrowser.Selection.Items.ToList();
            Close(true);
        }

        #region Private Serivce/Data Members
        private readonly BrowserViewModel _mainBrowser;
        #endregion Private Serivce/Data Members
    }

    #region UploadFromUrlViewModel

    /// <summary>
    /// Each Url change validates the text and, when it looks like a URL, looks up the remote file
    /// on a task; File holds the result and enables UploadCommand, while IsCheckingUrl drives a
    /// progress indicator.
    /// </summary>
    public class UploadFromUrlViewModel : DialogViewModel
    {
        /// <summary>
        /// The private setter raises nothing; OnUrlChanged raises the change notification by hand.
        /// </summary>
        public bool IsCheckingUrl { get; private set; }

        private string _alertMessage;

        public BrowserItemViewModel File
        {
            get { return _file; }
            private set
            {
                if (value == _file) return;
                _file = value;
                RaisePropertyChanged(() => File);
            }
        }

        public string AlertMessage
        {
            get
            {
                return _alertMessage;
            }
            private set
            {
                if (value == _alertMessage) return;
                _alertMessage = value;
                RaisePropertyChanged(() => AlertMessage);
            }
        }
        #region Private Service Data Members
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private BrowserItemViewModel _file;
        private string _url;
        #endregion Private Service Data Members

        /// <summary>
        /// Every assignment, even of the same value, reruns OnUrlChanged, which may start another
        /// lookup while earlier ones are still running.
        /// </summary>
        public string Url
        {
            get { return _url; }
            set
            {
                _url = value;
                OnUrlChanged();
            }
        }

        public ICommand UploadCommand => new RelayCommand(OnUpload, () => File != null);

        public override string DialogTitle => "Upload from URL";

        public override Type UserControlType => typeof(UploadFromUrlDialog);

        public override object Icon => FlatIcon.Get("LinkIcon");

        /// <summary>
        /// Runs on a worker thread. The file name comes from the filename parameter of
        /// Content-Disposition, otherwise the last path segment of the final response URI; an empty
        /// name leaves File null.
        /// </summary>
        private void GetFileInfo(string url)
        {
            // Cleared first so UploadCommand is disabled while the lookup runs.
            File = null;
                try
            {
                var request = WebRequest.Create(url);

                using (var response = request.GetResponse())
                {
                    // A missing header counts as an empty string; the capture stops at a quote or
                    // semicolon, so attachment; filename="report.pdf" gives report.pdf.
                    var contentDisposition = Regex.Match(response.Headers["Content-Disposition"] ?? "", "filename=\"?([^\";]+)", RegexOptions.IgnoreCase);
                    string fileName = null;
                    if (contentDisposition.Success)
                    {
                        fileName = contentDisposition.Groups[1].Value;
                        // The backing field is written directly so OnUrlChanged does not run
                        // again; with the header present the requested URL is kept, otherwise the
                        // final response URI after redirects is used.
                        _url = url;
                    }
                    else if (response.ResponseUri != null)
                    {
                        // Takes the last path segment: a path "/a/b.zip" gives "b.zip", while a
                        // path ending in "/" gives an empty name.
                        var segments = response.ResponseUri.LocalPath.Split(Convert.ToChar("/"));
                        fileName = segments[segments.Length - 1];
                        _url = response.ResponseUri.OriginalString;
                    }
                    if (fileName != string.Empty)
                    {
                        // Size takes the response's ContentLength, which is -1 when the server
                        // sends no length.
                        File = new BrowserItemViewModel
                        {
                            Model = new DummyFileEntry
                            {
                                Type = StorageEntryType.File,
                                IsDirectory = false,
                                Name = fileName,
                                Size = response.ContentLength
                            }
                        };
                    }
                }
            }
            catch (WebException e)
            {
                // The HTTP status description, such as "Not Found", is preferred to the exception
                // text, and the error response is closed.
                var message = (e.Response as HttpWebResponse)?.StatusDescription;
                e.Response?.Close();
                if (File == null)
                    AlertMessage = message ?? e.Message;
            }
            catch (Exception e)
            {
                // Failures other than WebException, such as a malformed URI rejected by
                // WebRequest.Create, are logged as a warning and shown as the alert.
                Logger.Warn(e,"Getting file info");
                if (File == null)
                    AlertMessage = e.Message;
            }
        }

        private void OnUpload()
        {
            Close(true);
        }


        private void OnUrlChanged()
        {
            var regex = new Regex(@"^(http|https|ftp|)\://|[a-zA-Z0-9\-\.]+\.[a-zA-Z](:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*[^\.\,\)\(\s]$",RegexOptions.Compiled | RegexOptions.IgnoreCase);
            AlertMessage = string.Empty;
            if (Url == string.Empty)
                return;
            var correctedUrl = Url;
            if (regex.IsMatch(correctedUrl))
            {
                if (!correctedUrl.Contains("://"))
                    correctedUrl = "http://" + correctedUrl;

                IsCheckingUrl = true;
                RaisePropertyChanged(() => IsCheckingUrl);

                // The continuation resets IsCheckingUrl and asks WPF to requery commands through
                // CommonHelper.Invoke, so UploadCommand re-reads File once the task ends.
                Task.Factory.StartNew(() => GetFileInfo(correctedUrl))
                    .ContinueWith(a =>
                    {
                        IsCheckingUrl = false;
                        RaisePropertyChanged(() => IsCheckingUrl);
                        CommonHelper.Invoke(CommandManager.InvalidateRequerySuggested);
                    });
            }
            else
            {
                AlertMessage = "Please insert correct URL";
            }
        }

    }
    #endregion UploadFromUrlViewModel

    #region MessageBoxDialogViewModel

    /// <summary>
    /// MessageBox DialogViewModel
    /// </summary>
    public class MessageBoxDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// Stays MessageBoxResult.None unless one of the three button commands runs.
        /// </summary>
        public MessageBoxResult Result { get; private set; }

        public MessageBoxButton ButtonsType { get; }

        public string Message { get; private set; }

        public object Icon { get; private set; }
            
        public MessageBoxDialogViewModel(string message, MessageBoxButton buttonsType, MessageBoxImage image )
        {
            Message = message;
            ButtonsType = buttonsType;
            // The icon lookup goes through CommonHelper.Invoke because this view model is also
            // created inside task continuations, as on the prompt error path.
            CommonHelper.Invoke(() => Icon = GetDefaultImage(image));
        }

        /// <summary>
        /// Only three icons are mapped, but enum aliases share values: Asterisk equals Information
        /// and Hand or Stop equal Error, so the feedback dialog's Asterisk shows InfoIcon. Warning
        /// gives null.
        /// </summary>
        private object GetDefaultImage(MessageBoxImage image)
        {
            switch (image)
            {
                case MessageBoxImage.Error:
                    return FlatIcon.Get("ErrorIcon");
                case MessageBoxImage.Information:
                    return FlatIcon.Get("InfoIcon");
                case MessageBoxImage.Question:
                    return FlatIcon.Get("QuestionIcon");
                default:
                    return null;
            }
        }

        public ICommand FirstButtonCommand => new RelayCommand(OnFirstButtonClicked);

        public ICommand SecondButtonCommand => new RelayCommand(OnSecondButtonClicked);

        public ICommand ThirdButtonCommand => new RelayCommand(OnThirdButtonClicked);

        /// <summary>
        /// OK for OK and OKCancel, Yes for YesNo and YesNoCancel.
        /// </summary>
        private void OnFirstButtonClicked()
        {
            Result = (ButtonsType == MessageBoxButton.OK || ButtonsType == MessageBoxButton.OKCancel)
                ? MessageBoxResult.OK
                : MessageBoxResult.Yes;
            Close(true);
        }

        private void OnSecondButtonClicked()
        {
            // Cancel for OKCancel, and No for YesNo and YesNoCancel.
            Result = (ButtonsType == MessageBoxButton.OKCancel)
               ? MessageBoxResult.Cancel
               : MessageBoxResult.No;
            Close(true);
        }

        private void OnThirdButtonClicked()
        {
            // Only YesNoCancel has a third button, so this is always Cancel.
            Result = MessageBoxResult.Cancel;
            Close(true);
        }

        public override Type UserControlType => typeof(MessageBoxDialog);
    }

    #endregion

    #region AboutDialogViewModel

    /// <summary>
    /// About BelriDor dialog view model
    /// </summary>
    public class AboutDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// The BelriDor's version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The BelriDor's copyright info
        /// </summary>
        public string CopyRight { get; set; }

        /// <summary>
        /// Navigate to link command
        /// </summary>
        public ICommand NavigateCommand => new RelayCommand<string>(OnNavigateToLink);

        public ICommand OpenLicenseFileCommand => new RelayCommand<string>(OnOpenLicenseFile);

        /// <summary>
        /// Looks for Apps\&lt;lib&gt;\web-files\License.txt beside the entry assembly and opens it
        /// with its shell-associated program; here File is System.IO.File.
        /// </summary>
        private void OnOpenLicenseFile(string lib)
        {
            var path = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                $"Apps\\{lib}\\web-files\\License.txt");
            if (!File.Exists(path))
            {
                CommonHelper.ShowErrorMessage("No license file found!");
                return;
            }
            Process.Start(path);
        }

        /// <summary>
        /// Initialize the new instance of the about dialog view model
        /// </summary>
        public AboutDialogViewModel()
        {
            // The year is taken from the clock each time the dialog model is created.
            CopyRight = $"All rights reserved, MyBelriDor inc., {DateTime.Now.Year}";
            var version = Assembly.GetEntryAssembly().GetName().Version;

            Version = $"BelriDor {version.Major}.{version.Minor}";
            // The build number is appended only when nonzero, and the revision is never shown:
            // 2.3.0 gives "BelriDor 2.3", 2.3.5 gives "BelriDor 2.3.5".
            if (version.Build != 0)
                Version += $".{version.Build}";
        }

        private static void OnNavigateToLink(string link)
        {
            // Process.Start hands the link to the shell, which opens it with the default handler
            // for its scheme.
            Process.Start(link);
        }

        public override Type UserControlType => typeof(AboutDialog);
    }

    #endregion AboutDialogViewModel
}
