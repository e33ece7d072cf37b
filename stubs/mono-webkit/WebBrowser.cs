// Stand-in for the browser engine that Mono's WebBrowser loads when MONO_BROWSER_ENGINE=webkit.
// It draws nothing: Navigation.Go fetches the address in the background, follows its redirects
// and raises the load events on the calling thread; Document gives the final address and the
// text of the page's body. Every other member throws NotSupportedException.
using System;
using System.IO;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
#pragma warning disable 67
    public class WebBrowser : IWebBrowser
    {
        string url = "about:blank", text = "";

        /// <summary>
        /// Load always reports success, and Shutdown, Resize, focus and activation calls do
        /// nothing, because nothing is drawn.
        /// </summary>
        public bool Load(IntPtr handle, int width, int height) { return true; }
        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) { throw new NotSupportedException(); }
        public void Render(string html) { throw new NotSupportedException(); }
        public void Render(string html, string uri, string contentType) { throw new NotSupportedException(); }
        public void ExecuteScript(string script) { throw new NotSupportedException(); }
        public bool Initialized { get { throw new NotSupportedException(); } }
        public IWindow Window { get { throw new NotSupportedException(); } }
        public bool Offline { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

        public IDocument Document
        {
            get
            {
                IElement body = Stub<IElement>.Make(name => name == "get_InnerText" ? text : Stub<IElement>.Unsupported);
                return Stub<IDocument>.Make(name => name == "get_Url" ? url : name == "get_Body" ? body : Stub<IDocument>.Unsupported);
            }
        }

        public INavigation Navigation
        {
            // Mono's WebBrowser reloads whenever it is shown; a page that is not drawn needs nothing.
            get { return Stub<INavigation>.Make((name, args) => name == "Go" && args.Length == 1 && args[0] is string ? Go((string)args[0]) : name == "Reload" ? null : Stub<INavigation>.Unsupported); }
        }

        // Fetches the address in the background, as a browser does, following redirects by hand:
        // each Location is resolved against the current address and keeps its #fragment. The
        // load events come back on the calling thread.
        object Go(string address)
        {
            SynchronizationContext caller = SynchronizationContext.Current ?? new SynchronizationContext();
            ThreadPool.QueueUserWorkItem(delegate
            {
                string body;
                Uri final = Fetch(new Uri(address), out body);
                caller.Post(delegate { Finish(final.ToString(), body); }, null);
            });
            return null;
        }

        /// <summary>
        /// Only HTTP 3xx responses that carry a Location header are followed, at most 20 times. A
        /// browser also follows meta refresh and script redirects, which this stub does not.
        /// </summary>
        static Uri Fetch(Uri current, out string body)
        {
            body = "";
            try
            {
                for (int hops = 0; hops < 20; hops++)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(current);
                    request.AllowAutoRedirect = false;
                    using (HttpWebResponse response = Response(request))
                    {
                        string location = response.Headers["Location"];
                        if ((int)response.StatusCode / 100 != 3 || location == null)
                        {
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                                body = BodyText(reader.ReadToEnd());
                            break;
                        }
                        Uri next = new Uri(current, location);
                        current = next.Fragment == "" && current.Fragment != "" ? new Uri(next.GetLeftPart(UriPartial.Query) + current.Fragment) : next;
                    }
                }
            }
            catch (WebException)
            {
                body = "";
            }
            return current;
        }

        /// <summary>
        /// LoadStarted, LoadCommited and LoadFinished are raised together after the fetch is over,
        /// all with the final address after redirects. A browser raises LoadStarted as navigation
        /// begins, before any response. ProgressChanged is never raised.
        /// </summary>
        void Finish(string address, string body)
        {
            url = address;
            text = body;
            if (LoadStarted != null)
                LoadStarted(this, new LoadStartedEventArgs(url, ""));
            if (LoadCommited != null)
                LoadCommited(this, new LoadCommitedEventArgs(url));
            if (LoadFinished != null)
                LoadFinished(this, new LoadFinishedEventArgs(url));
        }

        static HttpWebResponse Response(HttpWebRequest request)
        {
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                if (e.Response == null)
                    throw;
                return (HttpWebResponse)e.Response;
            }
        }

        // The text of the page's body, tags stripped.
        static string BodyText(string html)
        {
            Match body = Regex.Match(html, @"<body[^>]*>(.*?)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            string inner = body.Success ? body.Groups[1].Value : html;
            return WebUtility.HtmlDecode(Regex.Replace(inner, "<[^>]*>", "")).Trim();
        }

        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event Mono.WebBrowser.ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;
    }
#pragma warning restore 67

    // A DOM object of interface T that answers the few members the page needs and throws
    // NotSupportedException for the rest.
    class Stub<T> : RealProxy
    {
        public static readonly object Unsupported = new object();
        readonly Func<string, object[], object> answer;

        Stub(Func<string, object[], object> answer) : base(typeof(T))
        {
            this.answer = answer;
        }

        public static T Make(Func<string, object> answer)
        {
            return Make((name, args) => answer(name));
        }

        public static T Make(Func<string, object[], object> answer)
        {
            return (T)new Stub<T>(answer).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage message)
        {
            IMethodCallMessage call = (IMethodCallMessage)message;
            object result = call.MethodName == "GetHashCode" ? GetHashCode() : call.MethodName == "Equals" ? (object)ReferenceEquals(GetTransparentProxy(), call.InArgs[0]) : answer(call.MethodName, call.InArgs);
            if (result == Unsupported)
                return new ReturnMessage(new NotSupportedException(typeof(T).Name + "." + call.MethodName), call);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
