/*
 * Tests log-in, the landing page, the redirect back to a protected page and log-out over HTTP,
 * with the administrator credentials that WebClient holds.
 */
using System;
using Xunit;

namespace BELLERIO.Tests
{
    // Log-in, landing page, return to a protected page, and log-out, over HTTP.
    public class LoginTests
    {
        /// <summary>
        /// Counts this user's 'Logged In' rows in M_LogUser; a successful log-in must add exactly
        /// one.
        /// </summary>
        private static long LoginCount() =>
            long.Parse(Db.Scalar("SELECT COUNT(*) FROM M_LogUser WHERE UserID = @p0 AND Description = 'Logged In'", WebClient.AdminUser));

        [Fact]
        public void Administrator_LogsIn_SeesNameAndMenu_AndTheLoginIsRecorded()
        {
            var before = LoginCount();
            var client = WebClient.LoggedIn();

            Assert.EndsWith("/Default.aspx", client.Url.AbsolutePath);
            Assert.Matches("id=\"[^\"]*lblLoggedInUser\">admin</span>", client.Html);
            Assert.Contains("href=\"/Definitions/Brands.aspx\"", client.Html);
            Assert.Contains("href=\"/Administration/UserSecurity.aspx\"", client.Html);
            Assert.Equal(before + 1, LoginCount());
        }

        [Fact]
        public void WrongPassword_StaysOnLogin_WithTheMessage()
        {
            var client = WebClient.LoggedIn(WebClient.AdminUser, "not the password");

            Assert.EndsWith("/Login.aspx", client.Url.AbsolutePath);
            Assert.Equal("Error: Wrong username and password", client.Messages);
        }

        [Fact]
        public void ProtectedPage_WithNoSession_GoesToLogin_AndBackAfterLogin()
        {
            var client = new WebClient();
            client.Get("/Default.aspx?from=test");
            Assert.Equal("/Login.aspx", client.Url.AbsolutePath);
            // The requested path and query come back URL-encoded in ReturnURL. The comparison
            // ignores case, since the hex digits of the escapes may come in either case.
            Assert.Equal("?ReturnURL=%2fDefault.aspx%3ffrom%3dtest", client.Url.Query, StringComparer.OrdinalIgnoreCase);

            client.Click("btnLogin", new System.Collections.Generic.Dictionary<string, string> { ["txtUsername"] = WebClient.AdminUser, ["txtPassword"] = WebClient.AdminPassword });
            // After log-in the client lands on the page it first asked for, query included.
            Assert.Equal("/Default.aspx?from=test", client.Url.PathAndQuery);
        }

        [Fact]
        public void Logout_EndsTheSession()
        {
            var client = WebClient.LoggedIn();
            client.PostBack("lblLogout");
            Assert.Equal("/Login.aspx", client.Url.AbsolutePath);

            // With the session ended, a protected page sends the client back to Login.aspx.
            client.Get("/Default.aspx");
            Assert.Equal("/Login.aspx", client.Url.AbsolutePath);
        }
    }
}
