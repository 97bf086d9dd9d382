/*
 * Hosts the web panel in a Revit dockable pane and relays its messages to Revit. The first Loaded
 * event builds the WebView2 environment, subscribes OnMessage and navigates. Each message is
 * queued on App.Handler with Deliver as its reply callback before App.Event is raised, or is
 * answered at once when either is missing.
 */
using System;
using System.IO;
using System.Windows.Controls;
using Autodesk.Revit.UI;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Obrorel.Revit
{
    // Revit'in kendi dockable paneli. Arayüz web tarafında; bu sınıf yalnız
    // çekmeceye oturtan ve köprüyü kuran kabuk.
    public class PanelView : UserControl, IDockablePaneProvider
    {
        private readonly WebView2 web = new WebView2();
        /// <summary>
        /// Set before the first await, so a repeated Loaded event cannot start a second
        /// initialisation.
        /// </summary>
        private bool initialised;

        public PanelView()
        {
            Content = web;
            Loaded += delegate { EnsureLoaded(); };
        }

        public void SetupDockablePane(DockablePaneProviderData data)
        {
            data.FrameworkElement = this;
            data.InitialState = new DockablePaneState
            {
                DockPosition = DockPosition.Tabbed,
                TabBehind = DockablePanes.BuiltInDockablePanes.ProjectBrowser,
            };
        }

        public async void EnsureLoaded()
        {
            if (initialised) return;
            initialised = true;

            try
            {
                Content = web;
                // The user data folder lives under Config.DataDir(). The null browser folder and
                // null options use the installed runtime with defaults.
                var env = await CoreWebView2Environment.CreateAsync(
                    null, Path.Combine(Config.DataDir(), "webview2"), null);
                await web.EnsureCoreWebView2Async(env);
                web.CoreWebView2.Settings.IsStatusBarEnabled = false;
                web.CoreWebView2.WebMessageReceived += OnMessage;
                web.CoreWebView2.Navigate(Config.PanelUrl("revit"));
            }
            catch (Exception ex)
            {
                // Clearing the flag lets the next Loaded event retry while the pane shows the
                // error text.
                initialised = false;
                Config.Log("webview: " + ex);
                Content = new TextBlock
                {
                    Text = "WebView2 çalışma zamanı bulunamadı. Microsoft Edge WebView2 Runtime kurun " +
                           "ve Revit'i yeniden başlatın.\n" + ex.Message,
                    TextWrapping = System.Windows.TextWrapping.Wrap,
                    Margin = new System.Windows.Thickness(12),
                };
            }
        }

        private void OnMessage(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // TryGetWebMessageAsString throws when the page posted a non-string value, so the JSON
            // form is used instead.
            string json; try { json = e.TryGetWebMessageAsString(); } catch { json = e.WebMessageAsJson; }

            var handler = App.Handler;
            if (handler == null || App.Event == null)
            {
                // The action callback always throws, and whatever Bridge.Dispatch returns is
                // delivered straight back.
                Deliver(Bridge.Dispatch(json, (action, payload) =>
                    throw new InvalidOperationException("Revit hazır değil")));
                return;
            }

            handler.Enqueue(json, Deliver);
            App.Event.Raise();
        }

        // Yanıtı panelin iş parçacığında web tarafına teslim eder.
        public void Deliver(string replyJson)
        {
            if (!Dispatcher.CheckAccess())
            {
                // A caller on another thread is reposted to the control's dispatcher, and this
                // call returns.
                Dispatcher.BeginInvoke(new System.Action(() => Deliver(replyJson)));
                return;
            }

            try
            {
                web.CoreWebView2?.ExecuteScriptAsync(Bridge.DeliverScript(replyJson));
            }
            catch (Exception ex)
            {
                Config.Log("deliver: " + ex.Message);
            }
        }
    }
}
