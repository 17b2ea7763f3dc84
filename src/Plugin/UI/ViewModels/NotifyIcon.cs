/*
 * Feeds the tray icon. Title comes from the host configuration, ShowMainForm calls ForceShow on
 * the application, and Exit shuts the application down with code 0.
 */
using Calabash.Common;
using Calabash.UI;
using Calabash.UI.Common;
using System.Reflection;
using System.Windows.Input;

namespace Plugin.UI.ViewModels
{
    [Inject(LifetimeType.InstancePerDependency, typeof(IViewModel), "plugin.window.NotifyIcon")]
    public class NotifyIcon : ViewModel
    {
        private readonly ICalabashApplication application;
        public NotifyIcon(ICalabashApplication application, IApplicationHostConfigure applicationHostConfigure)
        {
            this.application = application;
            Title = applicationHostConfigure.AppTitle;
            ShowMainForm = new CalabashCommand(OnShowMainForm);
            Exit = new CalabashCommand(OnExit);
        }

        /// <summary>
        /// Requires Application.Current to be an App; otherwise the cast yields null and the call
        /// throws.
        /// </summary>
        private void OnShowMainForm(object obj)
        {
            (System.Windows.Application.Current as App).ForceShow();
        }

        private void OnExit(object obj)
        {
            // Any exception raised while shutting down is swallowed, so the tray command never
            // surfaces it.
            try
            {
                application.Shutdown(0);
            }
            catch { }
        }

        [Obfuscation(Exclude = true)]
        public ICommand ShowMainForm { get; }

        [Obfuscation(Exclude = true)]
        public ICommand Exit { get; }

        [Obfuscation(Exclude = true)]
        public string Title { get; }
    }
}
