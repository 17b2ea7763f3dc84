/*
 * Serves as the view model behind the main control window, registered per dependency under the key
 * "clock.main". Button commands call into IClockControl for the stopwatch and countdown, then
 * update private-set enabled and label properties. Those property changes become visible only
 * through ChangeControlEnableState, which raises every notification on the UI dispatcher. Most
 * editable values read from and write straight to the shared IAppSetting. Format choices are
 * applied by rendering a sample countdown and the current date and time, with a deferred message
 * on a bad format. A CountdownEnd subscription together with countdownToken drives the optional
 * automatic restart, and OwnerWindow must be set before the window commands and messages are used.
 */
using Autofac;
using Calabash.Common;
using Calabash.UI;
using Calabash.UI.Common;
using clock.Abstract;
using clock.Common;
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace clock.UI.ViewModels
{
    /// <summary>
    /// 主界面
    /// </summary>
    [Calabash.Common.Inject(Calabash.Common.LifetimeType.InstancePerDependency, typeof(Calabash.UI.Common.IViewModel), "clock.main")]
    public class Main : ViewModel, IMainWindow
    {
        #region 字段
        /// <summary>
        /// 日志
        /// </summary>
        private readonly ILogger logger;
        /// <summary>
        /// app配置
        /// </summary>
        private readonly IAppConfig appConfig;
        /// <summary>
        /// app设置
        /// </summary>
        private readonly IAppSetting appSetting;
        /// <summary>
        /// 时钟控制器
        /// </summary>
        private readonly IClockControl clockControl;
        /// <summary>
        /// 消息总线
        /// </summary>
        private readonly IMessageBus messageBus;
        /// <summary>
        /// 消息
        /// </summary>
        private readonly IMessageHelper messageHelper;

        /// <summary>
        /// 重启倒计时取消token
        /// </summary>
        private CancellationTokenSource countdownToken;
        /// <summary>
        /// 主界面
        /// </summary>
        private Window window;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数方法
        /// </summary>
        /// <param name="loggerProvider"></param>
        /// <param name="messageBus"></param>
        /// <param name="appConfig"></param>
        /// <param name="appSetting"></param>
        /// <param name="clockControl"></param>
        /// <param name="messageHelper"></param>
        /// <param name="versionProvider"></param>
        public Main(ILoggerProvider loggerProvider, IMessageBus messageBus, IAppConfig appConfig, IAppSetting appSetting, IClockControl clockControl, IMessageHelper messageHelper, IVersionProvider versionProvider)
        {
            // The logger is created under its own name, separate from the "app" logger that App
            // uses.
            this.logger = loggerProvider.GetLogger("Clock.Main");
            this.appConfig = appConfig;
            this.appSetting = appSetting;
            this.clockControl = clockControl;
            this.messageBus = messageBus;
            this.messageHelper = messageHelper;
            // The handler is subscribed for the whole lifetime of this view model, and 9999 is
            // passed as the subscription's second argument.
            this.messageBus.Subscre<CountdownEnd>(OnCountdownEnd, 9999);

            // Every command wraps a private handler; handlers that read the command parameter
            // expect it as a string, or as TextCompositionEventArgs for the text input filter.
            TitleBarDrag = new CalabashCommand(OnTitleBarDrag);
            MinClick = new CalabashCommand(OnMinClick);
            CloseClick = new CalabashCommand(OnCloseClick);
            ModeClick = new CalabashCommand(OnModeClick);
            StopwatchStartClick = new CalabashCommand(OnStopwatchStartClick);
            StopwatchPauseClick = new CalabashCommand(OnStopwatchPauseClick);
            StopwatchCountClick = new CalabashCommand(OnStopwatchCountClick);
            StopwatchResetClick = new CalabashCommand(OnStopwatchResetClick);
            StopwatchMillisClick = new CalabashCommand(OnStopwatchMillisClick);
            CountdownStartClick = new CalabashCommand(OnCountdownStartClick);
            CountdownPauseClick = new CalabashCommand(OnCountdownPauseClick);
            CountdownResetClick = new CalabashCommand(OnCountdownResetClick);
            CountdownFormatApplyClick = new CalabashCommand(OnCountdownFormatApplyClick);
            DatetimeFormatApplyClick = new CalabashCommand(OnDatetimeFormatApplyClick);
            TextBoxPreviewTextInput = new CalabashCommand(OnTextBoxPreviewTextInput);
            QQClick = new CalabashCommand(OnQQClick);
            HelpClick = new CalabashCommand(OnHelpClick);
            FormatClick = new CalabashCommand(OnFormatClick);

            // The custom countdown format is copied from settings before LoadLocalConfig runs,
            // because ChangeCurrentCountdownStyle reads this property and writes it back to
            // settings when it is valid.
            this.CountdownUserDefinedFormat = this.appSetting.CountdownUserDefinedFormat;

            UpdateVersionInfo(versionProvider.CoreFileVersion);
            // Checking IsReady and also subscribing to Ready covers both cases: configuration that
            // is already loaded and configuration that finishes loading later.
            if (this.appConfig.IsReady)
            {
                UpdateAppInfo();
            }
            this.appConfig.Ready += (o, e) =>
            {
                UpdateAppInfo();
            };

            // Runs last so that the control flags, the countdown preview and the date-time preview
            // use the values prepared above.
            LoadLocalConfig();
        }
        #endregion

        #region 消息
        /// <summary>
        /// 倒计时结束处理
        /// </summary>
        /// <param name="message"></param>
        private void OnCountdownEnd(CountdownEnd message)
        {
            // The end of a countdown puts the buttons into the same idle state that a reset does:
            // Start and the time inputs are enabled, while Pause and Reset are disabled.
            CountdownPauseState = "暂停";
            CountdownStartEnabled = true;
            CountdownPauseEnabled = false;
            CountdownResetEnabled = false;
            CountdownContentEnabled = true;
            ChangeControlEnableState();

            // Auto restart waits WaitSeconds seconds and then presses Start again; for example,
            // WaitSeconds 5 gives Task.Delay(5000).
            if (IsAutoRestart)
            {
                // A new token source is stored so that a manual Start in the meantime cancels this
                // pending restart and only one restart happens.
                countdownToken = new CancellationTokenSource();
                // The continuation is passed the token, so it is skipped when the token is
                // cancelled before the delay finishes.
                Task.Delay(appSetting.WaitSeconds * 1000).ContinueWith(o =>
                {
                    logger.Debug($"倒计时结束{WaitSeconds}秒后，重新开始倒计时");
                    // The continuation runs off the UI thread, so starting the countdown and
                    // updating the bound state are marshalled to the dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Passes null as the parameter; the start handler does not read it.
                        OnCountdownStartClick(null);
                    });
                }, countdownToken.Token);
            }
        }
        #endregion

        #region 初始化
        /// <summary>
        /// 更新版本号
        /// </summary>
        /// <param name="usedVersion"></param>
        private void UpdateVersionInfo(Version usedVersion)
        {
            try
            {
                Version version = new Version(usedVersion.Major, usedVersion.Minor, usedVersion.Revision);

                VersionName = string.Format("版本号：{0}", version);
                // The notification is raised through Dispatcher.Invoke so it reaches bindings on
                // the UI thread whatever thread the constructor runs on.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TriggerPropertyChanged(nameof(VersionName));
                });
            }
            catch (Exception ex)
            {
                // Any failure here is logged and the version text is left unset; construction
                // continues.
                logger.Error("UpdateVersionInfo Exception:" + ex.Message);
            }
        }

        /// <summary>
        /// 更新app信息
        /// </summary>
        private void UpdateAppInfo()
        {
            // The group text is rebuilt from appConfig each time Ready fires, and the notification
            // is marshalled to the UI dispatcher because Ready may be raised off the UI thread.
            this.QQGroup = "QQ交流群：" + appConfig.QQ;
            Application.Current.Dispatcher.Invoke(() =>
            {
                TriggerPropertyChanged(nameof(QQGroup));
            });
        }

        /// <summary>
        /// 加载本地配置
        /// </summary>
        private void LoadLocalConfig()
        {
            // The steps run in order inside one try block: an exception in one step skips the rest
            // and is only logged.
            try
            {
                InitControlState();
                ChangeCurrentCountdownStyle();
                ChangeCurrentDateTimeStyle();
            }
            catch (Exception ex)
            {
                logger.Error("LoadLocalConfig Exception：" + ex.Message);
            }
        }

        /// <summary>
        /// 初始化页面控件状态
        /// </summary>
        private void InitControlState()
        {
            // Sets the idle state for both tools: the pause label is "暂停", only Start and the time
            // inputs are enabled, and a single notification pass follows.
            StopwatchPauseState = "暂停";
            StopwatchStartEnabled = true;
            StopwatchPauseEnabled = false;
            StopwatchCountEnabled = false;
            StopwatchResetEnabled = false;
            StopwatchContentEnabled = true;

            CountdownPauseState = "暂停";
            CountdownStartEnabled = true;
            CountdownPauseEnabled = false;
            CountdownResetEnabled = false;
            CountdownContentEnabled = true;

            ChangeControlEnableState();
        }
        #endregion

        #region 页面交互
        /// <summary>
        /// 显示提示框
        /// </summary>
        /// <param name="content"></param>
        private void ShowMessage(string content)
        {
            // The message is shown on the UI thread with the window assigned through OwnerWindow
            // as its owner, which also lets it run from background continuations.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.messageHelper.ShowMessage(window, content, "提示");
            });
        }

        /// <summary>
        /// 主窗体的标题栏拖动
        /// </summary>
        /// <param name="obj"></param>
        private void OnTitleBarDrag(object obj)
        {
            try
            {
                // WPF DragMove only works while the left mouse button is held down; any exception
                // it throws is swallowed so a drag command at the wrong moment is ignored.
                window?.DragMove();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 窗体最小化
        /// </summary>
        /// <param name="obj"></param>
        private void OnMinClick(object obj)
        {
            // Depends on OwnerWindow having been set; the window is minimized, not hidden.
            window.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="obj"></param>
        private void OnCloseClick(object obj)
        {
            // Hiding instead of closing keeps the window object alive, so the app can show it
            // again.
            window.Hide();
        }

        /// <summary>
        /// 模式切换
        /// </summary>
        /// <param name="obj"></param>
        private void OnModeClick(object obj)
        {
            // The mode comes in as a string command parameter and is parsed; choosing the current
            // mode returns early, so ChangeMode is not called again.
            int mode = int.Parse((string)obj);
            if (mode == this.appSetting.CurrentMode)
                return;

            this.appSetting.CurrentMode = mode;
            // ChangeMode takes no argument, so the new mode is written to the settings first and
            // then CurrentMode is refreshed for the bindings.
            this.clockControl.ChangeMode();
            Application.Current.Dispatcher.Invoke(() =>
            {
                TriggerPropertyChanged(nameof(CurrentMode));
            });
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        /// <param name="obj"></param>
        private void OnStopwatchStartClick(object obj)
        {
            // After Start, Pause, Count and Reset become enabled, while Start and the start-time
            // inputs are disabled until Reset.
            this.clockControl.StopwatchStart();
            StopwatchStartEnabled = false;
            StopwatchPauseEnabled = true;
            StopwatchCountEnabled = true;
            StopwatchResetEnabled = true;
            StopwatchContentEnabled = false;
            ChangeControlEnableState();
        }

        /// <summary>
        /// 暂停计时
        /// </summary>
        /// <param name="obj"></param>
        private void OnStopwatchPauseClick(object obj)
        {
            // Each press calls StopwatchPause and flips the label between "暂停" and "继续", so the
            // label tracks the toggle; the enabled flags do not change.
            this.clockControl.StopwatchPause();
            if (StopwatchPauseState == "暂停")
            {
                StopwatchPauseState = "继续";
            }
            else
            {
                StopwatchPauseState = "暂停";
            }
            ChangeControlEnableState();
        }

        /// <summary>
        /// 记次
        /// </summary>
        /// <param name="obj"></param>
        private void OnStopwatchCountClick(object obj)
        {
            // Only forwards to the clock control; no UI state changes.
            this.clockControl.StopwatchCount();
        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="obj"></param>
        private void OnStopwatchResetClick(object obj)
        {
            // Reset returns the stopwatch controls to the same idle state that InitControlState
            // sets.
            this.clockControl.StopwatchReset();
            StopwatchPauseState = "暂停";
            StopwatchStartEnabled = true;
            StopwatchPauseEnabled = false;
            StopwatchCountEnabled = false;
            StopwatchResetEnabled = false;
            StopwatchContentEnabled = true;
            ChangeControlEnableState();
        }

        /// <summary>
        /// 开始倒计时
        /// </summary>
        /// <param name="obj"></param>
        private void OnCountdownStartClick(object obj)
        {
            // Cancelling a pending auto restart stops it from firing a second start after this
            // one.
            if (countdownToken != null)
            {
                countdownToken.Cancel();
            }

            this.clockControl.CountdownStart();
            CountdownStartEnabled = false;
            CountdownPauseEnabled = true;
            CountdownResetEnabled = true;
            CountdownContentEnabled = false;
            ChangeControlEnableState();
        }

        /// <summary>
        /// 倒计时暂停
        /// </summary>
        /// <param name="obj"></param>
        private void OnCountdownPauseClick(object obj)
        {
            this.clockControl.CountdownPause();
            // Works like the stopwatch pause toggle: each press flips the label between "暂停" and
            // "继续".
            if (CountdownPauseState == "暂停")
            {
                CountdownPauseState = "继续";
            }
            else
            {
                CountdownPauseState = "暂停";
            }
            ChangeControlEnableState();
        }

        /// <summary>
        /// 重置倒计时
        /// </summary>
        /// <param name="obj"></param>
        private void OnCountdownResetClick(object obj)
        {
            // Returns the countdown controls to idle, matching the state set on CountdownEnd.
            this.clockControl.CountdownReset();
            CountdownPauseState = "暂停";
            CountdownStartEnabled = true;
            CountdownPauseEnabled = false;
            CountdownResetEnabled = false;
            CountdownContentEnabled = true;
            ChangeControlEnableState();
        }

        /// <summary>
        /// 状态值改变后通知
        /// </summary>
        private void ChangeControlEnableState()
        {
            // The state properties use plain private setters that raise nothing themselves, so
            // every handler that changes them must call this; all eleven notifications are raised
            // in one dispatcher call.
            Application.Current.Dispatcher.Invoke(() =>
            {
                TriggerPropertyChanged(nameof(StopwatchPauseState));
                TriggerPropertyChanged(nameof(StopwatchStartEnabled));
                TriggerPropertyChanged(nameof(StopwatchPauseEnabled));
                TriggerPropertyChanged(nameof(StopwatchCountEnabled));
                TriggerPropertyChanged(nameof(StopwatchResetEnabled));
                TriggerPropertyChanged(nameof(StopwatchContentEnabled));

                TriggerPropertyChanged(nameof(CountdownPauseState));
                TriggerPropertyChanged(nameof(CountdownStartEnabled));
                TriggerPropertyChanged(nameof(CountdownPauseEnabled));
                TriggerPropertyChanged(nameof(CountdownResetEnabled));
                TriggerPropertyChanged(nameof(CountdownContentEnabled));
            });
        }

        /// <summary>
        /// 是否显示毫秒数
        /// </summary>
        /// <param name="obj"></param>
        private void OnStopwatchMillisClick(object obj)
        {
            // The command parameter is parsed from a string; when it equals the stored value, the
            // handler returns without notifying.
            int value = int.Parse((string)obj);
            if (value == this.appSetting.ShowStopwatchMillis)
                return;

            this.appSetting.ShowStopwatchMillis = value;
            Application.Current.Dispatcher.Invoke(() =>
            {
                TriggerPropertyChanged(nameof(ShowStopwatchMillis));
            });
        }

        /// <summary>
        /// 应用倒计时时间格式
        /// </summary>
        /// <param name="obj"></param>
        private void OnCountdownFormatApplyClick(object obj)
        {
            // Re-renders the countdown preview with the selected or custom format, and saves the
            // custom format to settings if it is valid.
            ChangeCurrentCountdownStyle();
        }

        /// <summary>
        /// 应用当前时间格式
        /// </summary>
        /// <param name="obj"></param>
        private void OnDatetimeFormatApplyClick(object obj)
        {
            // Re-renders the date-time preview from the format selected in settings.
            ChangeCurrentDateTimeStyle();
        }

        /// <summary>
        /// 输入框预输入
        /// </summary>
        /// <param name="obj"></param>
        private void OnTextBoxPreviewTextInput(object obj)
        {
            // Anything other than text input event args is ignored.
            var e = obj as TextCompositionEventArgs;
            if (e == null)
                return;

            // The pattern matches any run of non-digit characters. For example, "12" has no match
            // and is accepted, while "1a" matches, so Handled becomes true and WPF drops the typed
            // text.
            Regex regex = new Regex("[^0-9]+"); //正则表达式

            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// QQ群
        /// </summary>
        /// <param name="obj"></param>
        private void OnQQClick(object obj)
        {
            // Opens the link from the app configuration; nothing happens while it is empty.
            OpenUrl(appConfig.QQLink);
        }

        /// <summary>
        /// 帮助文档
        /// </summary>
        /// <param name="obj"></param>
        private void OnHelpClick(object obj)
        {
            OpenUrl(this.appConfig.HelpUrl);
        }

        /// <summary>
        /// 格式说明教程
        /// </summary>
        /// <param name="obj"></param>
        private void OnFormatClick(object obj)
        {
            string url = "";
            // Only modes 1 and 2 have a guide page; any other mode leaves url empty, and OpenUrl
            // then does nothing.
            if (appSetting.CurrentMode == 1)
            {
                url = "https://docs.example/docx/format-guide#section1";
            }
            if (appSetting.CurrentMode == 2)
            {
                url = "https://docs.example/docx/format-guide#section2";
            }
            OpenUrl(url);
        }

        /// <summary>
        /// 打开网址
        /// </summary>
        /// <param name="url"></param>
        private void OpenUrl(string url)
        {
            // Null or empty addresses are skipped, and anything else is passed to the Windows
            // shell "open" verb, so the system's default handler opens it.
            if (!string.IsNullOrEmpty(url))
            {
                Calabash.Util.Win32.Win32Helper.ShellExecute(IntPtr.Zero, "open", url, null, null, Calabash.Util.Win32.ShowCommands.SW_SHOWNORMAL);
            }
        }
        #endregion
        
        #region 样式以及时间显示改变
        /// <summary>
        /// 更新时间样式
        /// </summary>
        private void ChangeCurrentCountdownStyle()
        {
            try
            {
                // The stored parts are combined into seconds; for example, 1 h 2 min 3 s gives
                // 3600 + 120 + 3 = 3723 seconds, which is 01:02:03.
                TimeSpan timeSpan = TimeSpan.FromSeconds(appSetting.CountHour * 3600 + appSetting.CountMinute * 60 + appSetting.CountSecond);

                string style = GetCountdownFormat();

                // TimeSpan.ToString throws FormatException on an invalid custom format; the catch
                // below reports this, and ShowCountdown keeps its previous text.
                ShowCountdown = timeSpan.ToString(style);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TriggerPropertyChanged(nameof(ShowCountdown));
                });
                // The custom format is checked separately from the selected item, so it is saved
                // to settings only when it formats a TimeSpan without error.
                if (IsRightFormat())
                {
                    appSetting.CountdownUserDefinedFormat = CountdownUserDefinedFormat;
                }
            }
            catch (Exception)
            {
                string tip = "当前自定义的倒计时时间格式错误，请参照【自定义格式教程】重新填写。";
                // The tip is shown from a continuation about 10 ms later, so this method and its
                // caller, for example a property setter, finish first; ShowMessage marshals it to
                // the UI thread.
                Task.Delay(10).ContinueWith(o =>
                {
                    ShowMessage(tip);
                });
            }
        }

        /// <summary>
        /// 是否是正确的格式
        /// </summary>
        /// <returns></returns>
        private bool IsRightFormat()
        {
            try
            {
                // Formatting a sample one-second TimeSpan is the validity test; any exception
                // means the format is rejected.
                TimeSpan.FromSeconds(1).ToString(CountdownUserDefinedFormat);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取倒计时时间格式
        /// </summary>
        /// <returns></returns>
        private string GetCountdownFormat()
        {
            string style = "";
            // The stored selected index picks an entry from the format list; an index out of range
            // throws, and the calling try block turns that into the error tip.
            var formatItem = appSetting.CountdownFormatList.ToList()[appSetting.CountdownUserSelectedFormat];
            string formatValue = formatItem.Value;
            // The list entry "自定义" stands for the custom format; any other entry carries its
            // format text before an opening parenthesis.
            if (formatValue == "自定义")
            {
                style = CountdownUserDefinedFormat;
            }
            else
            {
                // Everything before the first "(" is the format, with whitespace trimmed; for
                // example, an entry "X (note)" gives "X".
                int index = formatValue.IndexOf("(");
                style = formatValue.Substring(0, index).Trim();
            }

            return style;
        }

        /// <summary>
        /// 更新当前时间显示样式
        /// </summary>
        private void ChangeCurrentDateTimeStyle()
        {
            // The selected entry's Value is itself the date-time format, unless it is the "自定义"
            // entry, in which case the saved custom format is used.
            string format = appSetting.DatetimeFormatList.ToList()[appSetting.DateTimeUserSelectedFormat].Value;
            if (format == "自定义")
            {
                format = appSetting.DateTimeUserDefinedFormat;
            }
            try
            {
                // Formats the current moment once; only a FormatException is turned into the
                // delayed error tip.
                ShowDateTime = DateTime.Now.ToString(format);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TriggerPropertyChanged(nameof(ShowDateTime));
                });
            }
            catch (FormatException)
            {
                string tip = "当前自定义的日期时间格式错误，请参照【自定义格式教程】重新填写。";
                Task.Delay(10).ContinueWith(o =>
                {
                    ShowMessage(tip);
                });
            }
        }

        #endregion

        #region 窗体赋值
        /// <summary>
        /// 窗体赋值
        /// </summary>
        public Window OwnerWindow
        {
            set
            {
                // The window given here becomes the target of drag, minimize and close, and the
                // owner of the message boxes.
                this.window = value;
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 标题栏拖动
        /// </summary>
        [Obfuscation(Exclude = true)]
        public ICommand TitleBarDrag
        {
            get;
        }
        /// <summary>
        /// 窗体最小化
        /// </summary>
        [Obfuscation(Exclude = true)]
        public ICommand MinClick
        {
            get;
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        [Obfuscation(Exclude = true)]
        public ICommand CloseClick
        {
            get;
        }

        /// <summary>
        /// 切换模式
        /// </summary>
        [Obfuscation(Exclude = true)]
        public ICommand ModeClick
        {
            get;
        }

        /// <summary>
        /// 记时开始
        /// </summary>
        [Obfuscation(Exclude = true)]
        public ICommand StopwatchStartClick
        {
            get;
        }

        /// <summary>
        /// 记时暂停
        /// </summary>
        [Obfuscation(Exclude = true)]
        public ICommand StopwatchPauseClick
        {
            get;
        }

        /// <summary>
        /// 记次
        /// </summary>
        [Obfuscation(Exclude = true)]
        public ICommand StopwatchCountClick
        {
            get;
        }

        /// <summary>
        /// 记时重置
        /// </summary>
        [Obfuscation(Exclude = true)]
        public ICommand StopwatchResetClick
        {
            get;
        }

        [Obfuscation(Exclude = true)]
        public ICommand StopwatchMillisClick
        {
            get;
        }

        [Obfuscation(Exclude = true)]
        public ICommand CountdownStartClick
        {
            get;
        }
        [Obfuscation(Exclude = true)]
        public ICommand CountdownPauseClick
        {
            get;
        }
        [Obfuscation(Exclude = true)]
        public ICommand CountdownResetClick
        {
            get;
        }
        [Obfuscation(Exclude = true)]
        public ICommand CountdownFormatApplyClick
        {
            get;
        }
        [Obfuscation(Exclude = true)]
        public ICommand DatetimeFormatApplyClick
        {
            get;
        }
        [Obfuscation(Exclude = true)]
        public ICommand TextBoxPreviewTextInput
        {
            get;
        }
        [Obfuscation(Exclude = true)]
        public ICommand QQClick
        {
            get;
        }
        [Obfuscation(Exclude = true)]
        public ICommand HelpClick
        {
            get;
        }
        [Obfuscation(Exclude = true)]
        public ICommand FormatClick
        {
            get;
        }

        #endregion

        #region 属性
        /// <summary>
        /// 当前模式
        /// </summary>
        [Obfuscation(Exclude = true)]
        public int CurrentMode
        {
            get
            {
                // Reads straight from settings; a mode change goes through ModeClick, which raises
                // the notification for this property.
                return appSetting.CurrentMode;
            }
            set
            {

            }
        }

        /// <summary>
        /// 显示隐藏主界面
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool IsShowMain
        {
            get
            {
                // Reads and writes the same setting that App.ShowMainWindow checks before showing
                // the main window.
                return appSetting.IsShowMain;
            }
            set
            {
                appSetting.IsShowMain = value;
            }
        }

        /// <summary>
        /// 是否显示小时
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool IsShowHour
        {
            get
            {
                return appSetting.IsShowHour;
            }
            set
            {
                appSetting.IsShowHour = value;
            }
        }

        /// <summary>
        /// 是否显示毫秒数
        /// </summary>
        [Obfuscation(Exclude = true)]
        public int ShowStopwatchMillis
        {
            get
            {
                // Reads straight from settings; changes arrive through StopwatchMillisClick, which
                // raises the notification.
                return appSetting.ShowStopwatchMillis;
            }
            set
            {

            }
        }
      

        #region start time

        [Obfuscation(Exclude = true)]
        public string StartHour
        {
            get
            {
                return appSetting.StartHour.ToString();
            }
            set
            {
                // A value that does not parse is stored as 0, because TryParse sets its out value
                // to 0 on failure; for example, "" or "a" gives hour 0.
                int hour;
                int.TryParse(value, out hour);
                appSetting.StartHour = hour;
                TriggerPropertyChanged(nameof(StartHour));
            }
        }

        [Obfuscation(Exclude = true)]
        public string StartMinute
        {
            get
            {
                return appSetting.StartMinute.ToString();
            }
            set
            {
                int minute;
                // Parsed the same way as StartHour: text that does not parse is stored as minute
                // 0.
                int.TryParse(value, out minute);
                appSetting.StartMinute = minute;
                TriggerPropertyChanged(nameof(StartMinute));
            }
        }

        [Obfuscation(Exclude = true)]
        public string StartSecond
        {
            get
            {
                return appSetting.StartSecond.ToString();
            }
            set
            {
                int second;
                // Parsed the same way as StartHour: text that does not parse is stored as second
                // 0.
                int.TryParse(value, out second);
                appSetting.StartSecond = second;
                TriggerPropertyChanged(nameof(StartSecond));
            }
        }

        /// <summary>
        /// 记时暂停状态
        /// </summary>
        [Obfuscation(Exclude = true)]
        public string StopwatchPauseState
        {
            // Holds the pause or continue label text; the private setter raises no notification,
            // so ChangeControlEnableState is what publishes changes.
            get;
            private set;
        }
        /// <summary>
        /// 开始按钮是否可用
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool StopwatchStartEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// 暂停按钮是否可用
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool StopwatchPauseEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// 计次按钮是否可用
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool StopwatchCountEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// 重置计时按钮是否可用
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool StopwatchResetEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// 开始时间内容是否可用
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool StopwatchContentEnabled
        {
            get;
            private set;
        }

        #endregion

        #region 倒计时 start

        [Obfuscation(Exclude = true)]
        public string CountHour
        {
            get
            {
                return appSetting.CountHour.ToString();
            }
            set
            {
                int hour;
                // Values typed here are read by ChangeCurrentCountdownStyle, but the preview
                // updates only when a format is applied or changed.
                int.TryParse(value, out hour);
                appSetting.CountHour = hour;
                TriggerPropertyChanged(nameof(CountHour));
            }
        }

        [Obfuscation(Exclude = true)]
        public string CountMinute
        {
            get
            {
                return appSetting.CountMinute.ToString();
            }
            set
            {
                int minute;
                int.TryParse(value, out minute);
                appSetting.CountMinute = minute;
                TriggerPropertyChanged(nameof(CountMinute));
            }
        }

        [Obfuscation(Exclude = true)]
        public string CountSecond
        {
            get
            {
                return appSetting.CountSecond.ToString();
            }
            set
            {
                int second;
                // As with the other time fields, text that does not parse is saved as 0.
                int.TryParse(value, out second);
                appSetting.CountSecond = second;
                TriggerPropertyChanged(nameof(CountSecond));
            }
        }

        /// <summary>
        /// 倒计时暂停状态
        /// </summary>
        [Obfuscation(Exclude = true)]
        public string CountdownPauseState
        {
            get;
            private set;
        }

        /// <summary>
        /// 倒计时时间格式索引
        /// </summary>
        [Obfuscation(Exclude = true)]
        public int CountdownSelectedFormat
        {
            get
            {
                return this.appSetting.CountdownUserSelectedFormat;
            }
            set
            {
                // The countdown preview is re-rendered only when the index actually changes, so
                // re-setting the same index does nothing.
                if (appSetting.CountdownUserSelectedFormat != value)
                {
                    appSetting.CountdownUserSelectedFormat = value;
                    ChangeCurrentCountdownStyle();
                }
            }
        }

        /// <summary>
        /// 倒计时自定义格式
        /// </summary>
        [Obfuscation(Exclude = true)]
        public string CountdownUserDefinedFormat
        {
            // Bound to the editable custom format text; it is copied back to settings only after a
            // successful validity check in ChangeCurrentCountdownStyle.
            get;
            set;
        }

        /// <summary>
        /// 倒计时时间
        /// </summary>
        [Obfuscation(Exclude = true)]
        public string ShowCountdown
        {
            // The rendered countdown preview; it is refreshed only through
            // ChangeCurrentCountdownStyle.
            get;
            private set;
        }

        /// <summary>
        /// 是否自动重启
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool IsAutoRestart
        {
            get
            {
                return appSetting.IsAutoRestart;
            }
            set
            {
                // Stored straight to settings; OnCountdownEnd reads it when deciding whether to
                // schedule a restart.
                appSetting.IsAutoRestart = value;
                TriggerPropertyChanged(nameof(IsAutoRestart));
            }
        }

        /// <summary>
        /// 几秒后重启倒计时
        /// </summary>
        [Obfuscation(Exclude = true)]
        public string WaitSeconds
        {
            get
            {
                return appSetting.WaitSeconds.ToString();
            }
            set
            {
                int seconds;
                int.TryParse(value, out seconds);
                // Parsed like the time fields, so invalid text means no wait; OnCountdownEnd
                // multiplies the stored value by 1000 to get the delay in milliseconds.
                appSetting.WaitSeconds = seconds;
                TriggerPropertyChanged(nameof(WaitSeconds));
            }
        }

        /// <summary>
        /// 开始按钮是否可用
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool CountdownStartEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// 暂停按钮是否可用
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool CountdownPauseEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// 重新倒计时按钮是否可用
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool CountdownResetEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// 倒计时内容是否可用
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool CountdownContentEnabled
        {
            get;
            private set;
        }
        #endregion

        #region 日期时间
        /// <summary>
        /// 时间格式索引
        /// </summary>
        [Obfuscation(Exclude = true)]
        public int DateTimeSelectedFormat
        {
            get
            {
                return this.appSetting.DateTimeUserSelectedFormat;
            }
            set
            {
                // A new index re-renders the date-time preview at once; setting the same index
                // does nothing.
                if (appSetting.DateTimeUserSelectedFormat != value)
                {
                    appSetting.DateTimeUserSelectedFormat = value;
                    ChangeCurrentDateTimeStyle();
                }
            }
        }

        /// <summary>
        /// 显示的时间
        /// </summary>
        [Obfuscation(Exclude = true)]
        public string ShowDateTime
        {
            // Holds the current date and time formatted when a format was last applied; it is not
            // refreshed on a timer here.
            get;
            private set;
        }
        #endregion
        /// <summary>
        /// 是否可以修改自定义格式
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool UserDefinedFormatEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// 版本名称
        /// </summary>
        [Obfuscation(Exclude = true)]
        public string VersionName { get; private set; }
        /// <summary>
        /// QQ群
        /// </summary>
        [Obfuscation(Exclude = true)]
        public string QQGroup { get; private set; }

        /// <summary>
        /// app设置
        /// </summary>
        [Obfuscation(Exclude = true)]
        public IAppSetting AppSetting
        {
            get
            {
                // Exposes the shared settings object itself, so bindings can reach settings that
                // this class does not wrap.
                return this.appSetting;
            }
        }
        #endregion
    }
}
