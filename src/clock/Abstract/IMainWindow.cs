/*
 * Marks the main window view model, which receives its window through IWindowViewModel, and
 * declares dialog services: IMessageHelper shows text over an owner window, while IMessageBox
 * holds the text and an int Mode.
 */
using Calabash.UI.Common;
using System.Windows;

namespace clock.Abstract
{
    /// <summary>
    /// 主界面
    /// </summary>
    public interface IMainWindow : IWindowViewModel
    {
    }

    /// <summary>
    /// 消息提示
    /// </summary>
    public interface IMessageHelper
    {
        void ShowMessage(Window owner, string content, string title);
    }

    /// <summary>
    /// 消息框
    /// </summary>
    public interface IMessageBox
    {
        string Content { get; set; }

        string Title { get; set; }

        int Mode { get; set; }
    }
}
