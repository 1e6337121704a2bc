/*
 * Each test starts a local Server, launches App with key=value settings pointing at the server's
 * URL, waits for the app to react, then inspects the form or dialog state through app.Do.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace MyNestCam.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartAppliesTheIniFile()
        {
            const String Emulation = @"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";
            String exe = Process.GetCurrentProcess().ProcessName + ".exe";
            // The false argument lets the delete succeed when the value is absent, so the
            // assertion at the end shows that starting the app wrote it.
            Registry.CurrentUser.CreateSubKey(Emulation).DeleteValue(exe, false);
            using (Server server = new Server("secret"))
            using (App app = new App("URL=" + server.Url, "SetSizePos=True", "X=120", "Y=130", "Width=500", "Height=350",
                                     "TopMost=False", "ShowInTaskbar=True"))
            {
                // Waits until the server has counted exactly one "GET /" request, so the form
                // checks below run only after the app has fetched the page.
                App.WaitUntil(() => server.Count("GET /") == 1);
                Assert.False(app.Do(() => app.Form.TopMost));
                Assert.Equal(new Point(120, 130), app.Do(() => app.Form.Location));
                Assert.Equal(new Size(500, 350), app.Do(() => app.Form.Size));
                Assert.Equal("MyNestCam 1.00", app.Do(() => app.Form.Text));
                // The ShowInTaskbar entry is expected to be gone from the ini after startup.
                Assert.Null(app.Ini("ShowInTaskbar"));
                Assert.NotNull(Registry.CurrentUser.OpenSubKey(Emulation).GetValue(exe));
            }
        }

        [Fact]
        public void AboutShowsNameAndVersion()
        {
            using (Server server = new Server("secret"))
            using (App app = new App("URL=" + server.Url))
            {
                // Sends system command 0x8103 and expects an About dialog in response.
                app.SysCommand(0x8103);
                About about = app.WaitForDialog<About>();
                Assert.Contains("MyNestCam 1.00", app.Do(() => about.Controls.Cast<Control>().Select(c => c.Text).ToArray()));
                // Presses the dialog's accept button before the app is disposed.
                app.Press(about.AcceptButton);
            }
        }
    }
}
