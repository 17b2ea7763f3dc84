/*
 * Singleton that shows a modal message dialog. It loads the window from the module's
 * messagebox.xaml and creates the clock.messagebox view model, fills its Content and Title, and
 * links window and view model both ways. It then blocks in ShowDialog until the dialog closes.
 */
using Calabash.Common;
using Calabash.UI.Common;
using clock.Abstract;
using System.Windows;

namespace clock.UI
{
    /// <summary>
    /// 消息提示
    /// </summary>
    [Inject(LifetimeType.Singleton)]
    internal class MessageHelper : IMessageHelper
    {
        private readonly ICalabashModule module;
        private readonly IViewModelFactory viewModelFactory;

        public MessageHelper(ICalabashModule module, IViewModelFactory viewModelFactory)
        {
            this.module = module;
            this.viewModelFactory = viewModelFactory;
        }

        /// <summary>
        /// 以对话框显示消息
        /// </summary>
        public void ShowMessage(Window owner, string content, string title)
        {
            // A fresh window per call, since a closed WPF window cannot be shown again.
            var window = (Window)module.CreateUIElement("messagebox.xaml");
            var viewModel = viewModelFactory.Create("clock.messagebox");
            // 消息框的属性不通知，必须在设置数据上下文之前赋值
            var messageBox = (IMessageBox)viewModel;
            messageBox.Content = content;
            messageBox.Title = title;
            ((IWindowViewModel)viewModel).OwnerWindow = window;
            // A null owner leaves the dialog without an owner.
            window.Owner = owner;
            window.DataContext = viewModel;
            window.ShowDialog();
        }
    }
}
