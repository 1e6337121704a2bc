/*
 * Starts the page server from stubs and the app pointed at it through its INI lines, then checks
 * how the app logs in by counting the lines the server prints. Each wait polls Server.Count, which
 * counts printed lines starting with a text, so the expected counts are exact: one accepted login,
 * two refused ones, a second GET after a system command. The app's own state, such as the browser
 * or the auto close countdown, is read through reflection on the UI thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MyNestCam.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LogsInWithTheStoredPassword()
        {
            using (Server server = new Server("secret"))
            using (App app = new App("URL=" + server.Url, "Password=secret"))
            {
                App.WaitUntil(() => server.Count("login attempt with password secret: accepted") == 1);
                WebBrowser browser = app.Field<WebBrowser>("webBrowser1");
                // The login has worked once the password form's id is gone from the loaded page;
                // Document is read through Do, since it belongs to the UI thread.
                App.WaitUntil(() => app.Do(() => browser.Document != null && browser.Document.GetElementById("secure-password-form") == null));
            }
        }

        // nopasswordyet: no login; none: nothing to log in
        [Theory]
        [InlineData("nopasswordyet")]
        [InlineData("none")]
        public void NoPasswordTriesNoLogin(String password)
        {
            using (Server server = new Server("secret"))
            using (App app = new App("URL=" + server.Url, "Password=" + password))
            {
                App.WaitUntil(() => server.Count("GET /") == 1);
                // A wait can't show that nothing happens, so the app is given three seconds to try
                // a login before the count is checked to be zero.
                Thread.Sleep(3000);
                Assert.Equal(0, server.Count("login attempt"));
            }
        }

        [Fact]
        public void MonitorLogsInAgainWhenTheFormIsBack()
        {
            using (Server server = new Server("secret"))
            using (App app = new App("URL=" + server.Url, "Password=wrong", "ReLogin=True"))
            {
                // The server answers a wrong password with the form again, so a second refused
                // attempt shows the app tried again on seeing the form.
                App.WaitUntil(() => server.Count("login attempt with password wrong: refused") == 2, 30);
            }
        }

        [Fact]
        public void RefreshPageLoadsAndLogsInAgain()
        {
            using (Server server = new Server("secret"))
            using (App app = new App("URL=" + server.Url, "Password=secret"))
            {
                App.WaitUntil(() => server.Count("login attempt with password secret: accepted") == 1);
                // SysCommand sends this number to WndProc as a WM_SYSCOMMAND (0x112) message; the
                // test expects a second GET and a second accepted login after it.
                app.SysCommand(0x8101);
                App.WaitUntil(() => server.Count("GET /") == 2 && server.Count("login attempt with password secret: accepted") == 2);
            }
        }

        [Fact]
        public void MonitorClosesTheWindowWhenTheHoursAreUp()
        {
            using (Server server = new Server("secret"))
            using (App app = new App("URL=" + server.Url, "Password=secret", "ReLogin=True", "AutoCloseHours=0"))
            {
                App.WaitUntil(() => server.Count("login attempt") == 1);
                // 3600 is one hour in seconds.
                Assert.Equal(3600, app.Field<Int32>("iAutoCloseSecondsLeft"));       // 0 hours is raised to 1
                // Cutting the countdown to 10 seconds through reflection lets the close happen
                // inside the 30 second wait.
                app.SetField("iAutoCloseSecondsLeft", 10);
                App.WaitUntil(() => app.Closed, 30);
            }
        }
    }
}
