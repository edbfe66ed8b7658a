// Stand-in for the game server: an HTTP listener on a loopback port that answers the game's *.do
// calls with "<code>&<json>" and serves the notice pictures (/img/<name>.png), which are blank art:
// the bytes of their own address.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8642");
            Server s = Server.Start(port);
            Console.WriteLine("listening on " + s.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public partial class Server
    {
        HttpListener listener;
        public string BaseUrl { get; private set; }

        public static Server Start(int port)
        {
            var s = new Server { BaseUrl = "http://127.0.0.1:" + port + "/" };
            s.LoadTables();
            s.Seed();
            s.listener = new HttpListener();
            s.listener.Prefixes.Add(s.BaseUrl);
            s.listener.Start();
            new Thread(s.Loop) { IsBackground = true }.Start();
            return s;
        }

        public void Stop()
        {
            listener.Close();
        }

        // One request at a time, so the state needs no locks.
        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                string[] url = ctx.Request.RawUrl.Split('?', 2);
                string path = url[0];
                byte[] body;
                if (path.EndsWith(".do"))
                {
                    ctx.Response.ContentType = "text/plain; charset=utf-8";
                    body = Encoding.UTF8.GetBytes(Request(path.Substring(path.LastIndexOf('/') + 1), url.Length > 1 ? url[1] : ""));
                }
                else if (path.StartsWith("/img/") && path.EndsWith(".png"))
                {
                    ctx.Response.ContentType = "image/png";
                    body = Encoding.UTF8.GetBytes(path);
                }
                else
                {
                    ctx.Response.StatusCode = 404;
                    body = new byte[0];
                }
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        // The query is form-decoded, as a web server does: '+' reads as a space.
        string Request(string api, string query)
        {
            var q = new Dictionary<string, string>();
            foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                q[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
            try
            {
                object result = Answer(api.Substring(0, api.Length - 3), q);
                return result == null ? "88888&{}" : "0&" + JsonSerializer.Serialize(result, Json);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("game server: " + api + ": " + e.Message);
                return "1&{}";
            }
        }

        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    }
}
