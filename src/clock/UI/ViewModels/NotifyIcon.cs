/*
 * View model behind the tray icon, exposing two commands. One brings the main window forward
 * through the App's ForceShow. The other shuts the application down with exit code 0.
 */
using Calabash.Common;
using Calabash.UI;
using Calabash.UI.Common;
using System.Reflection;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace clock.UI.ViewModels
{
    [Inject(LifetimeType.InstancePerDependency, typeof(IViewModel), "clock.notifyicon")]
    public class NotifyIcon : Calabash.UI.ViewModel
    {
        private readonly IMessageBus messageBus;
        private readonly ICalabashApplication application;

        public NotifyIcon(IMessageBus messageBus, ICalabashApplication application)
        {
            this.messageBus = messageBus;
            this.application = application;

            ShowMainForm = new CalabashCommand(OnShowMainForm);
            Exit = new CalabashCommand(OnExit);
        }

        private void OnShowMainForm(object obj)
        {
            (Application.Current as App).ForceShow();
        }

        private void OnExit(object obj)
        {
            try
            {
                // Any exception from shutdown is swallowed, so the tray command never throws.
                application.Shutdown(0);
            }
            catch { }
        }

        [Obfuscation(Exclude = true)]
        public ICommand ShowMainForm { get; }

        [Obfuscation(Exclude = true)]
        public ICommand Exit { get; }
    }
}
