/*
 * Backs a modal color picker whose view binds SelectedColor. The OK and Cancel commands set the
 * owner window's DialogResult to true or false and close it. The caller reads SelectedColor after
 * ShowDialog returns true.
 */
using Calabash.UI;
using Calabash.UI.Common;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Calabash.Common;

namespace Plugin.UI.ViewModels
{
    [Inject(LifetimeType.InstancePerDependency, typeof(IViewModel), "plugin.window.ColorDialog")]
    public class ColorDialog : ViewModel, IWindowViewModel
    {
        private Window window;
        [Obfuscation(Exclude = true)]
        public Color SelectedColor
        {
            get => selected_color;
            set
            {
                // Setting an equal color raises no change notification.
                if (selected_color == value)
                {
                    return;
                }

                selected_color = value;
                this.TriggerPropertyChanged(nameof(SelectedColor));
            }
        }

        public ColorDialog()
        {
            OK = new CalabashCommand(OKHandler);
            Cancel = new CalabashCommand(CancelHandler);
        }

        private void OKHandler(object obj)
        {
            // OwnerWindow must be set before either command runs. WPF only accepts DialogResult on
            // a window opened with ShowDialog.
            window.DialogResult = true;
            window.Close();
        }

        private void CancelHandler(object obj)
        {
            window.DialogResult = false;
            window.Close();
        }

        [Obfuscation(Exclude = true)]
        public ICommand OK { get; set; }

        [Obfuscation(Exclude = true)]
        public ICommand Cancel { get; set; }

        private Color selected_color;

        [Obfuscation(Exclude = true)]
        public Window OwnerWindow
        {
            get => window;
            set => window = value;
        }
    }
}
