/*
 * Serves interface texts from one shared instance: every text property passes its own name to
 * TranslatedString, which returns that key's entry in the table or, failing that, the key
 * unchanged. Callers may also call TranslatedString directly with keys that no property covers.
 */
using System.Collections.Generic;

namespace BelriDor
{
    /// <summary>
    /// The texts of the user interface. Only English exists: the table maps a key to its text, and
    /// a key missing from it (e.g. "Save", "Close") is already the text. Keys ending in "_0" are
    /// format strings with one argument.
    /// </summary>
    public sealed class LanguageManager
    {
        #region Fields

        /// <summary>
        /// Keys must equal the property names exactly; an entry is needed only where the text
        /// differs from its key, such as added spaces, an apostrophe or a {0} placeholder.
        /// </summary>
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>
        {
            { "View", "View" },
            { "Refresh", "Refresh" },
            { "Paste", "Paste" },
            { "Cut", "Cut" },
            { "Copy", "Copy" },
            { "Delete", "Delete" },
            { "Properties", "Properties" },
            { "New_Folder", "New Folder" },
            { "Please_enter_the_keyword", "Please enter the keyword" },
            { "Settings", "Settings" },
            { "Version_0_released", "Version {0} released" },
            { "Current_version_is_0", "Current version is {0}" },
            { "My_Accounts", "My Accounts" },
            { "Add_Cloud_Drive", "Add Cloud Drive" },
            { "Dont_have_0_account", "Don't have {0} account?" },
            { "Sign_up_for_it_now", "Sign up for it now" },
            { "Please_login_to_your_0_account", "Please login to your {0} account" },
            { "Open_0", "Open {0}" },
            { "Your_account_was_succesfully_added_to_BelriDor", "Your account was successfully added to BelriDor" },
            { "Username", "Username" },
            { "Password", "Password" },
            { "My_0", "My {0}" }
        };

        #endregion

        /// <summary>
        /// Private, so Instance is the only object and all callers share one table.
        /// </summary>
        private LanguageManager()
        {
        }

        public static LanguageManager Instance { get; } = new LanguageManager();

        #region Texts

        /// <summary>
        /// nameof ties the key to the property name: renaming a property without renaming its key
        /// makes it return the new name itself.
        /// </summary>
        public string View => TranslatedString(nameof(View));

        public string Refresh => TranslatedString(nameof(Refresh));

        public string Paste => TranslatedString(nameof(Paste));

        public string Cut => TranslatedString(nameof(Cut));

        public string Copy => TranslatedString(nameof(Copy));

        public string Delete => TranslatedString(nameof(Delete));

        public string Properties => TranslatedString(nameof(Properties));

        public string New_Folder => TranslatedString(nameof(New_Folder));

        public string Please_enter_the_keyword => TranslatedString(nameof(Please_enter_the_keyword));

        public string Settings => TranslatedString(nameof(Settings));

        /// <summary>
        /// The text keeps {0} for the caller to fill, so "Version_0_released" yields "Version {0}
        /// released", not a finished sentence.
        /// </summary>
        public string Version_0_released => TranslatedString(nameof(Version_0_released));

        public string Current_version_is_0 => TranslatedString(nameof(Current_version_is_0));

        public string My_Accounts => TranslatedString(nameof(My_Accounts));

        public string Add_Cloud_Drive => TranslatedString(nameof(Add_Cloud_Drive));

        public string Dont_have_0_account => TranslatedString(nameof(Dont_have_0_account));

        public string Sign_up_for_it_now => TranslatedString(nameof(Sign_up_for_it_now));

        public string Please_login_to_your_0_account => TranslatedString(nameof(Please_login_to_your_0_account));

        public string Open_0 => TranslatedString(nameof(Open_0));

        public string Your_account_was_succesfully_added_to_BelriDor => TranslatedString(nameof(Your_account_was_succesfully_added_to_BelriDor));

        public string Username => TranslatedString(nameof(Username));

        public string Password => TranslatedString(nameof(Password));

        public string My_0 => TranslatedString(nameof(My_0));

        #endregion

        /// <summary>
        /// Lookup is case-sensitive and a null key throws ArgumentNullException. For example,
        /// "Open_0" gives "Open {0}", "Save" gives "Save", and "open_0", matching no key by case,
        /// gives "open_0".
        /// </summary>
        public string TranslatedString(string key)
        {
            string text;
            return _texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
