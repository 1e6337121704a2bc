// Stand-in browser engine for Mono's WebBrowser control (MONO_BROWSER_ENGINE=webkit). It fetches pages
// over HTTP, parses them into a small element tree (Element.cs) and submits a form when its button is
// clicked. No JavaScript, no drawing. Members that nothing here calls throw NotImplementedException.
using System;
using System.Net;
using System.Threading;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        SynchronizationContext ui;
        Element document;

        /// <summary>
        /// The handle and size are ignored and no view is created, unlike a real engine, which
        /// embeds its view in that window; only the calling thread's synchronization context is
        /// kept, for Show to post to.
        /// </summary>
        public bool Load(IntPtr handle, int width, int height)
        {
            ui = SynchronizationContext.Current;
            return true;
        }

        public IDocument Document { get { return document; } }
        public INavigation Navigation { get { return this; } }

        public void Go(string url)
        {
            if (Uri.IsWellFormedUriString(url, UriKind.Absolute)) Fetch(url, null);
        }

        // GET url, or POST the form data to it; the page is handed over on the UI thread
        internal void Fetch(string url, string formData)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                string html = "";
                try
                {
                    using (WebClient web = new WebClient())
                    {
                        if (formData == null) html = web.DownloadString(url);
                        else
                        {
                            web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                            html = web.UploadString(url, formData);
                        }
                    }
                }
                catch (WebException) { }   // an unreachable page loads empty
                Show(Element.Parse(html, this, url));
            });
        }

        // Mono's control reloads the page whenever it is enabled or disabled, as around a modal dialog:
        // the page stays as it is and loads again from the cache
        public void Reload(ReloadOption option)
        {
            if (document != null) Show(document);
        }

        void Show(Element page)
        {
            // All three load events fire together on the UI thread, after the page is already
            // fetched and parsed; a real engine raises LoadStarted before fetching and the others
            // as loading goes on.
            ui.Post(delegate
            {
                document = page;
                LoadStarted?.Invoke(this, new LoadStartedEventArgs(page.Url, null));
                LoadCommited?.Invoke(this, new LoadCommitedEventArgs(page.Url));
                LoadFinished?.Invoke(this, new LoadFinishedEventArgs(page.Url));
            }, null);
        }

        public void Resize(int width, int height) { }
        public void Activate() { }
        public void Deactivate() { }
        public void FocusOut() { }
        public void Shutdown() { }

        public event AlertEventHandler Alert;
        public event ContextMenuEventHandler ContextMenuShown;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event EventHandler Focus;
        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;
        public event LoadStartedEventHandler LoadStarted;
        public event NavigationRequestedEventHandler NavigationRequested;
        public event ProgressChangedEventHandler ProgressChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event StatusChangedEventHandler StatusChanged;

        public void ExecuteScript(string script) { throw new NotImplementedException(); }
        public void FocusIn(FocusOption focus) { throw new NotImplementedException(); }
        public void Render(byte[] data) { throw new NotImplementedException(); }
        public void Render(string html) { throw new NotImplementedException(); }
        public void Render(string html, string uri, string contentType) { throw new NotImplementedException(); }
        public bool Initialized { get { throw new NotImplementedException(); } }
        public bool Offline { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public IWindow Window { get { throw new NotImplementedException(); } }
        public bool Back() { throw new NotImplementedException(); }
        public bool Forward() { throw new NotImplementedException(); }
        public void Go(int index) { throw new NotImplementedException(); }
        public void Go(int index, bool relative) { throw new NotImplementedException(); }
        public void Go(string url, LoadFlags flags) { throw new NotImplementedException(); }
        public void Home() { throw new NotImplementedException(); }
        public void Reload() { throw new NotImplementedException(); }
        public void Stop() { throw new NotImplementedException(); }
        public bool CanGoBack { get { throw new NotImplementedException(); } }
        public bool CanGoForward { get { throw new NotImplementedException(); } }
        public int HistoryCount { get { throw new NotImplementedException(); } }
    }
}
