// Stand-in for the Calabash application framework (Calabash.UI), which cannot be had.
// Only the members that the clock console calls, each doing its real work.
using Calabash.UI.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Calabash.UI
{
    /// <summary>
    /// 视图模型基类
    /// </summary>
    public abstract class ViewModel : IViewModel, INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 是否已释放
        /// </summary>
        protected bool Disposed { get; private set; }

        /// <summary>
        /// 通知属性改变
        /// </summary>
        protected void TriggerPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Dispose()
        {
            Disposed = true;
        }
    }

    /// <summary>
    /// 命令
    /// </summary>
    public class CalabashCommand : ICommand
    {
        private readonly Action<object> execute;

        public CalabashCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }

    /// <summary>
    /// 界面帮助
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// 视图模型工厂，由宿主设置
        /// </summary>
        internal static IViewModelFactory ViewModelFactory { get; set; }

        /// <summary>
        /// 从模块加载窗体，数据上下文为按键创建的视图模型
        /// </summary>
        public static Window CreateWindow(ICalabashModule module, string resourceName, string viewModelKey)
        {
            var window = (Window)module.CreateUIElement(resourceName);
            var viewModel = ViewModelFactory.Create(viewModelKey);
            window.DataContext = viewModel;
            if (viewModel is IWindowViewModel windowViewModel)
            {
                windowViewModel.OwnerWindow = window;
            }
            return window;
        }
    }

    /// <summary>
    /// 从程序集嵌入资源的文件夹中读取资源字典
    /// </summary>
    public class ManifestResourceDictionariesProvider
    {
        private readonly Assembly[] assemblies;
        private readonly string[] folders;

        public ManifestResourceDictionariesProvider(Assembly[] assemblies, params string[] folders)
        {
            this.assemblies = assemblies;
            this.folders = folders;
        }

        public IEnumerable<ResourceDictionary> Resources
        {
            get
            {
                return assemblies.SelectMany(assembly => assembly.GetManifestResourceNames()
                    .Where(name => name.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase) && folders.Any(folder => name.Contains("." + folder + ".")))
                    .Select(name =>
                    {
                        using var stream = assembly.GetManifestResourceStream(name);
                        return (ResourceDictionary)XamlReader.Load(stream);
                    }))
                    .ToList();
            }
        }
    }

    /// <summary>
    /// 从程序集嵌入资源读取界面（"view"）和资源字典（其余文件夹）的模块
    /// </summary>
    public class ManifestResourceApplicationModule
    {
        private readonly Assembly assembly;
        private readonly string[] folders;
        private readonly ManifestResourceDictionariesProvider dictionariesProvider;

        public ManifestResourceApplicationModule(Assembly assembly, string moduleId, params string[] folders)
        {
            this.assembly = assembly;
            this.folders = folders;
            dictionariesProvider = new ManifestResourceDictionariesProvider(new[] { assembly }, folders.Where(p => p != "view").ToArray());
        }

        public IEnumerable<ResourceDictionary> Resources => dictionariesProvider.Resources;

        public FrameworkElement CreateUIElement(string resourceName)
        {
            using var stream = GetStream(resourceName);
            return (FrameworkElement)XamlReader.Load(stream);
        }

        public Stream GetStream(string resourceName)
        {
            var name = assembly.GetManifestResourceNames()
                .FirstOrDefault(p => folders.Any(folder => p.EndsWith("." + folder + "." + resourceName, StringComparison.OrdinalIgnoreCase)));
            return name == null ? throw new FileNotFoundException(resourceName) : assembly.GetManifestResourceStream(name);
        }
    }

    /// <summary>
    /// 把 PreviewTextInput 事件连同参数交给命令的附加属性
    /// </summary>
    public static class InputBehavior
    {
        public static readonly DependencyProperty PreviewTextInputCommandProperty = DependencyProperty.RegisterAttached(
            "PreviewTextInputCommand", typeof(ICommand), typeof(InputBehavior), new PropertyMetadata(null, OnPreviewTextInputCommandChanged));

        public static ICommand GetPreviewTextInputCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(PreviewTextInputCommandProperty);
        }

        public static void SetPreviewTextInputCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(PreviewTextInputCommandProperty, value);
        }

        private static void OnPreviewTextInputCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement element)
            {
                element.PreviewTextInput -= OnPreviewTextInput;
                if (e.NewValue != null)
                {
                    element.PreviewTextInput += OnPreviewTextInput;
                }
            }
        }

        private static void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            GetPreviewTextInputCommand((DependencyObject)sender)?.Execute(e);
        }
    }
}
