namespace Plugin.Abstract.ViewModels
{
    /// <summary>
    /// 日志
    /// </summary>
    public interface IAppLog
    {
    }

    /// <summary>
    /// 设置
    /// </summary>
    public interface IAppSetting
    {
    }

    /// <summary>
    /// 状态栏
    /// </summary>
    public interface IStatusBar
    {
    }

    /// <summary>
    /// 用户信息
    /// </summary>
    public interface IUserInfoView
    {
    }
}
