/*
 * Drives the Settings dialog, opened through the system menu of a running app, and checks what
 * reaches the INI file, the form and the debug log. Values are set on the dialog on the UI thread,
 * OK or Cancel is pressed, and the test waits until the form has handled the message that opened
 * the dialog before reading the file. Some tests close and start the app again in the same
 * temporary folder, to see that saved values are read back at startup.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace MyNestCam.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsSavesAndAppliesWhatOkConfirms()
        {
            using (Server server = new Server("secret"))
            using (App app = new App("URL=" + server.Url, "Password=nopasswordyet", "TopMost=True"))
            {
                Settings settings = app.OpenSettings();
                Assert.Equal(server.Url, settings.TextURL);
                Assert.True(settings.bTopMost);
                app.Do(() => { settings.TextURL = server.Url + "cam"; settings.TextPassword = "secret"; settings.bTopMost = false; settings.bReLogin = true; });
                // Press waits on Done, so the INI reads below see what OK saved.
                app.Press(settings.AcceptButton);
                Assert.Equal(server.Url + "cam", app.Ini("URL"));
                Assert.Equal("secret", app.Ini("Password"));
                Assert.Equal("False", app.Ini("TopMost"));
                Assert.Equal("True", app.Ini("ReLogin"));
                Assert.False(app.Do(() => app.Form.TopMost));
                // The new URL and password make the app load /cam and log in there with the new
                // password.
                App.WaitUntil(() => server.Count("GET /cam") == 1 && server.Count("login attempt with password secret") == 1);

                settings = app.OpenSettings();
                app.Do(() => { settings.TextURL = "not a url"; settings.bTopMost = true; });
                // Press would block here: the message box keeps WndProc from returning, so
                // TakeMessage closes it first and only then does Done wait.
                app.Do(() => settings.AcceptButton.PerformClick());
                Assert.Equal("Invalid URL", app.TakeMessage());
                app.Done();
                // An invalid URL leaves the stored URL, yet TopMost, changed in the same dialog,
                // is saved as True.
                Assert.Equal(server.Url + "cam", app.Ini("URL"));
                Assert.Equal("True", app.Ini("TopMost"));

                settings = app.OpenSettings();
                app.Do(() => { settings.TextPassword = "other"; settings.bTopMost = false; });
                // Cancel keeps the stored password and the TopMost of the step before, which was
                // True.
                app.Press(settings.CancelButton);
                Assert.Equal("secret", app.Ini("Password"));
                Assert.True(app.Do(() => app.Form.TopMost));
            }
        }

        [Fact]
        public void AllowScreenSaversSetsAndClearsThePowercfgOverride()
        {
            using (Server server = new Server("secret"))
            using (App app = new App("URL=" + server.Url))
            {
                // Each round saves with OK and restarts the app, so the second round starts from
                // what the first saved: the dialog shows false, then true.
                foreach (Boolean allow in new[] { true, false })
                {
                    Settings settings = app.OpenSettings();
                    Assert.Equal(!allow, settings.bAllowScreenSavers);
                    app.Do(() => settings.bAllowScreenSavers = allow);
                    app.Press(settings.AcceptButton);
                    app.Close();
                    app.Start();
                    Assert.Equal(allow, app.Field<Boolean>("bAllowScreenSavers"));
                }

                // a declined elevation prompt makes Process.Start throw, as powercfg.exe missing from PATH does here
                String path = Environment.GetEnvironmentVariable("PATH");
                Environment.SetEnvironmentVariable("PATH", "/usr/bin:/bin");
                // finally puts PATH back, so later tests still find the stubs.
                try
                {
                    Settings settings = app.OpenSettings();
                    app.Do(() => { settings.bAllowScreenSavers = true; settings.AcceptButton.PerformClick(); });
                    Assert.Equal("Failed to change powercfg requestsoverride state", app.TakeMessage());
                    app.Done();
                    // A failed change leaves the field false, as the second round left it.
                    Assert.False(app.Field<Boolean>("bAllowScreenSavers"));
                }
                finally { Environment.SetEnvironmentVariable("PATH", path); }
            }
        }

        [Fact]
        public void WindowPositionIsSavedAndRestored()
        {
            using (Server server = new Server("secret"))
            using (App app = new App("URL=" + server.Url, "SetSizePos=True"))
            {
                app.Do(() => app.Form.SetBounds(150, 160, 600, 400));
                app.Send(0x232, 0);                             // WM_EXITSIZEMOVE
                // Send returns at once, so the test polls for the saved Width before checking all
                // four values.
                App.WaitUntil(() => app.Ini("Width") == "600");
                Assert.Equal(new[] { "150", "160", "600", "400" }, new[] { app.Ini("X"), app.Ini("Y"), app.Ini("Width"), app.Ini("Height") });
                app.Close();
                app.Start();
                // After a restart with SetSizePos=True the form comes back at the saved bounds.
                Assert.Equal(new Rectangle(150, 160, 600, 400), app.Do(() => app.Form.Bounds));
            }
        }

        // Xvfb alone can't minimize a window, so a window manager (openbox) does it here; restore can't be
        // reached under X11: the hidden window is withdrawn, and nothing can restore it
        [Fact]
        public void HideFromTaskbarHidesTheMinimizedWindow()
        {
            Process wm = Process.Start(new ProcessStartInfo("openbox", "--startup \"echo started\"") { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                String line;
                // Reading up to the echoed line makes sure openbox runs before the window opens; a
                // null at end of stream fails the assertion below.
                do { line = wm.StandardOutput.ReadLine(); } while (line != null && line != "started");
                Assert.Equal("started", line);
                using (Server server = new Server("secret"))
                using (App app = new App("URL=" + server.Url, "HideFromTaskbar=True"))
                {
                    Assert.False(app.Do(() => app.Form.ShowInTaskbar));
                    app.Do(() => app.Form.WindowState = FormWindowState.Minimized);
                    // The app reacts after the minimize, so the test polls until the window is
                    // hidden and ShowInTaskbar is back to true.
                    App.WaitUntil(() => app.Do(() => !app.Form.Visible && app.Form.ShowInTaskbar));
                }
            }
            finally { wm.Kill(); }
        }

        [Fact]
        public void DebugLogGetsStartupAndSettings()
        {
            using (Server server = new Server("secret"))
            using (App app = new App("URL=" + server.Url, "LogEvents=True"))
            {
                Settings settings = app.OpenSettings();
                app.Press(settings.CancelButton);
                // The log is read after Press has waited for Done, so the settings entry is
                // already written.
                String log = File.ReadAllText(Path.Combine(app.Dir, "MyNestCamLog.txt"));
                Assert.Contains(" - MyNestCam 1.00 startup", log);
                Assert.Contains(" - open settings window", log);
            }
        }
    }
}
