/*
 * Tests the Mastodon provider against a separate server process started under mono on a free port,
 * with one account name given on its command line. Sign-in follows the OAuth authorization-code
 * flow. Authorize requests the authorization URL without following redirects and returns the
 * Location of the 302 response, and the test takes the code and state from it. The code is then
 * exchanged for tokens. The second test signs in and registers the account, sends a local picture
 * as a wall post, then reads the account's statuses back from the server to check the escaped text
 * and the uploaded bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using BelriDor.Base;
using BelriDor.Base.ApiExtensions;
using BelriDor.Base.Transfers;
using BelriDor.Mastodon;
using BelriDor.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.BelriDor
{
    /// <summary>Runs the Mastodon stand-in (stubs/MastodonServer, copied to the test output) on a
    /// free port over a temp data folder.</summary>
    public sealed class MastodonServerFixture : IDisposable
    {
        readonly StandInProcess server;
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "mastodon-" + Guid.NewGuid().ToString("N"));
        public string Url => $"http://127.0.0.1:{server.Port}/";

        public MastodonServerFixture()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MastodonServer.exe");
            server = new StandInProcess("mono", port => $"\"{exe}\" {port} \"{DataDir}\" alice");
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(DataDir, true);
        }
    }

    public class MastodonProviderTests : IClassFixture<MastodonServerFixture>
    {
        readonly MastodonServerFixture mastodon;

        public MastodonProviderTests(MastodonServerFixture mastodon) { this.mastodon = mastodon; }

        /// <summary>As the sign-in page does it: the browser goes to the authorization address and
        /// stops at the localhost redirect, whose code the API exchanges.</summary>
        static Uri Authorize(MastodonAccount account, string state)
        {
            var request = (HttpWebRequest)WebRequest.Create(((IOAuthorization)account.Api).GetAuthorizationUrl(state));
            // Otherwise the request would follow the redirect to localhost; stopping at the 302
            // keeps the code in the Location header.
            request.AllowAutoRedirect = false;
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                return new Uri(response.Headers[HttpResponseHeader.Location]);
            }
        }

        [Fact]
        public void SignInExchangesTheCodeOfTheRedirectAndRefusesAWrongOne()
        {
            var account = new MastodonAccount { InstanceUrl = mastodon.Url };
            var redirect = Authorize(account, "st4te");
            // The state passed to the authorization URL comes back unchanged in the redirect.
            Assert.Equal(("localhost", "st4te"), (redirect.Host, CommonHelper.GetValueFromQueryString(redirect.Query, "state")));

            ((IOAuthorization)account.Api).ExchangeAuthToken(CommonHelper.GetValueFromQueryString(redirect.Query, "code"));
            // The exchange fills in the account: the title comes from the signed-in user, and an
            // access token is stored.
            Assert.Equal("alice", account.Title);
            Assert.NotEmpty(account.Tokens.AccessToken);

            var other = new MastodonAccount { InstanceUrl = mastodon.Url };
            // The second account also goes through authorization before the wrong code is tried.
            Authorize(other, "x");
            var error = Assert.Throws<WebException>(() => ((IOAuthorization)other.Api).ExchangeAuthToken("wrong"));
            // The OAuth error code becomes the exception message, and no tokens are kept.
            Assert.Equal("invalid_grant", error.Message);
            Assert.Null(other.Tokens);
        }

        [Fact]
        public void APictureIsPublishedWithItsCommentAsAPost()
        {
            var account = new MastodonAccount { InstanceUrl = mastodon.Url };
            var redirect = Authorize(account, "s");
            ((IOAuthorization)account.Api).ExchangeAuthToken(CommonHelper.GetValueFromQueryString(redirect.Query, "code"));
            // The account is registered because the post entry refers to it by ID.
            AccountsManager.Instance.AddNewAccount(account);
            var picture = Path.Combine(Path.GetTempPath(), "belridor-" + Guid.NewGuid().ToString("N") + ".png");
            // 70000 bytes of a repeating pattern under a .png name; the test only checks that the
            // server returns the same bytes.
            var bytes = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(picture, bytes);
            try
            {
                var file = AccountsManager.Instance.LocalAccount.ConnectionManager.GetItemByPath(
                    CommonHelper.ConvertWindowsPathToUnixPath(picture), false);

                Assert.NotNull(TransferFactory.Start(file, new WallPostEntry(account.ID, "Look & see")));

                using (var client = new WebClient())
                {
                    var post = JArray.Parse(client.DownloadString(mastodon.Url + "api/v1/accounts/1/statuses")).First();
                    // The comment comes back as HTML: a paragraph, with the ampersand escaped as
                    // &amp;.
                    Assert.Equal("<p>Look &amp; see</p>", (string)post["content"]);
                    // The first attachment's URL serves the uploaded bytes unchanged.
                    Assert.Equal(bytes, client.DownloadData((string)post["media_attachments"][0]["url"]));
                }
            }
            finally
            {
                // Runs even when an assertion fails, removing the account from the shared manager
                // and deleting the picture.
                AccountsManager.Instance.RemoveAccount(account);
                File.Delete(picture);
            }
        }
    }
}
