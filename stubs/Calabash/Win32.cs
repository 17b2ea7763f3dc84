// Stand-in for the Calabash application framework (Calabash.Util.Win32), which cannot be had.
// ShellExecute is done with Process.Start through the shell.
using System;
using System.Diagnostics;

namespace Calabash.Util.Win32
{
    /// <summary>
    /// 窗口显示方式
    /// </summary>
    public enum ShowCommands
    {
        SW_SHOWNORMAL = 1
    }

    /// <summary>
    /// Win32 帮助
    /// </summary>
    public static class Win32Helper
    {
        /// <summary>
        /// 用外壳程序以给定动作打开文件或网址
        /// </summary>
        public static void ShellExecute(IntPtr hwnd, string operation, string file, string parameters, string directory, ShowCommands showCommand)
        {
            Process.Start(new ProcessStartInfo(file)
            {
                UseShellExecute = true,
                Verb = operation,
                Arguments = parameters ?? "",
                WorkingDirectory = directory ?? ""
            });
        }
    }
}
