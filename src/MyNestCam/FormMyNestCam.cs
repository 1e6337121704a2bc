/*
 * Hosts an embedded browser that shows a configured page, fills in and submits its password form,
 * and keeps its settings in a per-user INI file. The constructor sets the browser emulation level,
 * loads settings and navigates. DocumentCompleted then starts a one-second login timer that
 * retries TryLogin. After that, a ten-second timer watches for the login form coming back and
 * counts down the auto-close time. Custom system menu items reach WndProc to refresh, open
 * settings or show About, and settings changes either renavigate or restart the watch timer;
 * powercfg is run to read and change power-request overrides.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing;
using System.Security.Permissions;
using System.IO;
using System.Diagnostics;

namespace MyNestCam
{
    public partial class FormMyNestCam : Form
    {
        public static string strAppName = "MyNestCam";
        public static string strVersion = "1.00";

        String strOurDir;
        String strOurExe;
        String strOurAppData;
        String strIniFile;
        String strIniSection = "MyNestCam";
        String strURL = "http://calrerix.com/MyNestCam";
        String strPassword = "password";

        /// <summary>
        /// Stays true unless size and position were restored at startup, so ResizeEnd saves
        /// geometry only when restoring is enabled.
        /// </summary>
        Boolean bIgnoreResize = true;

        // default settings
        Boolean bRestoreSizePos = true;
        Boolean bTopMost = true;
        Boolean bHideFromTaskbar;
        Boolean bReLogin;
        Int32 iAutoCloseHours;
        /// <summary>
        /// Countdown in seconds, lowered by 10 on each logout-monitor tick; at zero the window is
        /// told to close.
        /// </summary>
        Int32 iAutoCloseSecondsLeft;
        Boolean bLogging;
        Boolean bAllowScreenSavers;

        Timer myTimerLogin;
        Timer myTimerTestLoggedout;
        /// <summary>
        /// Set by the first DocumentCompleted of a navigation and cleared before each renavigation,
        /// so the login timer starts once per page load.
        /// </summary>
        Boolean bDocCompleted;
        /// <summary>
        /// Login attempts left; the callback retries while the value before decrementing is above
        /// zero, so 10 allows 11 attempts.
        /// </summary>
        Int32 iLoginTries = 10;
        /// <summary>
        /// Window state seen on the previous Resize, so the taskbar hiding branches fire once per
        /// state change.
        /// </summary>
        FormWindowState lastFWS;

        public FormMyNestCam()
        {
            UpdateIEemulation();

            InitializeComponent();
            webBrowser1.ScriptErrorsSuppressed = true;

            // Reading Handle here creates the window, so its system menu exists to receive the
            // custom items.
            HookSystemMenu();

            Text = strAppName + " " + strVersion;

            strOurDir = Application.StartupPath;
            strOurExe = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            strOurAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\MyNestCam";
            if ( ! Directory.Exists(strOurAppData))
                { Directory.CreateDirectory(strOurAppData); }
            strIniFile = strOurAppData + "\\MyNestCam.ini";
            // Each settings section is the exe name followed by the run count, e.g. an exe named
            // MyNestCam with count 0 reads section MyNestCam0.
            strIniSection = strOurExe + Program.iAppRunCount.ToString();

            // Absent keys fall back to these defaults; a malformed number or boolean makes
            // Int32.Parse or Convert.ToBoolean throw and aborts construction.
            strURL = IniFileIO.GetIniString(strIniFile, strIniSection, "URL", "http://calrerix.com/MyNestCam/readme.txt");
            strPassword = IniFileIO.GetIniString(strIniFile, strIniSection, "Password", "nopasswordyet");

            bRestoreSizePos = Convert.ToBoolean(IniFileIO.GetIniString(strIniFile, strIniSection, "SetSizePos", "True"));
            if (bRestoreSizePos == true)
            {
                Int32 iX = Int32.Parse(IniFileIO.GetIniString(strIniFile, strIniSection, "X", "100"));
                Int32 iY = Int32.Parse(IniFileIO.GetIniString(strIniFile, strIniSection, "Y", "100"));
                Int32 iWidth = Int32.Parse(IniFileIO.GetIniString(strIniFile, strIniSection, "Width", "425"));
                Int32 iHeight = Int32.Parse(IniFileIO.GetIniString(strIniFile, strIniSection, "Height", "268"));
                this.Location = new Point(iX, iY);
                this.Size = new Size(iWidth, iHeight); 
                // Only a restored layout turns on geometry saving in ResizeEnd.
                bIgnoreResize = false;
            }

            bTopMost = Convert.ToBoolean(IniFileIO.GetIniString(strIniFile, strIniSection, "TopMost", "True"));
            TopMost = bTopMost;

            // cleanup the ini file, no longer used
            IniFileIO.SetIniString(strIniFile, strIniSection, "ShowInTaskbar", null);
            
            bHideFromTaskbar = Convert.ToBoolean(IniFileIO.GetIniString(strIniFile, strIniSection, "HideFromTaskbar", "False"));
            HideAppFromTaskbar(bHideFromTaskbar);

            bReLogin = Convert.ToBoolean(IniFileIO.GetIniString(strIniFile, strIniSection, "ReLogin", "False"));
            iAutoCloseHours = Int32.Parse(IniFileIO.GetIniString(strIniFile, strIniSection, "AutoCloseHours", "12"));
            // Clamped to between 1 hour and 8760 hours (one year); the default 12 hours gives
            // 43200 seconds, or 4320 monitor ticks.
            if (iAutoCloseHours < 1) iAutoCloseHours = 1;
            if (iAutoCloseHours > 24 * 365) iAutoCloseHours = 24 * 365;
            iAutoCloseSecondsLeft = iAutoCloseHours * 60 * 60;
            bLogging = Convert.ToBoolean(IniFileIO.GetIniString(strIniFile, strIniSection, "LogEvents", "False"));

            // A blank line without a timestamp separates runs in the log.
            LogEvent(" ", false);
            LogEvent("MyNestCam " + strVersion + " startup", true);

            webBrowser1.Url = new Uri(strURL);
            // Reads the live powercfg override so the settings dialog starts from the real state.
            bAllowScreenSavers = GetPowerConfigOverrideState();

        }

        /// <summary>
        /// Sets ShowInTaskbar to the opposite of bHide and does nothing when it already matches.
        /// </summary>
        private void HideAppFromTaskbar(Boolean bHide)
        {
            // change setting only in real time, it has no effect from ini file after app restart

            if (ShowInTaskbar != !bHide)
            {
                ShowInTaskbar = !bHide;
                // Changing ShowInTaskbar recreates the window handle, which loses the custom
                // system menu items, so they are added again.
                HookSystemMenu();
            }
        }


        /// <summary>
        /// DocumentCompleted can fire more than once for one navigation; only the first one starts
        /// the login timer.
        /// </summary>
        private void webBrowser1_DocumentCompleted(Object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (bDocCompleted == false)
            {
                StartTimerLogin();
            }

            bDocCompleted = true;
        }

        private void StartTimerLogin()
        {

            // With the default placeholder password no login timer starts, so the logout monitor
            // never starts either.
            if (strPassword != "nopasswordyet")
            {
                // A new one-shot timer for each attempt; the callback stops and disposes it before
                // trying.
                myTimerLogin = new Timer();
                myTimerLogin.Tick += new EventHandler(myTimerLoginCallback);
                myTimerLogin.Interval = 1000;
                myTimerLogin.Start();
            }

        }
        /// <summary>
        /// Makes one attempt. On failure it schedules another while tries remain; on success, or
        /// once tries run out, it starts the logout monitor.
        /// </summary>
        private void myTimerLoginCallback(Object myObject, EventArgs myEventArgs)
        {
            myTimerLogin.Stop();
            myTimerLogin.Dispose();

            var vLoggedIn = TryLogin();
            if (vLoggedIn == false)
            {
                // Post-decrement: starting from 10, failures retry while the count is 10 down to
                // 1, and a failure at 0 falls through to the monitor with -1 left.
                if (iLoginTries-- > 0)
                {
                    StartTimerLogin();
                    return;
                }
            }

            LogEvent("starting logout monitor timer", true);
            StartTimerTestLoggedout();
        }

        /// <summary>
        /// Reports success once a password input was found and the form submitted; it does not
        /// check whether the page accepted the password.
        /// </summary>
        private Boolean TryLogin()
        {
            Boolean bLoggedIn = false;
            
            // The password none skips the form entirely and counts as logged in.
            if (strPassword == "none")
            {
                iLoginTries = 1;
                return true;
            }

            LogEvent("attempting login", true);
            var vDoc = webBrowser1.Document;
            var vPasswordDiv = vDoc.GetElementById("secure-password-form");

            if (vPasswordDiv != null)
            {
                // Children.GetElementsByName filters only the container's direct children, so a
                // password input nested deeper is not found.
                HtmlElementCollection vInputFieldTags = vPasswordDiv.Children.GetElementsByName("password");
                foreach (HtmlElement vInputFieldTag in vInputFieldTags)
                {
                    LogEvent("found login form", true);
                    vInputFieldTag.SetAttribute("value", strPassword);

                    // Every button anywhere inside the container is clicked, once for each
                    // password input found.
                    HtmlElementCollection vButtonTags = vPasswordDiv.GetElementsByTagName("button");
                    foreach (HtmlElement vButtonTag in vButtonTags)
                    {
                        LogEvent("subitting password", true);
                        vButtonTag.InvokeMember("click");
                    }

                    bLoggedIn = true;
                }
            }

            return bLoggedIn;
        }

        /// <summary>
        /// Runs only while ReLogin is enabled, so the auto-close countdown also advances only then.
        /// </summary>
        private void StartTimerTestLoggedout()
        {
            if (bReLogin == true)
            {
                myTimerTestLoggedout = new Timer();
                myTimerTestLoggedout.Tick += new EventHandler(myTimerTestLoggedoutCallback);
                myTimerTestLoggedout.Interval = 10 * 1000;
                myTimerTestLoggedout.Start();
            }
        }

        /// <summary>
        /// Each tick takes 10 seconds off the countdown, then either restarts login when the form
        /// has reappeared or schedules the next check.
        /// </summary>
        private void myTimerTestLoggedoutCallback(Object myObject, EventArgs myEventArgs)
        {
            myTimerTestLoggedout.Stop();
            myTimerTestLoggedout.Dispose();

            if (iAutoCloseSecondsLeft > 0)
                iAutoCloseSecondsLeft -= 10;

            if (bReLogin == true && iAutoCloseSecondsLeft > 0)
            {
                Boolean bLoginFormFound = FindLoginForm();

                if (bLoginFormFound)
                {
                  // Login gets a fresh 10 tries, and the monitor resumes only after that login
                  // sequence ends.
                  iLoginTries = 10;
                  StartTimerLogin();   
                }
                else
                    { StartTimerTestLoggedout(); } 
            }

            if (iAutoCloseSecondsLeft <= 0)
            {
                LogEvent("AutoCloseHours reached - closing app", true);
                // Posts a WM_SYSCOMMAND message to this window, which WndProc passes on to base
                // handling.
                Win32API.PostMessage(this.Handle, 0x112, 0xF060, 0);
            }
        }

        /// <summary>
        /// Same search as TryLogin but fills nothing in; true when any password input sits directly
        /// in the container.
        /// </summary>
        private Boolean FindLoginForm()
        {
            Boolean bLoginFormFound = false;
            var vDoc = webBrowser1.Document;
            
            var vPasswordDiv = vDoc.GetElementById("secure-password-form");

            if (vPasswordDiv != null)
            {
                HtmlElementCollection vInputFieldTags = vPasswordDiv.Children.GetElementsByName("password");
                foreach (HtmlElement vInputFieldTag in vInputFieldTags)
                {
                    LogEvent("found login form", true);
                    bLoginFormFound = true;
                }
            }

            return bLoginFormFound;
        }

        /// <summary>
        /// Reads the installed browser control's major version from a temporary WebBrowser. It then
        /// writes a matching emulation value for this process under both the WOW6432Node and the
        /// normal FeatureControl keys of the current user.
        /// </summary>
        private void UpdateIEemulation()
        {
            // function must be run before InitializeComponent();

            int iIEver;
            using (var webBrowser = new WebBrowser())
                { iIEver = webBrowser.Version.Major; }

            int iHTMLver;
            // Each major version from 8 up maps to its own value, and older versions get 11000.
            if (iIEver >= 11)
                { iHTMLver = 11001; }
            else if (iIEver == 10)
                { iHTMLver = 10001; }
            else if (iIEver == 9)
                { iHTMLver = 9999; }
            else if (iIEver == 8)
                { iHTMLver = 8888; }
            else
                { iHTMLver = 11000; }

            // A registry failure shows a message and construction continues.
            try
            {
                RegistryKey btKey;
                btKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION");
                // The value name is the running process name plus .exe, so a renamed executable
                // gets its own entry.
                btKey.SetValue(Process.GetCurrentProcess().ProcessName + ".exe", iHTMLver, RegistryValueKind.DWord);
                btKey.Close();

                btKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION");
                btKey.SetValue(Process.GetCurrentProcess().ProcessName + ".exe", iHTMLver, RegistryValueKind.DWord);
                btKey.Close();
            }
            catch
                { MessageBox.Show("Failed to write FEATURE_BROWSER_EMULATION registry key", "Error"); }
        }

        /// <summary>
        /// ModifyMenu fails when item 0x8101 is not yet in the menu, so its result decides whether
        /// to insert; this keeps repeated calls from adding duplicates.
        /// </summary>
        private void HookSystemMenu()
        {
            IntPtr hsysmenu = Win32API.GetSystemMenu(Handle, false);

            if ( ! Win32API.ModifyMenu(hsysmenu, 0x8101, 0, 0x8101, "Settings..."))
            {
                // Three items and a separator are inserted by position starting at 6, using the
                // ids that WndProc dispatches on.
                Win32API.InsertMenu(hsysmenu, 6, 0x400, 0x8101, "Refresh Page");
                Win32API.InsertMenu(hsysmenu, 7, 0x400, 0x8102, "Settings...");
                Win32API.InsertMenu(hsysmenu, 8, 0x400, 0x8103, "About...");
                Win32API.InsertMenu(hsysmenu, 9, 0xc00, 0, null);
            }
        }

        /// <summary>
        /// Handles the custom menu ids, and every message, those included, still reaches
        /// base.WndProc.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x112)                            // WM_SYSCOMMAND
            {
                int ieSysCommand = (int)m.WParam;
                switch (ieSysCommand)
                {
                    // Minimize and restore do nothing extra here and get default handling.
                    case 0xF020:                            // SC_MINIMIZE
                        break;
                    case 0xF120:                            // SC_RESTORE
                        break;
                    case 0x8101:                            // Refresh menu
                        RefreshPage();
                        break;
                    case 0x8102:                            // Settings menu
                        OpenSettings();
                        break;
                    case 0x8103:                            // About menu
                        About();
                        break;
                }
            }

            base.WndProc(ref m);
        }

        private void About()
        {
            About about = new About();
            about.TopMost = bTopMost;
            about.ShowDialog();
        }

        /// <summary>
        /// Stops the logout monitor and reloads the URL; clearing bDocCompleted lets the next
        /// DocumentCompleted start login, with 5 tries.
        /// </summary>
        private void RefreshPage()
        {
            if (myTimerTestLoggedout != null)
            {
                myTimerTestLoggedout.Stop();
                myTimerTestLoggedout.Dispose();
            }

            iLoginTries = 5;
            bDocCompleted = false;
            webBrowser1.Url = new Uri(strURL);
        }

        private void OpenSettings()
        {

            LogEvent("open settings window", true);

            // The monitor stays stopped while the dialog is open and restarts below, or after the
            // login that follows a renavigation.
            if (myTimerTestLoggedout != null)
            {
                myTimerTestLoggedout.Stop();
                myTimerTestLoggedout.Dispose();
            }

            Settings settings = new Settings();
            settings.TopMost = bTopMost;
            settings.TextURL = strURL;
            settings.TextPassword = strPassword;
            settings.bRestoreSizePos = bRestoreSizePos;
            settings.bTopMost = bTopMost;
            settings.bHideFromTaskbar = bHideFromTaskbar;
            settings.bReLogin = bReLogin;
            settings.bAllowScreenSavers = bAllowScreenSavers;
            settings.bLogging = bLogging;

            Boolean bNavigateURL = false;

            if (settings.ShowDialog() == DialogResult.OK)
            {
                String strNewURL = settings.TextURL;
                String strNewPassword = settings.TextPassword;

                if (strNewURL != strURL)
                {
                    // Only a well-formed absolute URL is accepted and saved; otherwise the old URL
                    // stays in use.
                    if (Uri.IsWellFormedUriString(strNewURL, UriKind.Absolute))
                    {
                        strURL = strNewURL;
                        IniFileIO.SetIniString(strIniFile, strIniSection, "URL", strNewURL);
                        bNavigateURL = true;
                    }
                    else
                        { MessageBox.Show("Invalid URL"); }
                }

                // A changed password forces renavigation so login runs with it; the password is
                // written to the INI even when unchanged.
                if (strNewPassword != strPassword)
                {
                    bNavigateURL = true;
                }

                strPassword = strNewPassword;
                IniFileIO.SetIniString(strIniFile, strIniSection, "Password", strNewPassword);


                bRestoreSizePos = settings.bRestoreSizePos;
                IniFileIO.SetIniString(strIniFile, strIniSection, "SetSizePos", bRestoreSizePos.ToString());

                bTopMost = settings.bTopMost;
                IniFileIO.SetIniString(strIniFile, strIniSection, "TopMost", bTopMost.ToString());

                bHideFromTaskbar = settings.bHideFromTaskbar;
                IniFileIO.SetIniString(strIniFile, strIniSection, "HideFromTaskbar", bHideFromTaskbar.ToString());

                bReLogin = settings.bReLogin;
                IniFileIO.SetIniString(strIniFile, strIniSection, "ReLogin", bReLogin.ToString());

                // The checkbox is compared with the current override state, and a difference flips
                // it via powercfg, which also updates the field.
                if (bAllowScreenSavers != settings.bAllowScreenSavers)
                    { SetPowerConfigOverrideState(!bAllowScreenSavers); }

                bLogging = settings.bLogging;
                IniFileIO.SetIniString(strIniFile, strIniSection, "LogEvents", bLogging.ToString());

            }

            // Topmost and taskbar settings are applied even after Cancel, using the current field
            // values.
            if (TopMost != bTopMost) { TopMost = bTopMost; }

            HideAppFromTaskbar(bHideFromTaskbar);

            // Renavigating resets the tries and bDocCompleted so DocumentCompleted starts login
            // again; otherwise the monitor resumes at once.
            if (bNavigateURL)
            {
                iLoginTries = 10;
                bDocCompleted = false;
                webBrowser1.Url = new Uri(strURL);
            }
            else
            {
                LogEvent("restarting logout monitor timer", true);
                StartTimerTestLoggedout();
            }
       }

        /// <summary>
        /// Saves window position and size to the INI after a move or resize ends, but only when
        /// restoring was enabled at startup.
        /// </summary>
        private void FormMyNestCam_ResizeEnd(Object sender, EventArgs e)
        {
            if (bIgnoreResize) return;

            IniFileIO.SetIniString(strIniFile, strIniSection, "X", this.Location.X.ToString());
            IniFileIO.SetIniString(strIniFile, strIniSection, "Y", this.Location.Y.ToString());
            IniFileIO.SetIniString(strIniFile, strIniSection, "Width", this.Width.ToString());
            IniFileIO.SetIniString(strIniFile, strIniSection, "Height", this.Height.ToString());
        }

        private void FormMyNestCam_Resize(Object sender, EventArgs e)
        {
            // In hide-from-taskbar mode, minimizing hides the form and puts it back on the
            // taskbar, and returning to Normal takes it off the taskbar and shows it again.
            if (bHideFromTaskbar && WindowState == FormWindowState.Minimized && lastFWS != FormWindowState.Minimized)
            {
                this.Visible = false;
                HideAppFromTaskbar(false);
            }

            if (bHideFromTaskbar && WindowState == FormWindowState.Normal && lastFWS != FormWindowState.Normal)
            {
                HideAppFromTaskbar(bHideFromTaskbar);
                this.Visible = true;
            }

            lastFWS = WindowState;
        }

        /// <summary>
        /// Appends one line to the log file in the app data folder when logging is on. The
        /// timestamped prefix holds the time, exe name and run count, and any I/O error is ignored.
        /// </summary>
        private void LogEvent(String strText, Boolean bTimeStamp)
        {
            if ( ! bLogging) { return; }

            try
            {
                String strFile = strOurAppData + "\\MyNestCamLog.txt";
                StreamWriter w = File.AppendText(strFile);
                String strEntry = "";

                if (bTimeStamp)
                    { strEntry = strEntry + DateTime.Now.ToString() + " - " + strOurExe + ".exe " + Program.iAppRunCount.ToString() + " - "; }

                strEntry += strText;

                w.WriteLine(strEntry);
                w.Close();
            }
            catch { }
         }

        /// <summary>
        /// Runs powercfg -requestsoverride hidden and returns true when its output contains
        /// [PROCESS] and this exe name; if it cannot be run, the output stays empty and the result
        /// is false.
        /// </summary>
        private Boolean GetPowerConfigOverrideState()
        {
            String strOut = "";

            try
            {
                Process p = new Process();
                p.StartInfo.FileName = "powercfg.exe";
                p.StartInfo.Arguments = "-requestsoverride";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                p.WaitForExit();
                strOut = p.StandardOutput.ReadToEnd();
                p.Dispose();
             }
            catch { }

            Boolean bOverrideActive = false;
            if (strOut.Contains("[PROCESS]") && strOut.Contains(strOurExe)) { bOverrideActive = true; }

            return bOverrideActive;
        }

        /// <summary>
        /// Changes the override only when it differs from the request, then reads it back, warns on
        /// a mismatch and stores the actual state in bAllowScreenSavers.
        /// </summary>
        private void SetPowerConfigOverrideState(Boolean bOverrideRequested)
        {
            if (GetPowerConfigOverrideState() != bOverrideRequested)
            {
                String strExe = strOurExe + ".exe";
                String strDisplay = "";
                // A request adds the display request type, while clearing passes the process name
                // alone.
                if (bOverrideRequested) { strDisplay = " display"; }

                Process p = new Process();
                p.StartInfo.FileName = "powercfg.exe";
                p.StartInfo.Arguments = "-requestsoverride process " + strExe + strDisplay;
                // The runas verb starts powercfg elevated, which can prompt the user.
                p.StartInfo.Verb = "runas";
                try { p.Start(); p.WaitForExit(); }
                catch (System.ComponentModel.Win32Exception) { }    // elevation declined: the check below reports it
                p.Dispose();
            }

            Boolean bCurOverrideState = GetPowerConfigOverrideState();
            if (bCurOverrideState != bOverrideRequested)
                { MessageBox.Show("Failed to change powercfg requestsoverride state", "Error"); }

            bAllowScreenSavers = bCurOverrideState;
        }
    }
}
