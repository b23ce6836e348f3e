/*
 * Provides the authentication steps of the add-account wizard. AuthBasePageViewModel holds a
 * connection State and the shared wizard plumbing, leaving TestConnection to each subclass.
 * AuthorizeOAuthAccountPageViewModel shows the provider's authorization page in an embedded
 * Chromium browser and watches each resource request for the redirect back. On that redirect it
 * pulls the code from the query string, exchanges it for tokens and moves the wizard forward, or
 * back on failure. The OAuth page is valid only once State reaches Connected.
 */
namespace BelriDor.ViewModels.Wizards.AddAccount
{
    #region

    using System;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Input;

    using CefSharp;

    using BelriDor.Base;
    using BelriDor.Base.ApiExtensions;

    using GalaSoft.MvvmLight.CommandWpf;

    #endregion

    public abstract class AuthBasePageViewModel : WizardPageViewModel
    {
        #region Fields

        private ConnectState _state;

        #endregion

        #region Constructors and Destructors

        protected AuthBasePageViewModel(string header)
            : base(header)
        {
        }

        #endregion

        #region Enums

        /// <summary>
        /// NotSet is the default value of the _state field, so every page starts there.
        /// </summary>
        public enum ConnectState
        {
            NotSet, 

            Connected, 

            InProcess, 

            Failed
        }

        #endregion

        #region Public Properties

        public ConnectState State
        {
            get
            {
                return _state;
            }
            set
            {
                // Change notification is raised only when the value actually changes.
                if (_state != value)
                {
                    _state = value;
                    RaisePropertyChanged(() => State);
                }
            }
        }

        #endregion

        #region Interfaces

        protected AddAccountWizard Wizard
        {
            get
            {
                return base.Wizard as AddAccountWizard;
            }
        }

        /// <summary>
        /// Virtual so a subclass can prepare the account before returning it; the base returns the
        /// wizard's account as is.
        /// </summary>
        protected virtual AccountBase Account
        {
            get
            {
                return Wizard.ServiceAccount;
            }
        }
        public string LoginInviteText
        {
            get
            {
                return string.Format(LanguageManager.Instance.Please_login_to_your_0_account, Wizard.ServiceAccount.ProviderDisplayName);
            }
        }

        #endregion

        #region Methods

        public override void OnLeave()
        {
            base.OnLeave();
            Wizard.FooterText = string.Empty;
            Wizard.FooterUrlText = string.Empty;
        }

        protected abstract void TestConnection();

        #endregion
    }

    public class AuthorizeOAuthAccountPageViewModel : AuthBasePageViewModel
    {
        #region Fields

        private string _authId;

        private string _uri;

        private string _code;

        private bool _isLoadingFirstPage;

        #endregion

        #region Constructors and Destructors

        public AuthorizeOAuthAccountPageViewModel()
            : base("Authorize")
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Hides the base Account with a cast to OAuthAccountBase, so StatusText and the token
        /// calls here use the OAuth API of the wizard's account.
        /// </summary>
        private Base.OAuthAccountBase Account
        {
            get
            {
                return (Base.OAuthAccountBase)Wizard.ServiceAccount;
            }
        }

        public ICommand Loaded
        {
            get
            {
                // Bound to the page's Loaded event; the RoutedEventArgs give access to the page
                // whose browser receives the handlers.
                return new RelayCommand<RoutedEventArgs>(OnLoaded);
            }
        }

        public override Type PageControlType
        {
            get
            {
                return typeof(Views.Wizards.AddAccount.AuthorizeOAuthAccountPage);
            }
        }

        public override bool IsValid
        {
            get
            {
                return base.IsValid && State == ConnectState.Connected;
            }
        }

        public string Uri
        {
            get
            {
                return _uri;
            }
            private set
            {
                _uri = value; RaisePropertyChanged(() => Uri);
            }
        }

        public bool IsLoadingFirstPage
        {
            get
            {
                return _isLoadingFirstPage;
            }
            set
            {
                _isLoadingFirstPage = value;
                RaisePropertyChanged(() => IsLoadingFirstPage);
            }
        }

