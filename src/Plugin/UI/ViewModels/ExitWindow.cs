/*
 * Handles the choice offered when the main window is closed: quit the application or hide it to
 * the tray. OK reads Action as a key of Actions and stores the choice through the settings service
 * when Remember is set. It then closes this dialog and either shuts down or hides the main window.
 * Cancel only closes the dialog.
 */
using Calabash.Common;
using Calabash.UI;
using Calabash.UI.Common;
using Plugin.Abstract.Services;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Plugin.UI.ViewModels
{
    [Inject(LifetimeType.InstancePerDependency, typeof(IViewModel), "plugin.window.ExitWindow")]
    internal class ExitWindow : ViewModel, IWindowViewModel
    {
        private readonly ILogger logger;
        private readonly ICalabashApplication application;
        private readonly ISysSettingService sysSettingService;
        private Window window;

        [Obfuscation(Exclude = true)]
        public bool Remember { get; set; }

        [Obfuscation(Exclude = true)]
        public ICommand OK { get; }

        [Obfuscation(Exclude = true)]
        public ICommand Cancel { get; }

        /// <summary>
        /// Keys are the values Action takes: 0 quits and 1 hides the main window.
        /// </summary>
        private readonly Dictionary<int, string> actions = new Dictionary<int, string>
        {
            { 0, "退出应用" },
            { 1, "最小化到托盘" }
        };

        [Obfuscation(Exclude = true)]
        public IReadOnlyDictionary<int, string> Actions { get => actions; }

        [Obfuscation(Exclude = true)]
        public int Action { get; set; }

        public Window OwnerWindow { set => window = value; }

        public ExitWindow(ILoggerProvider loggerProvider,
            ICalabashApplication application,
            ISysSettingService sysSettingService)
        {
            this.logger = loggerProvider.GetLogger(GetType().Name);
            this.application = application;
            this.sysSettingService = sysSettingService;
            // Preselects hiding to the tray.
            Action = 1;
            OK = new CalabashCommand(OKHandler);
            Cancel = new CalabashCommand(CancelHandler);
        }

        private void OKHandler(object obj)
        {
            // Any value other than 0 is treated as hiding.
            bool isExit = Action == 0;
            if (Remember)
            {
                sysSettingService.SetExitWhenClosedMainWindow(isExit);
            }
            // OwnerWindow must be set before OK runs, and the dialog closes before the shutdown or
            // hide.
            window.Close();

            if (isExit)
            {
                application.Shutdown(0);
            }
            else
            {
                System.Windows.Application.Current.MainWindow.Hide();
            }
        }

        private void CancelHandler(object obj)
        {
            window.Close();
        }
    }
}
