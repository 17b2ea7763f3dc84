/*
 * Keeps all user settings in memory and persists them as one JSON file in the application's base
 * directory. The settings are the current mode, main-window visibility, the stopwatch start offset
 * and display, the countdown length, end text and formats, and the date-time formats. One
 * singleton implements several setting interfaces, so each consumer sees only its slice. The
 * constructor first removes an outdated file, then loads the file. A load failure deletes the file
 * and keeps defaults. Each property setter writes into the matching nested object and at once
 * rewrites the whole file through SaveLocalSetting and SaveFile. Getters read memory only.
 */
using Calabash.Common;
using clock.Abstract;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace clock.Service
{
    [Obfuscation(Exclude = true)]
    [Inject(LifetimeType.Singleton)]
    public class AppSetting : IAppSetting, IStopwatchSetting, ICountdownSetting, IDatetimeSetting
    {
        private readonly ILogger logger;
        private readonly IMessageBus messageBus;
        /// <summary>
        /// The directory of this path is created by CreateFolder if it is missing.
        /// </summary>
        private string ConfigFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setting.json");

        /// <summary>
        /// ClockControl reads 0 as stopwatch, 1 as countdown and 2 as date-time, so the default
        /// opens on the date-time display.
        /// </summary>
        private int currentMode = 2;
        private bool isShowMain = true;
        /// <summary>
        /// These three objects start with their constructors' defaults. They stay that way when no
        /// file is loaded.
        /// </summary>
        private StopwatchSetting stopwatchSetting = new();
        private CountdownSetting countdownSetting = new();
        private DatetimeSetting datetimeSetting = new();

        public AppSetting(ILoggerProvider loggerProvider, IMessageBus messageBus)
        {
            this.logger = loggerProvider.GetLogger("Clock.AppSetting");
            this.messageBus = messageBus;

            // Must run before LoadLocalSetting so an outdated file is deleted before anything
            // reads it.
            CreateFolder();

            LoadLocalSetting();
        }

        private void CreateFolder()
        {
            try
            {
                FileInfo fileInfo = new FileInfo(ConfigFilePath);
                DirectoryInfo directory = new DirectoryInfo(fileInfo.DirectoryName!);
                // Creates the directory and resets its attributes to Normal when it does not exist
                // yet.
                if (directory == null || !directory.Exists)
                {
                    directory.Create();
                    File.SetAttributes(fileInfo.DirectoryName!, FileAttributes.Normal);
                }

                // A settings file created before a fixed cutoff date is deleted, so it is never
                // loaded. Defaults apply, and the next setter call writes a new file. CreationTime
                // is compared in local time.
                if (fileInfo.Exists)
                {
                    DateTime createDate = DateTime.Parse("2023/9/25");
                    if(fileInfo.CreationTime < createDate)
                        fileInfo.Delete();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; construction continues and loading is attempted
                // anyway.
                logger.Error("创建文件夹失败 - " + ex.Message);
            }
        }

        /// <summary>
        /// An empty string from LoadFile means no file or an unreadable one, and all defaults stay.
        /// Every top-level key must be present. A missing one throws, which sends control to the
        /// catch. Fields already assigned before the throw keep their loaded values. For example,
        /// currentMode may be loaded while the stopwatch falls back to its defaults.
        /// </summary>
        private void LoadLocalSetting()
        {
            try
            {
                string content = LoadFile();
                if (!string.IsNullOrEmpty(content))
                {
                    JObject jObject = JObject.Parse(content);
                    currentMode = jObject["currentMode"].Value<int>();
                    isShowMain = jObject["isShowMain"].Value<bool>();

                    string stopwatchObject = jObject["stopwatchSetting"].ToString();
                    // The stopwatch object is replaced wholesale by the deserialized instance.
                    stopwatchSetting = JsonConvert.DeserializeObject<StopwatchSetting>(stopwatchObject);

                    // Countdown and date-time values are copied field by field into the existing
                    // instances. Their format lists stay as built in their constructors, and any
                    // other data in those JSON sections is ignored.
                    var countdown = JsonConvert.DeserializeObject<CountdownSetting>(jObject["countdownSetting"].ToString());
                    countdownSetting.CountdownUserSelectedFormat = countdown.CountdownUserSelectedFormat;
                    countdownSetting.CountdownUserDefinedFormat = countdown.CountdownUserDefinedFormat;
                    countdownSetting.CountHour = countdown.CountHour;
                    countdownSetting.CountMinute = countdown.CountMinute;
                    countdownSetting.CountSecond = countdown.CountSecond;
                    countdownSetting.EndText = countdown.EndText;
                    countdownSetting.IsAutoRestart = countdown.IsAutoRestart;
                    countdownSetting.WaitSeconds = countdown.WaitSeconds;

                    var datetime = JsonConvert.DeserializeObject<DatetimeSetting>(jObject["datetimeSetting"].ToString());
                    datetimeSetting.DateTimeUserSelectedFormat = datetime.DateTimeUserSelectedFormat;
                    datetimeSetting.DateTimeUserDefinedFormat = datetime.DateTimeUserDefinedFormat;
                }
            }
            catch (Exception ex)
            {
                logger.Error("LoadLocalConfig Exception：" + ex.Message);
                // Any parse or type failure deletes the file, so the same bad content cannot break
                // the next start. The next save writes a fresh file.
                FileInfo file = new FileInfo(ConfigFilePath);
                if (file.Exists)
                    file.Delete();
                logger.Debug("Delete Config File:" + file.FullName);
            }
        }

        /// <summary>
        /// Builds a dictionary so the file holds exactly the five top-level keys that
        /// LoadLocalSetting reads. The nested objects are written through their public properties,
        /// so the format lists land in the file too, although loading never copies them back.
        /// </summary>
        private void SaveLocalSetting()
        {
            try
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("currentMode", currentMode);
                dict.Add("isShowMain", isShowMain);
                dict.Add("stopwatchSetting", stopwatchSetting);
                dict.Add("countdownSetting", countdownSetting);
                dict.Add("datetimeSetting", datetimeSetting);

                var value = JsonConvert.SerializeObject(dict);
                SaveFile(value);
            }
            catch (Exception ex)
            {
                // A failed save is only logged; the new value stays in memory and is lost at exit.
                logger.Error("SaveLocalConfig Exception：" + ex.Message);
            }
        }

        /// <summary>
        /// Truncate overwrites an existing file and Create makes a new one, so the file always
        /// holds only the latest JSON. Encoding.UTF8.GetBytes emits no byte-order mark.
        /// </summary>
        private void SaveFile(string content)
        {
            string saveFile = ConfigFilePath;
            try
            {
                var writeContent = Encoding.UTF8.GetBytes(content);
                FileMode fileMode = File.Exists(saveFile) ? FileMode.Truncate : FileMode.Create;
                using (FileStream fs = new FileStream(saveFile, fileMode, FileAccess.Write))
                {
                    fs.Write(writeContent, 0, writeContent.Length);
                    fs.Flush();
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                logger.Error("Save content to " + saveFile + " exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the whole file decoded as UTF-8, or an empty string when the file is missing or
        /// the read fails. LoadLocalSetting treats both cases as no saved settings.
        /// </summary>
        private string LoadFile()
        {
            string loadFile = ConfigFilePath;
            try
            {
                if (!File.Exists(loadFile))
                {
                    return "";
                }
                using (MemoryStream memoryStream = new MemoryStream())
                using (FileStream fs = new FileStream(loadFile, FileMode.Open, FileAccess.Read))
                {
                    fs.CopyTo(memoryStream);
                    memoryStream.Flush();
                    var result = Encoding.UTF8.GetString(memoryStream.ToArray());
                    memoryStream.Close();
                    memoryStream.Dispose();

                    return result;
                }
            }
            catch (Exception ex)
            {
                logger.Error("Load " + loadFile + " exception: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Like the setters below, it saves even when the value is unchanged, rewriting the file on
        /// every assignment.
        /// </summary>
        public int CurrentMode
        {
            get
            {
                return currentMode;
            }
            set
            {
                currentMode = value;
                SaveLocalSetting();
            }
        }

        public bool IsShowMain
        {
            get
            {
                return isShowMain;
            }
            set
            {
                isShowMain = value;
                SaveLocalSetting();
            }
        }

        public bool IsShowHour
        {
            get
            {
                return stopwatchSetting.IsShowHour;
            }
            set
            {
                stopwatchSetting.IsShowHour = value;
                SaveLocalSetting();
            }
        }

        public int ShowStopwatchMillis
        {
            get
            {
                return stopwatchSetting.ShowStopwatchMillis;
            }
            set
            {
                stopwatchSetting.ShowStopwatchMillis = value;
                SaveLocalSetting();
            }
        }

        public int StartHour
        {
            get
            {
                return stopwatchSetting.StartHour;
            }
            set
            {
                stopwatchSetting.StartHour = value;
                SaveLocalSetting();
            }
        }

        public int StartMinute
        {
            get
            {
                return stopwatchSetting.StartMinute;
            }
            set
            {
                stopwatchSetting.StartMinute = value;
                SaveLocalSetting();
            }
        }

        public int StartSecond
        {
            get
            {
                return stopwatchSetting.StartSecond;
            }
            set
            {
                stopwatchSetting.StartSecond = value;
                SaveLocalSetting();
            }
        }

        /// <summary>
        /// Read-only view of the list built by CountdownSetting; it is not settable and not
        /// restored from the file.
        /// </summary>
        public IEnumerable<IDatetimeFormat> CountdownFormatList => countdownSetting.CountdownFormatList;

        public int CountdownUserSelectedFormat
        {
            get
            {
                return countdownSetting.CountdownUserSelectedFormat;
            }
            set
            {
                countdownSetting.CountdownUserSelectedFormat = value;
                SaveLocalSetting();
            }
        }

        public string CountdownUserDefinedFormat
        {
            get
            {
                return countdownSetting.CountdownUserDefinedFormat;
            }
            set
            {
                // Empty or null input is ignored, so a custom countdown format can never be
                // cleared. An unchanged value skips the disk write. The date-time counterpart
                // below has neither check.
                if(!string.IsNullOrEmpty(value) && value != countdownSetting.CountdownUserDefinedFormat)
                {
                    countdownSetting.CountdownUserDefinedFormat = value;
                    SaveLocalSetting();
                }
            }
        }

        public int CountHour
        {
            get
            {
                return countdownSetting.CountHour;
            }
            set
            {
                countdownSetting.CountHour = value;
                SaveLocalSetting();
            }
        }

        public int CountMinute
        {
            get
            {
                return countdownSetting.CountMinute;
            }
            set
            {
                countdownSetting.CountMinute = value;
                SaveLocalSetting();
            }
        }

        public int CountSecond
        {
            get
            {
                return countdownSetting.CountSecond;
            }
            set
            {
                countdownSetting.CountSecond = value;
                SaveLocalSetting();
            }
        }

        public string EndText
        {
            get
            {
                return countdownSetting.EndText;
            }
            set
            {
                countdownSetting.EndText = value;
                SaveLocalSetting();
            }
        }

        public bool IsAutoRestart
        {
            get
            {
                return countdownSetting.IsAutoRestart;
            }
            set
            {
                countdownSetting.IsAutoRestart = value;
                SaveLocalSetting();
            }
        }

        public int WaitSeconds
        {
            get
            {
                return countdownSetting.WaitSeconds;
            }
            set
            {
                countdownSetting.WaitSeconds = value;
                SaveLocalSetting();
            }
        }

        public IEnumerable<IDatetimeFormat> DatetimeFormatList => datetimeSetting.DatetimeFormatList;

        public int DateTimeUserSelectedFormat
        {
            get
            {
                return datetimeSetting.DateTimeUserSelectedFormat;
            }
            set
            {
                datetimeSetting.DateTimeUserSelectedFormat = value;
                SaveLocalSetting();
            }
        }

        public string DateTimeUserDefinedFormat
        {
            get
            {
                return datetimeSetting.DateTimeUserDefinedFormat;
            }
            set
            {
                // Accepts any value, including empty, and saves it.
                datetimeSetting.DateTimeUserDefinedFormat = value;
                SaveLocalSetting();
            }
        }
    }

    /// <summary>
    /// Stopwatch defaults: minutes-only display, milliseconds shown, and counting from zero.
    /// Json.NET builds this type directly when settings are loaded.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class StopwatchSetting : IStopwatchSetting
    {
        public StopwatchSetting()
        {
            IsShowHour = false;
            ShowStopwatchMillis = (int)ShowMillisType.Show;
            StartHour = 0;
            StartMinute = 0;
            StartSecond = 0;
        }

        public bool IsShowHour { get; set; }

        public int ShowStopwatchMillis { get; set; }

        public int StartHour { get; set; }

        public int StartMinute { get; set; }

        public int StartSecond { get; set; }
    }

    [Obfuscation(Exclude = true)]
    public class CountdownSetting : ICountdownSetting
    {
        private List<DatetimeFormat> formatList;

        /// <summary>
        /// Defaults to a five-minute countdown with no end text and no auto-restart, a 60-second
        /// wait, and the hours-minutes-seconds-milliseconds format.
        /// </summary>
        public CountdownSetting()
        {
            CountHour = 0;
            CountMinute = 5;
            CountSecond = 0;
            EndText = "";
            IsAutoRestart = false;
            WaitSeconds = 60;

            CountdownUserSelectedFormat = (int)CountdownFormat.Hour_Minute_Second_Millis;
            // A TimeSpan custom format, since ClockControl formats a TimeSpan with it. Literal
            // colons and dots must be escaped with a backslash there.
            CountdownUserDefinedFormat = @"hh\:mm\:ss\.fff";

            InitFormatList();
        }

        /// <summary>
        /// ClockControl picks an entry by its position in this list using
        /// CountdownUserSelectedFormat, so this order decides which format each stored selection
        /// means.
        /// </summary>
        private void InitFormatList()
        {
            formatList = new List<DatetimeFormat>();
            // Each Value is a TimeSpan format, a space, then a label in parentheses. ClockControl
            // keeps only the text before "(", trimmed, as the format.
            formatList.Add(new DatetimeFormat((int)CountdownFormat.Day_Hour_Minute_Second_Millis, @"dd\:hh\:mm\:ss\.ff (天:时:分:秒.毫秒)"));
            formatList.Add(new DatetimeFormat((int)CountdownFormat.Day_Hour_Minute_Second, @"dd\:hh\:mm\:ss (天:时:分:秒)"));
            formatList.Add(new DatetimeFormat((int)CountdownFormat.Hour_Minute_Second_Millis, @"hh\:mm\:ss\.ff (时:分:秒.毫秒)"));
            formatList.Add(new DatetimeFormat((int)CountdownFormat.Hour_Minute_Second, @"hh\:mm\:ss (时:分:秒)"));
            formatList.Add(new DatetimeFormat((int)CountdownFormat.Minute_Second_Millis, @"mm\:ss\.ff (分:秒.毫秒)"));
            formatList.Add(new DatetimeFormat((int)CountdownFormat.Minute_Second, @"mm\:ss (分:秒)"));
            formatList.Add(new DatetimeFormat((int)CountdownFormat.Second_Millis, @"ss\.ff (秒.毫秒)"));
            formatList.Add(new DatetimeFormat((int)CountdownFormat.Second, @"ss (秒)"));
            // This label has no format part. ClockControl compares the Value with this exact text
            // to switch to CountdownUserDefinedFormat.
            formatList.Add(new DatetimeFormat((int)CountdownFormat.Define, @"自定义"));
        }

        public bool IsAutoRestart { get; set; }

        public int WaitSeconds { get; set; }

        public IEnumerable<IDatetimeFormat> CountdownFormatList => formatList;

        public int CountdownUserSelectedFormat { get; set; }

        public string CountdownUserDefinedFormat { get; set; }

        public int CountHour { get; set; }

        public int CountMinute { get; set; }

        public int CountSecond { get; set; }

        public string EndText { get; set; }
    }

    [Obfuscation(Exclude = true)]
    public class DatetimeSetting : IDatetimeSetting
    {
        /// <summary>
        /// Built in the constructor; ClockControl indexes it by position with
        /// DateTimeUserSelectedFormat.
        /// </summary>
        private List<DatetimeFormat> formatList;

        public DatetimeSetting()
        {
            DateTimeUserSelectedFormat = (int)clock.Abstract.DatetimeFormat.Format1;
            DateTimeUserDefinedFormat = "yyyy/MM/dd HH:mm:ss";

            InitFormatList();
        }

        private void InitFormatList()
        {
            formatList = new List<DatetimeFormat>();
            // These Values are DateTime format strings used as they stand, with no label to strip.
            formatList.Add(new DatetimeFormat((int)clock.Abstract.DatetimeFormat.Format1, "yyyy-MM-dd HH:mm:ss"));
            formatList.Add(new DatetimeFormat((int)clock.Abstract.DatetimeFormat.Format2, "yyyy-MM-dd dddd HH:mm:ss"));
            formatList.Add(new DatetimeFormat((int)clock.Abstract.DatetimeFormat.Format3, "yyyy年MM月dd日 HH:mm:ss"));
            formatList.Add(new DatetimeFormat((int)clock.Abstract.DatetimeFormat.Format4, "yyyy年MM月dd日 dddd HH:mm:ss"));
            // Same exact-text check as the countdown list: this entry makes ClockControl use
            // DateTimeUserDefinedFormat.
            formatList.Add(new DatetimeFormat((int)clock.Abstract.DatetimeFormat.Define, "自定义"));
        }

        public IEnumerable<IDatetimeFormat> DatetimeFormatList => formatList;

        public int DateTimeUserSelectedFormat { get; set; }

        public string DateTimeUserDefinedFormat { get; set; }
    }

    /// <summary>
    /// An immutable pairing of an enum index with a format string, shared by both format lists.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class DatetimeFormat : IDatetimeFormat
    {
        public DatetimeFormat(int index, string value)
        {
            Index = index;
            Value = value;
        }

        public int Index { get; }

        public string Value { get; }
    }
}
