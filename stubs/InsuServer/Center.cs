using System.Collections.Specialized;
using Newtonsoft.Json.Linq;

namespace InsuServer;

/// <summary>The insurance centre: one handler per trade number (infno).</summary>
public static class Center
{
    static readonly Dictionary<string, Func<JObject, JToken>> trades = new Dictionary<string, Func<JObject, JToken>>
    {
        ["9001"] = SignIn,
    };

    public static JObject Handle(JObject envelope, NameValueCollection headers)
    {
        string infno = Program.Str(envelope, "infno");
        JObject reply = new JObject
        {
            ["infcode"] = 0,
            ["inf_refmsgid"] = Program.Str(envelope, "msgid"),
            ["refmsg_time"] = Program.Now(),
            ["err_msg"] = "",
            ["output"] = new JObject(),
        };
        try
        {
            string signed = "_api_access_key=" + headers["_api_access_key"] + "&_api_name=" + headers["_api_name"]
                + "&_api_timestamp=" + headers["_api_timestamp"] + "&_api_version=" + headers["_api_version"];
            if (string.IsNullOrEmpty(headers["_api_signature"]) || Program.Sha256Hex(signed) != headers["_api_signature"])
                throw new RefusedException("签名校验失败");
            if (!trades.TryGetValue(infno, out var trade))
                throw new RefusedException("不支持的交易：" + infno);
            reply["output"] = trade(envelope);
        }
        catch (RefusedException ex)
        {
            reply["infcode"] = -1;
            reply["err_msg"] = ex.Message;
        }
        return reply;
    }

    /// <summary>9001 sign-in: a registered operator gets a new sign number.</summary>
    static JToken SignIn(JObject env)
    {
        string opter = Program.Str(env, "input.signIn.opter_no");
        if (Db.One("SELECT opter_no FROM center_operator WHERE opter_no = $p0", opter) == null)
            throw new RefusedException("操作员未备案：" + opter);
        string time = Program.Now();
        long id = Db.Insert("INSERT INTO center_sign (opter_no, mac, sign_time) VALUES ($p0, $p1, $p2)",
            opter, Program.Str(env, "input.signIn.mac"), time);
        string signNo = DateTime.Now.ToString("yyyyMMddHHmmss") + id.ToString().PadLeft(6, '0');
        Db.Exec("UPDATE center_sign SET sign_no = $p0 WHERE id = $p1", signNo, id);
        return new JObject { ["signinoutb"] = new JObject { ["sign_time"] = time, ["sign_no"] = signNo } };
    }
}
