/*
 * Integration tests for AppConfig. Each test serves a temporary config.json through ConfigServer
 * on a free loopback port, points CLOCK_CONFIG_API at it, and waits up to ten seconds for Ready.
 * One test checks that the served qq and qqLink come through. The other checks that a file missing
 * them still ends ready, with fallback values.
 */
using Calabash.Common;
using clock.Service;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace clock.Tests
{
    public class AppConfigTests
    {
        private static (AppConfig Config, bool Raised) FetchFrom(string configJson)
        {
            // Port 0 makes the OS pick a free port. The listener is stopped again so HttpListener
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string configFile = Path.GetTempFileName();
            File.WriteAllText(configFile, configJson);
            var server = ConfigServer.Program.Start(port, configFile);
            try
            {
                Environment.SetEnvironmentVariable("CLOCK_CONFIG_API", $"http://127.0.0.1:{port}/api/Config");
                using var ready = new ManualResetEventSlim();
                var config = new AppConfig(new LoggerProvider());
                config.Ready += (o, e) => ready.Set();
                // Wait returns false instead of hanging when Ready never fires, and the tests
                // assert on that flag.
                bool raised = ready.Wait(TimeSpan.FromSeconds(10));
                return (config, raised);
            }
            finally
            {
                // Runs even if waiting fails, so the server stops and the temp file is removed.
                server.Stop();
                File.Delete(configFile);
            }
        }

        [Fact]
        public void SuccessGivesTheServedValues()
        {
            var (config, raised) = FetchFrom("{\"qq\":\"555666\",\"qqLink\":\"https://qq.example/join\"}");

            Assert.True(raised);
            Assert.True(config.IsReady);
            Assert.Equal("555666", config.QQ);
            Assert.Equal("https://qq.example/join", config.QQLink);
        }

        [Fact]
        public void RefusalGivesTheFallbackValuesAndStillBecomesReady()
        {
            // "{}" has no qq, so BuildAnswer replies success false. The expected values below are
            // AppConfig's fallbacks.
            var (config, raised) = FetchFrom("{}");

            Assert.True(raised);
            Assert.True(config.IsReady);
            Assert.Equal("123456789", config.QQ);
            Assert.Equal("", config.QQLink);
        }
    }
}
