/*
 * Hosts the clock plugin as a WPF application on top of the Plugin.UI base app, which takes the
 * service provider, a logger named "app", the message bus, host configuration and command-line
 * arguments. The base class calls back into this class to create the main window, the tray icon
 * content and its display name. The main window and a second clock display window are both loaded
 * from XAML resources of the injected module. IAppSetting.IsShowMain decides whether the main
 * window is actually shown or kept hidden in the background.
 */
using Autofac;
using Calabash.UI;
using Calabash.UI.Common;
using Plugin.UI;
using System.Windows;
using System.Windows.Controls;
using Calabash.Common;
using clock.Abstract;

namespace clock.UI
{
    /// <summary>
    /// 应用程序入口
    /// </summary>
    [Calabash.Common.Inject(Calabash.Common.LifetimeType.Singleton)]
    internal class App : Plugin.UI.App
    {
        /// <summary>
        /// 模块信息
        /// </summary>
        private readonly ICalabashModule module;

        /// <summary>
        /// app设置
        /// </summary>
        private readonly IAppSetting appSetting;

        /// <summary>
        /// 程序名称
        /// </summary>
        protected override string AppName
        {
            get
            {
                // Fixed display name that the base application reads through the AppName override.
                return "时钟插件控制台";
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <param name="loggerProvider"></param>
        /// <param name="calabashModule"></param>
        /// <param name="appSetting"></param>
        /// <param name="messageBus"></param>
        /// <param name="hostConfigure"></param>
        /// <param name="args"></param>
        public App(Calabash.Common.ICalabashServiceProvider serviceProvider
            , Calabash.Common.ILoggerProvider loggerProvider
            , Calabash.UI.Common.ICalabashModule calabashModule
            , IAppSetting appSetting
            , Calabash.Common.IMessageBus messageBus
            , Calabash.Common.IApplicationHostConfigure hostConfigure
           , Calabash.Common.IAppCommandLineArgs args)
            : base(serviceProvider, loggerProvider.GetLogger("app"), messageBus, hostConfigure, args)
        {
            this.module = calabashModule;
            this.appSetting = appSetting;
        }


        public override bool ShowMainWindow()
        {
            // When the setting says the main window should not be shown, it is hidden rather than
            // left to the base behaviour; with no window created yet there is nothing to hide, so
            // false is returned.
            if (!appSetting.IsShowMain)
            {
                if (MainWindow == null)
                {
                    return false;
                }
                // The window is minimized, marked hidden and then hidden, so it stays out of view
                // and off screen until it is shown again.
                this.MainWindow.WindowState = WindowState.Minimized;
                this.MainWindow.Visibility = Visibility.Hidden;
                this.MainWindow.Hide();
                return true;
            }
            // With IsShowMain true, showing is left entirely to the base implementation.
            return base.ShowMainWindow();
        }

        /// <summary>
        /// app核心应该创建主窗体
        /// </summary>
        /// <returns></returns>
        protected override Window CreateMainFrom()
        {
            // The main window is built from the module's "main.xaml" resource, and "clock.main"
            // names the view model to bind, which matches the key the Main view model is
            // registered under.
            var window = UIHelper.CreateWindow(module, "main.xaml", "clock.main");
            // Cancelling Closing keeps this window alive for the whole run, so closing it only
            // affects visibility and it can be shown again later.
            window.Closing += (o, e) =>
            {
                //取消关闭
                e.Cancel = true;
            };
            // The clock display window from "clock.xaml" is created and shown straight away as a
            // side effect of building the main window, before the main window is returned to the
            // base class.
            UIHelper.CreateWindow(module, "clock.xaml", "clock.show").Show();
            return window;
        }

        /// <summary>
        /// 创建系统托盘图标界面
        /// </summary>
        /// <returns></returns>
        protected override UIElement CreateNotifyIcon()
        {
            // The tray icon content comes from the module's "notifyIcon.xaml", and its DataContext
            // is the view model resolved by the key "clock.notifyicon" through IViewModelFactory.
            var content = module.CreateUIElement("notifyIcon.xaml");
            var viewModelFactory = serviceProvider.GetService<IViewModelFactory>();
            content.DataContext = viewModelFactory.Create("clock.notifyicon");
            return content;
        }
    }
}
