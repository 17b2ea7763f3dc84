// Stand-in for the clock console's config API server (GET /api/Config), which cannot be reached.
// It answers on http://127.0.0.1:PORT/ from its own config.json; start it and set CLOCK_CONFIG_API
// to http://127.0.0.1:PORT/api/Config so that clock.Service.AppConfig asks it.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace ConfigServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            Start(port, Path.Combine(AppContext.BaseDirectory, "config.json"));
            Console.WriteLine($"ConfigServer: http://127.0.0.1:{port}/api/Config");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts answering on 127.0.0.1:port in the background; Stop the returned listener to end.
        /// </summary>
        public static HttpListener Start(int port, string configFile)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Answer(context, configFile);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context, string configFile)
        {
            var response = context.Response;
            if (context.Request.HttpMethod != "GET" || context.Request.Url.AbsolutePath != "/api/Config")
            {
                response.StatusCode = 404;
                response.Close();
                return;
            }
            var body = Encoding.UTF8.GetBytes(BuildAnswer(configFile));
            response.ContentType = "application/json; charset=utf-8";
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        private static string BuildAnswer(string configFile)
        {
            try
            {
                var config = JsonNode.Parse(File.ReadAllText(configFile));
                string qq = (string)config["qq"];
                string qqLink = (string)config["qqLink"];
                if (qq != null && qqLink != null)
                {
                    return JsonSerializer.Serialize(new { success = true, data = new { qq, qqLink } });
                }
                return JsonSerializer.Serialize(new { success = false, errors = "config.json has no qq or qqLink" });
            }
            catch (Exception ex)
            {
                return JsonSerializer.Serialize(new { success = false, errors = "config.json cannot be read: " + ex.Message });
            }
        }
    }
}
