using Newtonsoft.Json.Linq;

namespace InsuServer;

/// <summary>The HIS service (/his) and the insurance platform (/insu): one handler per code.</summary>
public static class Platform
{
    static readonly Dictionary<string, Func<JObject, JToken>> insu = new Dictionary<string, Func<JObject, JToken>>
    {
        ["09010001"] = SaveSignRecord,
        ["09010054"] = ConvertPatientInfo,
    };

    /// <summary>Codes whose reply carries the result's members beside errorCode.</summary>
    static readonly HashSet<string> besideErrorCode = new HashSet<string> { "09010054" };

    static readonly Dictionary<string, Func<JObject, JToken>> his = new Dictionary<string, Func<JObject, JToken>>
    {
        ["09020001"] = HisPatBaseInfo,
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
            JObject reply = new JObject { ["errorCode"] = 0, ["errorMessage"] = "", ["result"] = result };
            if (besideErrorCode.Contains(code))
                reply.Merge(result);
            return reply;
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

    static string DicName(string dicType, string code)
    {
        JObject row = Db.One("SELECT Name FROM HB_InsuDictionary WHERE DicType = $p0 AND Code = $p1", dicType, code);
        return row == null ? code : (string)row["Name"];
    }

    /// <summary>09010054 patient info code conversion: codes of baseinfo and insuinfo to their names.</summary>
    static JToken ConvertPatientInfo(JObject p)
    {
        JObject baseinfo = (JObject)p.SelectToken("output.baseinfo")?.DeepClone() ?? throw new RefusedException("缺少 baseinfo");
        baseinfo["gend"] = DicName("gend", Program.Str(baseinfo, "gend"));
        baseinfo["naty"] = DicName("naty", Program.Str(baseinfo, "naty"));
        JArray insuinfo = (JArray)p.SelectToken("output.insuinfo")?.DeepClone() ?? new JArray();
        foreach (JObject row in insuinfo.OfType<JObject>())
        {
            row["insutype_name"] = DicName("insutype", Program.Str(row, "insutype"));
            row["psn_type_name"] = DicName("psn_type", Program.Str(row, "psn_type"));
            row["psn_insu_stas_name"] = DicName("psn_insu_stas", Program.Str(row, "psn_insu_stas"));
        }
        return new JObject { ["baseinfo"] = baseinfo, ["insuinfo"] = insuinfo, ["idetinfo"] = p.SelectToken("output.idetinfo")?.DeepClone() ?? new JArray() };
    }

    /// <summary>09020001 (HIS) the patient of an admission.</summary>
    static JToken HisPatBaseInfo(JObject p)
    {
        JObject adm = Db.One("SELECT * FROM his_admission WHERE AdmID = $p0", Program.Str(p, "admID"));
        if (adm == null)
            throw new RefusedException("未找到就诊记录：" + Program.Str(p, "admID"));
        return new JObject { ["admID"] = adm["AdmID"], ["patName"] = adm["PatName"], ["certNo"] = adm["CertNo"], ["gender"] = adm["Gender"], ["admType"] = adm["AdmType"], ["deptName"] = adm["DeptName"] };
    }
}
