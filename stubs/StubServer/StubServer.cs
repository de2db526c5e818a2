// Stand-in for the two servers Installer.NET talks to, which can't be had here:
// - the event log server at the ydLogUr setting (path /ydlog): checks each event's signature as
//   that server does and prints the event;
// - the ad attribution server at the getAdsUrl setting (path /ads): a plain stand-in that answers
//   with attribution values for the device that asks.
// Usage: StubServer.exe [prefix], the prefix defaulting to http://127.0.0.1:8765/.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public class StubServer
    {
        private static readonly string DEFAULT_PREFIX = "http://127.0.0.1:8765/";
        // The key LogManager signs its events with.
        private static readonly string YD_SIGN_KEY = "YOUR_YD_SIGN_KEY";

        private readonly HttpListener listener = new HttpListener();

        public StubServer(string prefix)
        {
            listener.Prefixes.Add(prefix);
        }

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : DEFAULT_PREFIX;
            new StubServer(prefix).Start();
            Console.WriteLine("Stub server listening on " + prefix + " (ydlog, ads); Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            Task.Run(() => Serve());
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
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
                string rawUrl = context.Request.RawUrl;
                int queryStart = rawUrl.IndexOf('?');
                var query = HttpUtility.ParseQueryString(queryStart < 0 ? "" : rawUrl.Substring(queryStart + 1));
                string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                string answer;
                if (path.EndsWith("/ydlog"))
                {
                    answer = TakeEvent(query["t"], query["sign"], query["data"]);
                }
                else if (path.EndsWith("/ads"))
                {
                    answer = string.Format("{{\"utm_source\":\"stub\",\"utm_campaign\":\"cid_{0}\",\"user_id\":\"{1}\",\"utm_id\":\"{2}\"}}",
                        query["cid"], query["did"], query["gameid"]);
                }
                else
                {
                    context.Response.StatusCode = 404;
                    answer = "{\"code\":404,\"msg\":\"not found\"}";
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Takes the event only when sign is the MD5 hex of the sign key + t + data.
        /// </summary>
        private string TakeEvent(string t, string sign, string data)
        {
            if (t == null || data == null || !MD5Hex(YD_SIGN_KEY + t + data).Equals(sign))
            {
                Console.WriteLine("Refused an event with a bad sign: " + data);
                return "{\"code\":1,\"msg\":\"bad sign\"}";
            }
            try
            {
                JObject header = JObject.Parse(data);
                Console.WriteLine("Event: event=" + header["event"] + " eventname=" + header["eventname"] + " eventvalue=" + header["eventvalue"]);
                return "{\"code\":0,\"msg\":\"ok\"}";
            }
            catch (Exception)
            {
                Console.WriteLine("Refused an event whose data is not a JSON object: " + data);
                return "{\"code\":2,\"msg\":\"bad data\"}";
            }
        }

        private static string MD5Hex(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
