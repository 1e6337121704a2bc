// Part of the stand-in browser engine (see WebBrowser.cs): one element of a parsed page, and the page
// itself as the root element. An element answers as its own Owner, so that HtmlElement.InvokeMember("click"),
// which reaches the engine as Owner.InvokeScript("eval ('click()');"), knows the element it clicks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    class Element : IDocument, IElement
    {
        /// <summary>
        /// This stub splits a page into tags with a regex, skipping comments and dropping all text
        /// between tags; a browser engine builds text nodes and runs scripts as well.
        /// </summary>
        static readonly Regex Tag = new Regex(@"<(/?)([A-Za-z][A-Za-z0-9]*)((?:[^>""']|""[^""]*""|'[^']*')*)>");
        static readonly Regex Attribute = new Regex(@"([^\s=/]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?");
        static readonly string[] Empty = { "area", "base", "br", "col", "embed", "hr", "img", "input", "link", "meta", "param", "source", "track", "wbr" };

        readonly string tag;
        readonly Element parent, document;
        readonly List<Element> children = new List<Element>();
        readonly Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        WebBrowser browser;
        string url;

        Element(string tag, Element parent)
        {
            this.tag = tag;
            this.parent = parent;
            document = parent == null ? this : parent.document;
            if (parent != null) parent.children.Add(this);
        }

        internal static Element Parse(string html, WebBrowser browser, string url)
        {
            Element document = new Element("#document", null) { browser = browser, url = url }, open = document;
            foreach (Match m in Tag.Matches(Regex.Replace(html, "<!--.*?-->", "", RegexOptions.Singleline)))
            {
                string name = m.Groups[2].Value.ToLowerInvariant();
                if (m.Groups[1].Value == "/")
                {
                    for (Element e = open; e != document; e = e.parent)
                        if (e.tag == name) { open = e.parent; break; }
                    continue;
                }
                Element element = new Element(name, open);
                foreach (Match a in Attribute.Matches(m.Groups[3].Value))
                    element.attributes[a.Groups[1].Value] = a.Groups[2].Value + a.Groups[3].Value + a.Groups[4].Value;
                if (Array.IndexOf(Empty, name) < 0 && !m.Groups[3].Value.EndsWith("/")) open = element;
            }
            return document;
        }

        IEnumerable<Element> Descendants()
        {
            foreach (Element child in children)
            {
                yield return child;
                foreach (Element descendant in child.Descendants()) yield return descendant;
            }
        }

        public IElement GetElementById(string id) { return Descendants().FirstOrDefault(e => e.GetAttribute("id") == id); }
        public IElementCollection GetElementsByTagName(string name) { return new Elements(Descendants().Where(e => e.tag == name.ToLowerInvariant())); }
        public IElementCollection Children { get { return new Elements(children); } }
        public bool HasAttribute(string name) { return attributes.ContainsKey(name); }
        public string GetAttribute(string name) { string value; return attributes.TryGetValue(name, out value) ? value : ""; }
        public void SetAttribute(string name, string value) { attributes[name] = value; }
        public string Url { get { return document.url; } }
        /// <summary>
        /// Owner is the element itself here, so a click script reaches that element; in the DOM an
        /// element's owner is its document.
        /// </summary>
        public IDocument Owner { get { return this; } }

        public string InvokeScript(string script)
        {
            // Only this one click script is run, and any other script throws
            // NotImplementedException, unlike a browser engine, which evaluates any script it
            // gets.
            if (script != "eval ('click()');") throw new NotImplementedException(script);
            Press();
            return null;
        }

        // a button in a form submits the form's named inputs by POST to its action, else to the page
        void Press()
        {
            Element form = this;
            while (form != null && form.tag != "form") form = form.parent;
            // Only a button inside a form does anything here, while a browser also submits forms
            // from input type=submit and fires the click on any element.
            if (tag != "button" || form == null) return;
            // Only input elements with a name are sent, and the form's method and enctype are not
            // read; a browser encodes a space in such a body as +, this stub as %20.
            string data = string.Join("&", form.Descendants().Where(e => e.tag == "input" && e.HasAttribute("name"))
                .Select(e => Uri.EscapeDataString(e.GetAttribute("name")) + "=" + Uri.EscapeDataString(e.GetAttribute("value"))));
            document.browser.Fetch(new Uri(new Uri(document.url), form.GetAttribute("action")).ToString(), data);
        }

        class Elements : ArrayList, IElementCollection
        {
            public Elements(IEnumerable<Element> elements) : base(elements.ToList()) { }
            IElement IElementCollection.this[int index] { get { return (IElement)base[index]; } set { base[index] = value; } }
            INode INodeList.this[int index] { get { return (INode)base[index]; } set { base[index] = value; } }
        }

        public event EventHandler LoadStopped;
        public event NodeEventHandler Click, DoubleClick, KeyDown, KeyPress, KeyUp, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseOver, MouseUp, OnBlur, OnFocus;

        /// <summary>
        /// From here on, every member throws NotImplementedException, where a browser engine gives
        /// real values.
        /// </summary>
        public IAttribute CreateAttribute(string name) { throw new NotImplementedException(); }
        public IElement CreateElement(string tagName) { throw new NotImplementedException(); }
        public IElement GetElement(int x, int y) { throw new NotImplementedException(); }
        public void Write(string text) { throw new NotImplementedException(); }
        public IElement Active { get { throw new NotImplementedException(); } }
        public string ActiveLinkColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public IElementCollection Anchors { get { throw new NotImplementedException(); } }
        public IElementCollection Applets { get { throw new NotImplementedException(); } }
        public string BackColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public string Background { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public IElement Body { get { throw new NotImplementedException(); } }
        public string Charset { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public string Cookie { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public IDocumentType DocType { get { throw new NotImplementedException(); } }
        public IElement DocumentElement { get { throw new NotImplementedException(); } }
        public string Domain { get { throw new NotImplementedException(); } }
        public string ForeColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public IElementCollection Forms { get { throw new NotImplementedException(); } }
        public IElementCollection Images { get { throw new NotImplementedException(); } }
        public IDOMImplementation Implementation { get { throw new NotImplementedException(); } }
        public string LinkColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public IElementCollection Links { get { throw new NotImplementedException(); } }
        public IStylesheetList Stylesheets { get { throw new NotImplementedException(); } }
        public string Title { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public string VisitedLinkColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public IWindow Window { get { throw new NotImplementedException(); } }
        public IElement AppendChild(IElement child) { throw new NotImplementedException(); }
        public void Blur() { throw new NotImplementedException(); }
        public void Focus() { throw new NotImplementedException(); }
        public void ScrollIntoView(bool alignWithTop) { throw new NotImplementedException(); }
        public IElementCollection All { get { throw new NotImplementedException(); } }
        public int ClientHeight { get { throw new NotImplementedException(); } }
        public int ClientWidth { get { throw new NotImplementedException(); } }
        public System.IO.Stream ContentStream { get { throw new NotImplementedException(); } }
        public bool Disabled { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public string InnerHTML { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public string InnerText { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public int OffsetHeight { get { throw new NotImplementedException(); } }
        public int OffsetLeft { get { throw new NotImplementedException(); } }
        public IElement OffsetParent { get { throw new NotImplementedException(); } }
        public int OffsetTop { get { throw new NotImplementedException(); } }
        public int OffsetWidth { get { throw new NotImplementedException(); } }
        public string OuterHTML { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public string OuterText { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public int ScrollHeight { get { throw new NotImplementedException(); } }
        public int ScrollLeft { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public int ScrollTop { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public int ScrollWidth { get { throw new NotImplementedException(); } }
        public string Style { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public int TabIndex { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public string TagName { get { throw new NotImplementedException(); } }
        public INode AppendChild(INode child) { throw new NotImplementedException(); }
        public void AttachEventHandler(string eventName, Delegate handler) { throw new NotImplementedException(); }
        public void AttachEventHandler(string eventName, EventHandler handler) { throw new NotImplementedException(); }
        public void DetachEventHandler(string eventName, Delegate handler) { throw new NotImplementedException(); }
        public void DetachEventHandler(string eventName, EventHandler handler) { throw new NotImplementedException(); }
        public void FireEvent(string eventName) { throw new NotImplementedException(); }
        public INode InsertBefore(INode newChild, INode refChild) { throw new NotImplementedException(); }
        public INode RemoveChild(INode child) { throw new NotImplementedException(); }
        public INode ReplaceChild(INode newChild, INode oldChild) { throw new NotImplementedException(); }
        public IntPtr AccessibleObject { get { throw new NotImplementedException(); } }
        public IAttributeCollection Attributes { get { throw new NotImplementedException(); } }
        public INodeList ChildNodes { get { throw new NotImplementedException(); } }
        public INode FirstChild { get { throw new NotImplementedException(); } }
        public INode LastChild { get { throw new NotImplementedException(); } }
        public string LocalName { get { throw new NotImplementedException(); } }
        public INode Next { get { throw new NotImplementedException(); } }
        public INode Parent { get { throw new NotImplementedException(); } }
        public INode Previous { get { throw new NotImplementedException(); } }
        public NodeType Type { get { throw new NotImplementedException(); } }
        public string Value { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    }
}
