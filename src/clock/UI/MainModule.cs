/*
 * Describes the plugin's UI module with the fixed id "main" and serves its resources. One inner
 * ManifestResourceApplicationModule, built over this assembly, does all the work. That single
 * instance is stored three times: as itself, as the resource dictionary provider and as the UI
 * element factory. Resources, CreateUIElement and GetStream all forward to it. App uses this
 * module to load "main.xaml", "clock.xaml" and "notifyIcon.xaml".
 */
using Calabash.UI;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace clock.UI
{
    /// <summary>
    /// 模块信息
    /// </summary>
    [Calabash.Common.Inject(Calabash.Common.LifetimeType.Singleton)]
    internal class MainModule : Calabash.UI.Common.ICalabashModule
    {
        /// <summary>
        /// 模块实例
        /// </summary>
        private readonly Internal_ManifestResourceApplicationModule instance;

        /// <summary>
        /// 资源字典提供器
        /// </summary>
        private readonly Calabash.UI.Common.IResourceDictionaryProvider resourceDictionaryProvider;

        /// <summary>
        /// 界面提供器
        /// </summary>
        private readonly Calabash.UI.Common.IUIElementFactory ui_elementFactory;

        /// <summary>
        /// 模块ID
        /// </summary>
        internal const string moduleId = "main";

        /// <summary>
        /// 构造模块
        /// </summary>
        public MainModule(Calabash.Common.ILoggerProvider loggerProvider)
        {
            // The module id and the "resource", "styles" and "view" arguments are passed through
            // to the base ManifestResourceApplicationModule together with this assembly.
            instance = new Internal_ManifestResourceApplicationModule(loggerProvider, moduleId);
            // Both interface fields point at the same object as instance, so the forwarding
            // members below all reach one shared module.
            resourceDictionaryProvider = instance;
            ui_elementFactory = instance;
        }

        /// <summary>
        /// 获取资源字典
        /// </summary>
        public IEnumerable<ResourceDictionary> Resources
        {
            get
            {
                return resourceDictionaryProvider.Resources;
            }
        }

        /// <summary>
        /// 模块ID
        /// </summary>
        public string Id
        {
            get
            {
                // Id and Name both return the same constant, so the module has no separate display
                // name.
                return moduleId;
            }
        }

        /// <summary>
        /// 模块名称
        /// </summary>
        public string Name
        {
            get
            {
                return moduleId;
            }
        }

        /// <summary>
        /// 创建界面元素
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public FrameworkElement CreateUIElement(string resourceName)
        {
            // Builds a framework element from a named resource such as "main.xaml"; App sets or
            // creates its DataContext after this returns.
            return ui_elementFactory.CreateUIElement(resourceName);
        }

        /// <summary>
        /// 获取数据流
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public Stream GetStream(string resourceName)
        {
            // Raw stream access to a named resource of the inner module, with no extra handling
            // here.
            return instance.GetStream(resourceName);
        }

        /// <summary>
        /// 内部模块
        /// </summary>
        private class Internal_ManifestResourceApplicationModule : ManifestResourceApplicationModule, Calabash.UI.Common.IResourceDictionaryProvider, Calabash.UI.Common.IUIElementFactory
        {
            /// <summary>
            /// 初始化
            /// </summary>
            internal Internal_ManifestResourceApplicationModule(Calabash.Common.ILoggerProvider loggerProvider, string moduleId)
                : base(typeof(MainModule).Assembly, moduleId, "resource", "styles", "view")
            { }
        }
    }
}
