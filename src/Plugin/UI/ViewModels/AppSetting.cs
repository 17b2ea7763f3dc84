using Calabash.UI;
using Plugin.Abstract.ViewModels;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Plugin.UI.ViewModels
{
    /// <summary>
    /// 设置
    /// </summary>
    public abstract class AppSetting : ViewModel, IAppSetting
    {
        /// <summary>
        /// 是否已经修改
        /// </summary>
        protected bool _changed;

        /// <summary>
        /// 是否修改
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool Changed => _changed;

        /// <summary>
        /// 应用配置
        /// </summary>
        protected abstract void ApplySetting(object parameter);

        /// <summary>
        /// Every property change, including those made by subclasses, marks the setting as changed.
        /// </summary>
        protected AppSetting()
        {
            Apply = new CalabashCommand(ApplyHandler);
            PropertyChanged += OnPropertyChanged;
        }
        /// <summary>
        /// 设置属性值。自动通知属性改变
        /// </summary>
        /// <typeparam name="T">属性值类型</typeparam>
        /// <param name="target">目标属性</param>
        /// <param name="value">属性值</param>
        /// <param name="triggerPropertyName">属性改变时要触发的属性</param>
        /// <param name="save">是否直接保存配置</param>
        protected void SetValue<T>(ref T target, T value, string triggerPropertyName = "", bool save = true)
        {
            // The property is raised only when a name is given. With save left true, each set
            // applies the setting immediately, with a null parameter, and clears Changed.
            target = value;
            if (!string.IsNullOrEmpty(triggerPropertyName))
            {
                TriggerPropertyChanged(triggerPropertyName);
            }

            if (save)
            {
                ApplySetting(null);
                _changed = false;
                TriggerPropertyChanged(nameof(Changed));
            }
        }

        /// <summary>
        /// 应用新配置
        /// </summary>
        /// <param name="parameter"></param>
        private void ApplyHandler(object parameter)
        {
            try
            {
                // If applying throws, the Changed flag stays set and the message is shown instead.
                ApplySetting(parameter);
                // 更改标识
                _changed = false;
                TriggerPropertyChanged(nameof(Changed));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 监听属性改变。标记为已修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changed is skipped because this handler raises Changed itself; otherwise it would
            // recurse without end. Changes after disposal are also ignored.
            if (e.PropertyName == nameof(Changed) || Disposed) return;
            _changed = true;
            TriggerPropertyChanged(nameof(Changed));
        }

        /// <summary>
        /// 应用新配置
        /// </summary>
        [Obfuscation(Exclude = true)]
        public ICommand Apply { get; }

        public virtual bool WaitLoading()
        {
            return true;
        }
    }
}
