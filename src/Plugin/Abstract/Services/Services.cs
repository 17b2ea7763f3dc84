using Plugin.Abstract.Setting;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Abstract.Services
{
    /// <summary>
    /// 日志分发
    /// </summary>
    public interface IAppLogDispatcher
    {
        event EventHandler<IAppLogMessage> OnLog;
    }

    /// <summary>
    /// 日志消息
    /// </summary>
    public interface IAppLogMessage
    {
    }

    /// <summary>
    /// 可显示在界面上的日志
    /// </summary>
    public interface IAppLog4View
    {
        string ToViewString();
    }

    /// <summary>
    /// 系统设置
    /// </summary>
    public interface ISysSettingService
    {
        void SetExitWhenClosedMainWindow(bool exit);
    }

    /// <summary>
    /// 帮助地址配置
    /// </summary>
    public interface IHelpUrlConfigProvider
    {
        Task<IResource> Query();
    }

    /// <summary>
    /// 资源
    /// </summary>
    public interface IResource : IReadOnlyDictionary<string, object>
    {
    }

    /// <summary>
    /// 资源
    /// </summary>
    public class Resource : Dictionary<string, object>, IResource
    {
    }

    /// <summary>
    /// 用户服务
    /// </summary>
    public interface IUserService
    {
        IUser User { get; }

        bool IsLogin { get; }

        event Action<IUser> UserChanged;
    }

    /// <summary>
    /// 消息框
    /// </summary>
    public interface IMessageBoxHelper
    {
    }
}
