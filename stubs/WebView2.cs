// Stand-ins for Microsoft.Web.WebView2, whose control needs the Edge WebView2 runtime, a Windows renderer that
// these machines lack, and for WebView2.DevTools.Dom, which no registry serves here: a plain control that holds
// the current page and shows its text, and a context that reads that page.
using Microsoft.Web.WebView2.Core;
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2PreferredColorScheme { Auto, Light, Dark }

    public class CoreWebView2Profile
    {
        public CoreWebView2PreferredColorScheme PreferredColorScheme { get; set; }
    }

    public class CoreWebView2
    {
        public CoreWebView2Profile Profile { get; } = new CoreWebView2Profile();
    }

    public class CoreWebView2Environment { }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Label
    {
        Uri source;

        public WebView2()
        {
            BackColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// The current page's HTML.
        /// </summary>
        public string Html { get; private set; } = "";
        public CoreWebView2 CoreWebView2 { get; private set; }
        public event EventHandler NavigationCompleted;

        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment)
        {
            CoreWebView2 = CoreWebView2 ?? new CoreWebView2();
            return Task.CompletedTask;
        }

        public void NavigateToString(string html)
        {
            Html = html;
            Text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " ")).Trim();
            NavigationCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Setting it loads the page of a file or http URL.
        /// </summary>
        public Uri Source
        {
            get => source;
            set
            {
                source = value;
                using (var client = new WebClient())
                    NavigateToString(value.IsFile ? File.ReadAllText(value.LocalPath) : client.DownloadString(value));
            }
        }
    }
}

namespace WebView2.DevTools.Dom
{
    public class WebView2DevToolsContext
    {
        readonly Microsoft.Web.WebView2.WinForms.WebView2 webView;

        public WebView2DevToolsContext(Microsoft.Web.WebView2.WinForms.WebView2 webView)
        {
            this.webView = webView;
        }

        public Task<string> GetSourceAsync() => Task.FromResult(webView.Html);

        /// <summary>
        /// The stand-in loads each page at once, so its DOM is ready when this is called.
        /// </summary>
        public Task OnDomReadyAsync(Func<Task> callback) => callback();

        /// <summary>
        /// The stand-in holds no connection to release.
        /// </summary>
        public Task DisposeAsync() => Task.CompletedTask;
    }
}
