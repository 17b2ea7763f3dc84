/*
 * Tray-resident WPF base application for plugin consoles. The constructor keeps the service
 * provider and switches to explicit shutdown. OnStartup then merges every resource dictionary the
 * registered providers give, builds the tray icon through the subclass and shows the main window.
 * The main window is created lazily and only once, by EnsureMainWindow, from the subclass's
 * CreateMainFrom and titled with AppName, so ShowMainWindow and ForceShow can be called in any
 * order. OnExit disposes the tray icon.
 */
using Calabash.Common;
using Calabash.UI.Common;
using H.NotifyIcon;
using System.Collections.Generic;
using System.Windows;

namespace Plugin.UI
{
    /// <summary>
    /// 插件控制台应用程序基类
    /// </summary>
    public abstract class App : Application, ICalabashApplication
    {
        /// <summary>
        /// 服务提供器
        /// </summary>
        protected readonly ICalabashServiceProvider serviceProvider;

        /// <summary>
        /// 系统托盘图标
        /// </summary>
        private TaskbarIcon notifyIcon;

        /// <summary>
        /// 初始化
        /// </summary>
        protected App(ICalabashServiceProvider serviceProvider, ILogger logger, IMessageBus messageBus, IApplicationHostConfigure hostConfigure, IAppCommandLineArgs args)
        {
            // Kept for OnStartup, which resolves the resource dictionary providers through it.
            this.serviceProvider = serviceProvider;
            // 只能通过托盘的退出关闭程序
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }

        /// <summary>
        /// 程序名称
        /// </summary>
        protected abstract string AppName { get; }

        /// <summary>
        /// 创建主窗体
        /// </summary>
        protected abstract Window CreateMainFrom();

        /// <summary>
        /// 创建系统托盘图标界面
        /// </summary>
        protected abstract UIElement CreateNotifyIcon();

        /// <summary>
        /// 启动：合并资源字典，创建托盘图标，显示主界面
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // The base call raises the Startup event before any resources or windows exist.
            base.OnStartup(e);
            // All IResourceDictionaryProvider registrations come back as one sequence.
            // Dictionaries are merged before the main window is created, so its resource lookups
            // find them. For a duplicate key, the later merged dictionary wins.
            foreach (var provider in serviceProvider.GetService<IEnumerable<IResourceDictionaryProvider>>())
            {
                foreach (var dictionary in provider.Resources)
                {
                    Resources.MergedDictionaries.Add(dictionary);
                }
            }
            // The subclass must return a TaskbarIcon, or this cast throws InvalidCastException.
            notifyIcon = (TaskbarIcon)CreateNotifyIcon();
            // The icon is held only in a field and never placed in a window, so it is created in
            // the tray explicitly.
            notifyIcon.ForceCreate(false);
            // Virtual, so a subclass override decides what startup shows.
            ShowMainWindow();
        }

        /// <summary>
        /// 退出时释放托盘图标
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            // notifyIcon is still null if startup ended before the icon was created.
            notifyIcon?.Dispose();
            base.OnExit(e);
        }

        /// <summary>
        /// 显示主界面（只创建一次）
        /// </summary>
        public virtual bool ShowMainWindow()
        {
            EnsureMainWindow();
            // Activate after Show brings an already open window to the front; the method always
            // reports true.
            MainWindow.Show();
            MainWindow.Activate();
            return true;
        }

        /// <summary>
        /// 无论设置如何都显示主界面
        /// </summary>
        public void ForceShow()
        {
            EnsureMainWindow();
            // Show alone leaves a minimized window minimized, so its state is restored first.
            if (MainWindow.WindowState == WindowState.Minimized)
            {
                MainWindow.WindowState = WindowState.Normal;
            }
            MainWindow.Show();
            MainWindow.Activate();
        }

        /// <summary>
        /// 创建主窗体
        /// </summary>
        private void EnsureMainWindow()
        {
            // WPF sets MainWindow to the first Window instantiated, so this check creates the main
            // form only while no other window has been made.
            if (MainWindow == null)
            {
                MainWindow = CreateMainFrom();
                // Overrides whatever title the subclass window had.
                MainWindow.Title = AppName;
            }
        }
    }
}
