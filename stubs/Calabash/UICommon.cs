// Stand-in for the Calabash application framework (Calabash.UI.Common), which cannot be had.
// Only the members that the clock console calls.
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace Calabash.UI.Common
{
    /// <summary>
    /// 视图模型
    /// </summary>
    public interface IViewModel
    {
    }

    /// <summary>
    /// 需要拿到自己窗体的视图模型
    /// </summary>
    public interface IWindowViewModel : IViewModel
    {
        Window OwnerWindow { set; }
    }

    /// <summary>
    /// 资源字典信息提供器
    /// </summary>
    public interface IResourceDictionaryProvider
    {
        IEnumerable<ResourceDictionary> Resources { get; }
    }

    /// <summary>
    /// 界面元素工厂
    /// </summary>
    public interface IUIElementFactory
    {
        FrameworkElement CreateUIElement(string resourceName);
    }

    /// <summary>
    /// 模块信息
    /// </summary>
    public interface ICalabashModule
    {
        IEnumerable<ResourceDictionary> Resources { get; }

        string Id { get; }

        string Name { get; }

        FrameworkElement CreateUIElement(string resourceName);

        Stream GetStream(string resourceName);
    }

    /// <summary>
    /// 按键创建视图模型
    /// </summary>
    public interface IViewModelFactory
    {
        IViewModel Create(string key);
    }

    /// <summary>
    /// 应用程序
    /// </summary>
    public interface ICalabashApplication
    {
        void Shutdown(int exitCode);
    }
}
