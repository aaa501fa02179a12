// Stand-in for the Global App Configuration Service (GACS) settings service, which can't be had here.
// Usage: GacsServer <settings.json> <prefix, e.g. http://127.0.0.1:5089/>
// The settings file maps store url -> settings object; GET ?storeUrl=... answers 200 with that
// store's settings, or 404 when the file has none for it.
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Stubs
{
    public static class GacsServer
    {
        public static void Main(string[] args)
        {
            Start(args[0], args[1]);
            Console.WriteLine($"GACS stand-in listening on {args[1]}");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts answering on the prefix in the background; stop it with the listener's Stop
        /// </summary>
        public static HttpListener Start(string settingsFile, string prefix)
        {
            var settings = JObject.Parse(File.ReadAllText(settingsFile));
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() => Serve(listener, settings)) { IsBackground = true }.Start();
            return listener;
        }

        private static void Serve(HttpListener listener, JObject settings)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception exception) when (exception is HttpListenerException || exception is ObjectDisposedException)
                {
                    // the listener was stopped
                    return;
                }

                var storeSettings = settings[context.Request.QueryString["storeUrl"] ?? string.Empty];
                using (var response = context.Response)
                {
                    response.StatusCode = storeSettings == null ? 404 : 200;
                    if (storeSettings != null)
                    {
                        var body = Encoding.UTF8.GetBytes(storeSettings.ToString());
                        response.ContentType = "application/json";
                        response.OutputStream.Write(body, 0, body.Length);
                    }
                }
            }
        }
    }
}