        public string StatusText
        {
            get
            {
                return string.Format("Redirecting to {0}", Account.ProviderDisplayName);
            }
        }

        #endregion

        #region Public Methods and Operators

        public override void OnOpen()
        {
            // A fresh 7-character id goes into the authorization URL on every open, and any
            // earlier code is dropped, so reopening the page starts a new authorization.
            _authId = CommonHelper.RandomString(7);
            Uri = ((IOAuthorization)Account.Api).GetAuthorizationUrl(_authId);
            _code = null;
            // Stays true until the browser's first frame finishes loading or fails.
            IsLoadingFirstPage = true;
            base.OnOpen();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Virtual so a provider can pass more than the single code value that TestConnection
        /// supplies.
        /// </summary>
        protected virtual void ExchangeTokens(params string[] values)
        {
            ((IOAuthorization)Account.Api).ExchangeAuthToken(values);
        }

        protected override void TestConnection()
        {
            ExchangeTokens(_code);
        }

        private void TestConnectionAndGoForward()
        {
            // Connected is set only after the exchange returns without throwing; any exception is
            // logged, shown to the user and sends the wizard back a page, leaving State unchanged.
            try
            {
                TestConnection();
                State = ConnectState.Connected;
                Wizard.OnGoNext();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                CommonHelper.ShowErrorMessage(ex.Message);
                Wizard.OnGoBack();
            }
        }

        private void OnLoaded(RoutedEventArgs args)
        {
            var page = (Views.Wizards.AddAccount.AuthorizeOAuthAccountPage)args.Source;
            var handler = new CefRequestHandler();
            page.WebBrowser.RequestHandler = handler;
            // Resource loads drive redirect detection, while the frame events only toggle the busy
            // and loading indicators.
            handler.OnResourceLoad += OnBrowserResourceLoad;
            page.WebBrowser.FrameLoadStart += WebBrowserOnFrameLoadStart;
            page.WebBrowser.FrameLoadEnd += WebBrowserOnFrameLoadEnd;
            page.WebBrowser.LoadError += WebBrowserOnLoadError;
        }

        private void WebBrowserOnFrameLoadStart(object sender, FrameLoadStartEventArgs frameLoadStartEventArgs)
        {
            Wizard.IsBusy = true;
        }

        private void WebBrowserOnLoadError(object sender, LoadErrorEventArgs args)
        {
            IsLoadingFirstPage = false;
            Wizard.IsBusy = false;
        }

        private void WebBrowserOnFrameLoadEnd(object sender, FrameLoadEndEventArgs args)
        {
            IsLoadingFirstPage = false;
            Wizard.IsBusy = false;
        }

        private void OnBrowserResourceLoad(CefSharp.IRequest request)
        {
            var url = new Uri(request.Url);
            // Every resource request is checked, not only top-level navigations.
            if (IsNavigatedToRedirectUrl(url))
            {
                _code = GetAuthCodeValueFromUrl(url);
                TestConnectionAndGoForward();
            }
        }

        protected virtual bool IsNavigatedToRedirectUrl(Uri url)
        {
            if (url.Host == "localhost" || url.Host == "auth-redirect.example")
            {
                return true;
            }
            // Any URL on localhost or the other listed host counts as the redirect, as does one
            // starting with the OAuth out-of-band URN.
            return url.ToString().StartsWith("urn:ietf:wg:oauth:2.0:oob");
        }

        protected virtual string GetAuthCodeValueFromUrl(Uri url)
        {
            // Tries code, then oauth_verifier, then oauth_token and keeps the first found, so a
            // query holding both code and oauth_token yields the code value; if none is found, the
            // null result is still passed on to the token exchange.
            var code = CommonHelper.GetValueFromQueryString(url.Query, "code");
            if (code == null)
            {
                code = CommonHelper.GetValueFromQueryString(url.Query, "oauth_verifier");
            }
            if (code == null)
            {
                code = CommonHelper.GetValueFromQueryString(url.Query, "oauth_token");
            }
            return code;
        }

        #endregion
    }
}
