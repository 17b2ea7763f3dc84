/*
 * Collects log lines pushed by an app-log dispatcher into a bounded, bindable list, and lets the
 * view show, hide or clear that list. The constructor subscribes to OnLog. Each message that is an
 * IAppLog4View is formatted with ToViewString on the UI thread and appended. The Show flag starts
 * from an environment variable and is flipped by the ShowLog command.
 */
using Calabash.Common;
using Calabash.UI;
using Plugin.Abstract.ViewModels;
using Plugin.Abstract.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Calabash.UI.Common;
using Plugin.Common;

namespace Plugin.UI.ViewModels
{
    [Inject(LifetimeType.InstancePerDependency, typeof(IViewModel), "plugin.view.AppLog")]
    internal class AppLog : ViewModel, IAppLog
    {
        private readonly ILogger logger;
        private readonly IAppLogDispatcher appLogDispatcher;
        private bool show = true;

        [Obfuscation(Exclude = true)]
        public bool Show
        {
            get => show;
            set
            {
                show = value;
                TriggerPropertyChanged(nameof(Show));
            }
        }

        [Obfuscation(Exclude = true)]
        public ICommand ShowLog { get; }

        /// <summary>
        /// 下级守护进程的日志
        /// </summary>
        private readonly ObservableCollection<string> daemonLogs = new ObservableCollection<string>();

        /// <summary>
        /// 守护进程相关的信息
        /// </summary>
        [Obfuscation(Exclude = true)]
        public IEnumerable<string> Logs => daemonLogs;

        [Obfuscation(Exclude = true)]
        public ICommand Clear { get; }

        public AppLog(ILoggerProvider loggerProvider,
            IAppLogDispatcher appLogDispatcher)
        {
            logger = loggerProvider.GetLogger("DeamonLog");
            this.appLogDispatcher = appLogDispatcher;

            string logDefaultShow = Environment.GetEnvironmentVariable(EnviormentVariableKeys.LogDefaultShow);
            // Only a case-insensitive "false" hides the panel at start. An unset, empty or other
            // value keeps it shown.
            if (!string.IsNullOrEmpty(logDefaultShow) && logDefaultShow.ToLower().Equals("false"))
            {
                show = false;
            }

            this.appLogDispatcher.OnLog += OnLogHandler;
            ShowLog = new CalabashCommand(OnShowLog);
            Clear = new CalabashCommand(OnClear);
        }

        private void OnLogHandler(object sender, IAppLogMessage e)
        {
            if (e is IAppLog4View log)
            {
                // BeginInvoke queues the append on the UI thread, which owns the bound
                // ObservableCollection. With no current application, the message is dropped.
                System.Windows.Application.Current?.Dispatcher?.BeginInvoke(() =>
                {
                    var view = log.ToViewString();
                    // Trimming runs before the add, so the list tops out at 2001 entries. At 2001,
                    // the oldest entry is removed and one is added.
                    if (daemonLogs.Count > 2000)
                    {
                        daemonLogs.RemoveAt(0);
                    }

                    daemonLogs.Add(view);
                });
            }
        }

        private void OnClear(object obj)
        {
            daemonLogs.Clear();
        }

        private void OnShowLog(object obj)
        {
            Show = !show;
        }

    }
}
