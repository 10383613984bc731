using Newtonsoft.Json.Linq;

namespace InsuServer;

/// <summary>The HIS service (/his) and the insurance platform (/insu): one handler per code.</summary>
public static class Platform
{
    static readonly Dictionary<string, Func<JObject, JToken>> insu = new Dictionary<string, Func<JObject, JToken>>
    {
        ["09010001"] = SaveSignRecord,
    };

    static readonly Dictionary<string, Func<JObject, JToken>> his = new Dictionary<string, Func<JObject, JToken>>
    {
    };

    public static JObject Error(string message)
    {
        return new JObject { ["errorCode"] = -1, ["errorMessage"] = message, ["result"] = null };
    }

    public static JObject Handle(string service, JObject request, string authorization)
    {
        try
        {
            if (string.IsNullOrEmpty(authorization))
                throw new RefusedException("未授权的请求");
            string code = Program.Str(request, "code");
            var handlers = service == "his" ? his : insu;
            if (!handlers.TryGetValue(code, out var handler))
                throw new RefusedException("不支持的服务代码：" + code);
            JToken result = handler(request["params"]?[0] as JObject ?? new JObject());
            return new JObject { ["errorCode"] = 0, ["errorMessage"] = "", ["result"] = result };
        }
        catch (RefusedException ex)
        {
            return Error(ex.Message);
        }
    }

    /// <summary>09010001 save the sign-in record.</summary>
    static JToken SaveSignRecord(JObject p)
    {
        string signNo = Program.Str(p, "signNo");
        if (signNo == "")
            throw new RefusedException("签到号为空");
        long id = Db.Insert("INSERT INTO MI_Iris_SignRecord (Hospital_Dr, Interface_Dr, SignNo, UserCode, UserName, Mac, SignTime) VALUES ($p0, $p1, $p2, $p3, $p4, $p5, $p6)",
            Program.Str(p, "hospitalDr"), Program.Str(p, "interfaceDr"), signNo, Program.Str(p, "userCode"), Program.Str(p, "userName"), Program.Str(p, "mac"), Program.Now());
        return new JObject { ["ID"] = id };
    }
}
