/*
 * Builds the host from this assembly and the two library assemblies, then resolves the clock App
 * and runs it on an STA thread, as WPF requires.
 */
using System;

namespace clock.UI
{
    /// <summary>
    /// 程序入口
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Calabash.ApplicationHost.Build(args, typeof(Program).Assembly, typeof(Plugin.UI.App).Assembly, typeof(torsavia.UI.AppVersionProvider).Assembly)
                .GetService<App>().Run();
        }
    }
}
