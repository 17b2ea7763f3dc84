namespace Plugin.Common
{
    /// <summary>
    /// 环境变量名
    /// </summary>
    public static class EnviormentVariableKeys
    {
        /// <summary>
        /// 日志面板默认是否显示
        /// </summary>
        public const string LogDefaultShow = "PLUGIN_LOG_DEFAULT_SHOW";
    }
}
