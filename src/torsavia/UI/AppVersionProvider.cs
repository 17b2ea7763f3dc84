/*
 * Supplies version numbers to the Calabash framework through IVersionProvider. The host version is
 * a fixed value. The core version is read, at construction, from the loaded assembly whose name
 * matches this class's own assembly. Both values are stored in private fields and returned through
 * explicit interface properties, so callers must use the interface to read them.
 */
using System;
using System.Linq;
using System.Reflection;

namespace torsavia.UI
{
    /// <summary>
    /// app版本信息提供者
    /// </summary>
    [Calabash.Common.Inject(Calabash.Common.LifetimeType.Singleton)]
    public class AppVersionProvider : Calabash.Common.IVersionProvider
    {
        /// <summary>
        /// 宿主文件版本
        /// </summary>
        private Version hostFileVersion;

        /// <summary>
        /// 核心文件版本
        /// </summary>
        private Version coreFileVersion;

        public AppVersionProvider(Calabash.Common.IApplicationHostConfigure hostConfigure)
        {
            // Construction fails with an exception when no loaded assembly has the expected name.
            Init(typeof(AppVersionProvider).Assembly.GetName().Name);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="coreAssemblyName"></param>
        private void Init(string coreAssemblyName)
        {
            //平台UI程序集不在具体UI库中，只能写死在这里
            hostFileVersion = new Version("1.0.0.0");

            // The current AppDomain's loaded assemblies are searched by simple name, and the first
            // match is used.
            var coreAssembly = AppDomain.CurrentDomain.GetAssemblies().Where(p => p.GetName().Name == coreAssemblyName).FirstOrDefault();
            if (coreAssembly == null)
            {
                throw new Exception("core assembly not find");
            }
            // The assembly version is used, not the file version attribute.
            coreFileVersion = coreAssembly.GetName().Version;
        }

        #region IVersionProvider interface
        /// <summary>
        /// 宿主文件版本
        /// </summary>
        Version Calabash.Common.IVersionProvider.HostFileVersion
        {
            get
            {
                return hostFileVersion;
            }
        }

        /// <summary>
        /// 核心文件版本
        /// </summary>
        Version Calabash.Common.IVersionProvider.CoreFileVersion
        {
            get
            {
                // Explicit interface implementation: this is readable only through
                // IVersionProvider, which is how Main gets CoreFileVersion.
                return coreFileVersion;
            }
        }
        #endregion
    }
}
