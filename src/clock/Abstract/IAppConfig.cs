/*
 * Values filled from the config API; IsReady and Ready tell consumers when they may be read.
 */
using System;

namespace clock.Abstract
{
    /// <summary>
    /// app配置（从配置接口获取）
    /// </summary>
    public interface IAppConfig
    {
        string QQ { get; }

        string QQLink { get; }

        string HelpUrl { get; }

        bool IsReady { get; }

        event EventHandler Ready;
    }
}
