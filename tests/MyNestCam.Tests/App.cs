using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MyNestCam;
using Xunit;

namespace MyNestCam.Tests
{
    // FormMyNestCam run as Program runs it, with HOME and the app data folder in a new temporary folder,
    // the stand-in browser engine and stubs/ on PATH
    sealed class App : IDisposable
    {
        public static readonly String Section = Path.GetFileNameWithoutExtension(Application.ExecutablePath) + "0";
        static readonly MethodInfo WndProc = typeof(FormMyNestCam).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);

        // Mono's WinForms posts to the UI thread through a control of the first thread that used it,
        // so every window of the tests runs on this one thread, in turn
        static readonly BlockingCollection<Action> uiWork = new BlockingCollection<Action>();

        public readonly String Dir;
        public FormMyNestCam Form;
        ManualResetEventSlim done;
        IAsyncResult sent;

        static App()
        {
            String stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            Thread ui = new Thread(() => { foreach (Action work in uiWork.GetConsumingEnumerable()) { work(); } }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
        }

        // ini: the lines of the program's section
        public App(params String[] ini)
        {
            String home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Dir = Path.Combine(home, ".config", "MyNestCam");
            Directory.CreateDirectory(Dir);
            File.WriteAllLines(IniFile, new[] { "[" + Section + "]" }.Concat(ini));
            Start();
        }

        public String IniFile { get { return Path.Combine(Dir, "MyNestCam.ini"); } }

        // the key's value in the INI file, null when it isn't there
        public String Ini(String key)
        {
            String line = File.ReadAllLines(IniFile).FirstOrDefault(l => l.StartsWith(key + "="));
            return line == null ? null : line.Substring(key.Length + 1);
        }

        public void Start()
        {
            ManualResetEventSlim shown = new ManualResetEventSlim();
            ManualResetEventSlim closed = done = new ManualResetEventSlim();
            uiWork.Add(() =>
            {
                Form = new FormMyNestCam();
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
                closed.Set();
            });
            Assert.True(shown.Wait(30000), "the window did not open");
        }

        public T Do<T>(Func<T> f) { return (T)Form.Invoke(f); }
        public void Do(Action a) { Form.Invoke(a); }

        // a message to the form's WndProc, as Windows sends it; it returns at once, since a dialog may open,
        // and Done waits until the form has handled it
        public void Send(Int32 msg, Int32 wParam)
        {
            sent = Form.BeginInvoke((Action)(() => WndProc.Invoke(Form, new object[] { Message.Create(Form.Handle, msg, (IntPtr)wParam, IntPtr.Zero) })));
        }

        public void SysCommand(Int32 command) { Send(0x112, command); }

        public void Done() { Assert.True(sent.AsyncWaitHandle.WaitOne(20000), "the message was not handled"); }

        public T Field<T>(String name)
        {
            return Do(() => (T)typeof(FormMyNestCam).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form));
        }

        public void SetField(String name, Object value)
        {
            Do(() => typeof(FormMyNestCam).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Form, value));
        }

        public T WaitForDialog<T>() where T : Form
        {
            T dialog = null;
            WaitUntil(() => (dialog = Do(() => Application.OpenForms.OfType<T>().FirstOrDefault())) != null);
            return dialog;
        }

        // the Settings dialog, opened from the system menu
        public Settings OpenSettings()
        {
            SysCommand(0x8102);
            return WaitForDialog<Settings>();
        }

        // presses a dialog's OK or Cancel button and waits until the form has done what follows
        public void Press(IButtonControl button)
        {
            Do(() => button.PerformClick());
            Done();
        }

        // the text of the open message box, which it then closes
        public String TakeMessage()
        {
            Form box = null;
            WaitUntil(() => (box = Do(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm"))) != null);
            return Do(() => { box.Close(); return (String)box.GetType().GetProperty("UIAMessage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box); });
        }

        public Boolean Closed { get { return done.IsSet; } }

        public void Close()
        {
            Dispose();
            Assert.True(Closed, "the window did not close");
        }

        public void Dispose()
        {
            if (!Closed) { Form.BeginInvoke((Action)Form.Close); }
            done.Wait(10000);
        }

        public static void WaitUntil(Func<Boolean> condition, Int32 seconds = 20)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(100);
            }
        }
    }

    // the stand-in camera page server from stubs/, on a free port, and what it prints
    sealed class Server : IDisposable
    {
        public readonly String Url;
        readonly List<String> lines = new List<String>();
        readonly Process process;

        public Server(String password)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Int32 port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            process = Process.Start(new ProcessStartInfo("mono", "PageServer.exe " + port + " " + password)
                { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
            process.OutputDataReceived += (s, e) => { lock (lines) { if (e.Data != null) lines.Add(e.Data); } };
            process.BeginOutputReadLine();
            App.WaitUntil(() => Count("listening") == 1);
        }

        public Int32 Count(String start)
        {
            lock (lines) { return lines.Count(l => l.StartsWith(start)); }
        }

        public void Dispose() { process.Kill(); }
    }
}
