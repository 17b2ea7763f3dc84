/*
 * View model for a modal message dialog; the window must be supplied through OwnerWindow before
 * its commands have any effect. OK and Cancel set DialogResult, which in WPF closes a window
 * opened with ShowDialog. The close command just closes it. Title, Content and Mode are plain
 * values the view binds to.
 */
using Calabash.Common;
using Calabash.UI.Common;
using clock.Abstract;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace clock.UI.ViewModels
{
    [Inject(LifetimeType.InstancePerDependency, typeof(IViewModel), "clock.messagebox")]
    public class MessageBox : Calabash.UI.ViewModel, IMessageBox, IWindowViewModel
    {
        private Window? window = null;
        /// <summary>
        /// Write-only; every command does nothing while it is unset.
        /// </summary>
        public Window OwnerWindow { set => window = value; }

        public MessageBox()
        {
            TitleBarDrag = new Calabash.UI.CalabashCommand(OnTitleBarDrag);
            CloseClick = new Calabash.UI.CalabashCommand(OnCloseClick);
            OKClick = new Calabash.UI.CalabashCommand(OnOKClick);
            CancelClick = new Calabash.UI.CalabashCommand(OnCancelClick);
        }

        private void OnTitleBarDrag(object obj)
        {
            try
            {
                // WPF's DragMove throws unless the left mouse button is down. The exception is
                // swallowed so a stray call does nothing.
                window?.DragMove();
            }
            catch { }
        }

        private void OnCloseClick(object obj)
        {
            window?.Close();
        }

        private void OnOKClick(object obj)
        {
            if (window is not null)
            {
                // In WPF, setting DialogResult throws if the window was not opened with
                // ShowDialog.
                window.DialogResult = true;
            }
        }

        private void OnCancelClick(object obj)
        {
            if (window is not null)
            {
                window.DialogResult = false;
            }
        }

        [Obfuscation(Exclude = true)]
        public ICommand TitleBarDrag { get; }
        [Obfuscation(Exclude = true)]
        public ICommand CloseClick { get; }
        [Obfuscation(Exclude = true)]
        public ICommand OKClick { get; }
        [Obfuscation(Exclude = true)]
        public ICommand CancelClick { get; }

        [Obfuscation(Exclude = true)]
        public string Content { get; set; }
        [Obfuscation(Exclude = true)]
        public string Title { get; set; }
        [Obfuscation(Exclude = true)]
        public int Mode { get; set; }
    }
}
