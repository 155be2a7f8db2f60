// Stand-in for a browser engine, which Debian's Mono lacks: not a renderer. Mono's WebBrowser
// loads it when MONO_BROWSER_ENGINE=webkit. Each page is a new empty document whose body keeps
// the HTML it is given; the body's text, tags left out, is shown in a Label. Everything else
// throws NotImplementedException, or does nothing where Mono's WebBrowser calls it in passing.
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        Label view;
        Document document;

        /// <summary>
        /// A Label is put on the host control and width and height are ignored, unlike a real
        /// engine, which creates a native view of that size.
        /// </summary>
        public bool Load(IntPtr handle, int width, int height)
        {
            view = new Label();
            view.Dock = DockStyle.Fill;
            view.BackColor = System.Drawing.Color.White;
            Control.FromHandle(handle).Controls.Add(view);
            return true;
        }

        /// <summary>
        /// The url is never fetched. Each call swaps in a fresh empty document and raises started,
        /// committed and finished at once, where a real engine raises them as the page actually
        /// loads.
        /// </summary>
        public void Go(string url)
        {
            LoadStartedEventArgs started = new LoadStartedEventArgs(url, "");
            if (LoadStarted != null) LoadStarted(this, started);
            if (started.Cancel) return;
            document = new Document(new Body(view));
            view.Text = "";
            if (LoadCommited != null) LoadCommited(this, new LoadCommitedEventArgs(url));
            if (LoadFinished != null) LoadFinished(this, new LoadFinishedEventArgs(url));
        }

        public IDocument Document { get { return document; } }
        public INavigation Navigation { get { return this; } }
        /// <summary>
        /// Becomes true as soon as Load has run once, with no engine behind it.
        /// </summary>
        public bool Initialized { get { return view != null; } }

        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;

        public void Resize(int width, int height) { }
        public void Activate() { }
        public void Deactivate() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Shutdown() { }
        /// <summary>
        /// Does nothing here, while the argument-less Reload below throws, unlike a real engine,
        /// where both reload the page.
        /// </summary>
        public void Reload(ReloadOption option) { }

        /// <summary>
        /// Handlers added to these events are discarded, so none of them is ever raised, unlike a
        /// real engine.
        /// </summary>
        public event AlertEventHandler Alert { add { } remove { } }
        public event ContextMenuEventHandler ContextMenuShown { add { } remove { } }
        public event CreateNewWindowEventHandler CreateNewWindow { add { } remove { } }
        public event EventHandler Focus { add { } remove { } }
        public event NodeEventHandler KeyDown { add { } remove { } }
        public event NodeEventHandler KeyPress { add { } remove { } }
        public event NodeEventHandler KeyUp { add { } remove { } }
        public event NodeEventHandler MouseClick { add { } remove { } }
        public event NodeEventHandler MouseDoubleClick { add { } remove { } }
        public event NodeEventHandler MouseDown { add { } remove { } }
        public event NodeEventHandler MouseEnter { add { } remove { } }
        public event NodeEventHandler MouseLeave { add { } remove { } }
        public event NodeEventHandler MouseMove { add { } remove { } }
        public event NodeEventHandler MouseUp { add { } remove { } }
        public event NavigationRequestedEventHandler NavigationRequested { add { } remove { } }
        public event ProgressChangedEventHandler ProgressChanged { add { } remove { } }
        public event SecurityChangedEventHandler SecurityChanged { add { } remove { } }
        public event StatusChangedEventHandler StatusChanged { add { } remove { } }

        public void ExecuteScript(string script) { throw new NotImplementedException(); }
        public void Render(byte[] data) { throw new NotImplementedException(); }
        public void Render(string html) { throw new NotImplementedException(); }
        public void Render(string html, string uri, string contentType) { throw new NotImplementedException(); }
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

    class Body : Node, IElement
    {
        Label view;
        string html = "";

        public Body(Label view)
        {
            this.view = view;
        }

        public string InnerHTML
        {
            get { return html; }
            set
            {
                html = value;
                // Tags are stripped with a regex only, so entities stay encoded and script or
                // style text is shown. The getter returns the string exactly as it was set, unlike
                // a real DOM, which parses and reserializes it.
                view.Text = Regex.Replace(value, "<[^>]*>", "");
            }
        }

        public IElement AppendChild(IElement child) { throw new NotImplementedException(); }
        public void Blur() { throw new NotImplementedException(); }
        public void Focus() { throw new NotImplementedException(); }
        public string GetAttribute(string name) { throw new NotImplementedException(); }
        public IElementCollection GetElementsByTagName(string id) { throw new NotImplementedException(); }
        public bool HasAttribute(string name) { throw new NotImplementedException(); }
        public void ScrollIntoView(bool alignWithTop) { throw new NotImplementedException(); }
        public void SetAttribute(string name, string value) { throw new NotImplementedException(); }
        public IElementCollection All { get { throw new NotImplementedException(); } }
        public IElementCollection Children { get { throw new NotImplementedException(); } }
        public int ClientHeight { get { throw new NotImplementedException(); } }
        public int ClientWidth { get { throw new NotImplementedException(); } }
        public System.IO.Stream ContentStream { get { throw new NotImplementedException(); } }
        public bool Disabled { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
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
    }

    class Document : Node, IDocument
    {
        IElement body;

        public Document(IElement body)
        {
            this.body = body;
        }

        /// <summary>
        /// The same body object is kept for the document's whole life, so text written to it stays
        /// until the next Go.
        /// </summary>
        public IElement Body { get { return body; } }

        public IAttribute CreateAttribute(string name) { throw new NotImplementedException(); }
        public IElement CreateElement(string tagName) { throw new NotImplementedException(); }
        public IElement GetElement(int x, int y) { throw new NotImplementedException(); }
        public IElement GetElementById(string id) { throw new NotImplementedException(); }
        public IElementCollection GetElementsByTagName(string id) { throw new NotImplementedException(); }
        public string InvokeScript(string script) { throw new NotImplementedException(); }
        public void Write(string text) { throw new NotImplementedException(); }
        public IElement Active { get { throw new NotImplementedException(); } }
        public string ActiveLinkColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public IElementCollection Anchors { get { throw new NotImplementedException(); } }
        public IElementCollection Applets { get { throw new NotImplementedException(); } }
        public string BackColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public string Background { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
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
        public string Url { get { throw new NotImplementedException(); } }
        public string VisitedLinkColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public IWindow Window { get { throw new NotImplementedException(); } }
        /// <summary>
        /// LoadStopped never fires, unlike a real engine's document.
        /// </summary>
        public event EventHandler LoadStopped { add { } remove { } }
    }

    class Node : INode
    {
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
        public IDocument Owner { get { throw new NotImplementedException(); } }
        public INode Parent { get { throw new NotImplementedException(); } }
        public INode Previous { get { throw new NotImplementedException(); } }
        public NodeType Type { get { throw new NotImplementedException(); } }
        public string Value { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public event NodeEventHandler Click { add { } remove { } }
        public event NodeEventHandler DoubleClick { add { } remove { } }
        public event NodeEventHandler KeyDown { add { } remove { } }
        public event NodeEventHandler KeyPress { add { } remove { } }
        public event NodeEventHandler KeyUp { add { } remove { } }
        public event NodeEventHandler MouseDown { add { } remove { } }
        public event NodeEventHandler MouseEnter { add { } remove { } }
        public event NodeEventHandler MouseLeave { add { } remove { } }
        public event NodeEventHandler MouseMove { add { } remove { } }
        public event NodeEventHandler MouseOver { add { } remove { } }
        public event NodeEventHandler MouseUp { add { } remove { } }
        public event NodeEventHandler OnBlur { add { } remove { } }
        public event NodeEventHandler OnFocus { add { } remove { } }
    }
}
