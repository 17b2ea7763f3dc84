/*
 * Provides application-wide resource dictionaries by delegating to a
 * ManifestResourceDictionariesProvider. That provider is built over this plugin's own assembly
 * with the "resource" and "styles" arguments. The nested subclass exists only to pass those fixed
 * arguments to the base constructor and to expose the result as IResourceDictionaryProvider.
 */
using Calabash.UI;
using Calabash.UI.Common;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

namespace clock.UI
{
    /// <summary>
    /// 资源字典信息提供器（全局资源）
    /// </summary>
    [Calabash.Common.Inject(Calabash.Common.LifetimeType.Singleton)]
    internal class GlobalResourceDictionariesProvider : Calabash.UI.Common.IResourceDictionaryProvider
    {
        /// <summary>
        /// 内部提供器
        /// </summary>
        private readonly IResourceDictionaryProvider internal_provider;

        /// <summary>
        /// 获取资源字典
        /// </summary>
        public IEnumerable<ResourceDictionary> Resources
        {
            get
            {
                // Each read is forwarded to the inner manifest provider, so this class holds no
                // dictionaries of its own.
                return internal_provider.Resources;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public GlobalResourceDictionariesProvider()
        {
            // The inner provider is created once, in the constructor, and kept for the lifetime of
            // this singleton.
            internal_provider = new Internal_ManifestResourceDictionariesProvider();
        }

        /// <summary>
        /// 内部资源字典信息提供器
        /// </summary>
        private class Internal_ManifestResourceDictionariesProvider : ManifestResourceDictionariesProvider, IResourceDictionaryProvider
        {
            /// <summary>
            /// 初始化
            /// </summary>
            internal Internal_ManifestResourceDictionariesProvider()
                : base(new Assembly[] { typeof(GlobalResourceDictionariesProvider).Assembly }, "resource", "styles")
            { }
        }
    }
}
