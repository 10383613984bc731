// Stand-in server, not the real thing: it plays the insurance centre (/center), the HIS service
// (/his) and the insurance platform (/insu) for DordaVik on 127.0.0.1. Its state is a SQLite file
// made afresh at every start from the seed data under data/. README.md lists what it answers.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace InsuServer;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 18600;
        string dbPath = Path.Combine(Path.GetTempPath(), "insuserver-" + port + ".db");
        Db.Create(dbPath, Path.Combine(AppContext.BaseDirectory, "data"));

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("InsuServer listening on 127.0.0.1:" + port + ", state in " + dbPath);
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            JObject reply;
            try
            {
                JObject request = JObject.Parse(body);
                string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                if (path == "/center")
                    reply = Center.Handle(request, ctx.Request.Headers);
                else if (path == "/his" || path == "/insu")
                    reply = Platform.Handle(path.Substring(1), request, ctx.Request.Headers["Authorization"]);
                else
                    reply = Platform.Error("未知地址：" + path);
            }
            catch (Exception ex)
            {
                reply = Platform.Error("请求处理异常：" + ex.Message);
            }
            Console.WriteLine(ctx.Request.Url.AbsolutePath + " " + body.Length + "B -> " + reply.ToString(Newtonsoft.Json.Formatting.None).Length + "B");
            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    public static string Sha256Hex(string text)
    {
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }

    public static string Now()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public static string Str(JToken token, string path)
    {
        JToken t = token?.SelectToken(path);
        return t == null || t.Type == JTokenType.Null ? "" : t.ToString();
    }
}

/// <summary>A refusal: the server answers with the error shape of the endpoint.</summary>
public class RefusedException : Exception
{
    public RefusedException(string message) : base(message) { }
}
