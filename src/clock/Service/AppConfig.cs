/*
 * Fetches two settings, QQ and QQLink, from a remote JSON endpoint on a background task when the
 * singleton is built. Every outcome sets fixed fallback values: a failed HTTP status, a reply with
 * success false, or any exception. Every outcome then sets IsReady and raises Ready. The
 * constructor returns before the fetch ends, so QQ and QQLink stay null until then. Consumers
 * should check IsReady before relying on them, because a handler attached after the task finished
 * never receives Ready.
 */
using Calabash.Common;
using clock.Abstract;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace clock.Service
{
    [Inject(LifetimeType.Singleton)]
    public class AppConfig : IAppConfig
    {
        private readonly ILogger logger;

        public AppConfig(ILoggerProvider loggerProvider)
        {
            logger = loggerProvider.GetLogger("Clock.AppConfig");
            InitAppConfig();
        }

        /// <summary>
        /// Public, so calling it again starts another fetch, which overwrites both values and
        /// raises Ready again.
        /// </summary>
        public void InitAppConfig()
        {
            // The blocking .Result calls run on a thread-pool thread, so the constructor and its
            // caller never wait for the network.
            Task.Run(() =>
            {
                try
                {
                    // The CLOCK_CONFIG_API environment variable, when set, replaces the built-in
                    // endpoint.
                    string apiAddress = Environment.GetEnvironmentVariable("CLOCK_CONFIG_API") ?? "https://config.example/api/Config";
                    using (HttpClient client = new HttpClient())
                    {
                        HttpResponseMessage response = client.GetAsync(apiAddress).Result;
                        if (response.IsSuccessStatusCode)
                        {
                            string content = response.Content.ReadAsStringAsync().Result;
                            JObject json = JObject.Parse(content);
                            // If "success", "data" or one of its keys is missing, an exception is
                            // thrown, and the catch below uses the fallback values.
                            bool success = json["success"].Value<bool>();
                            if (success)
                            {
                                // On success the reply must carry a "data" object with string
                                // fields "qq" and "qqLink".
                                var data = json["data"].Value<JToken>();
                                QQ = data["qq"].Value<string>();
                                QQLink = data["qqLink"].Value<string>();
                            }
                            else
                            {
                                var error = json["errors"].Value<string>();
                                logger.Error("InitAppConfig Error：" + error);
                                QQ = "123456789";
                                QQLink = "";
                            }
                        }
                        else
                        {
                            // A non-success HTTP status takes the fallback values without writing
                            // to the log.
                            QQ = "123456789";
                            QQLink = "";
                        }

                        // IsReady is set before Ready fires, so handlers that read it see true.
                        // Ready is raised on the pool thread, not the caller's thread.
                        IsReady = true;
                        Ready?.Invoke(this, EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    // Covers network, parse and missing-key failures alike, so readiness is always
                    // signalled even when the fetch fails.
                    logger.Error("InitAppConfig Exception：" + ex.Message);
                    QQ = "123456789";
                    QQLink = "";
                    IsReady = true;
                    Ready?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public string QQ { get; private set; }

        public string QQLink { get; private set; }

        public string HelpUrl => "https://docs.example/help";

        public bool IsReady { get; private set; }
        public event EventHandler? Ready;
    }
}
