using System.Collections.Specialized;
using Newtonsoft.Json.Linq;

namespace InsuServer;

/// <summary>The insurance centre: one handler per trade number (infno).</summary>
public static class Center
{
    static readonly Dictionary<string, Func<JObject, JToken>> trades = new Dictionary<string, Func<JObject, JToken>>
    {
        ["9001"] = SignIn,
        ["1101"] = PatientInfo,
        ["1161"] = ReadCardInfo,
        ["1192"] = IdentityVerify,
        ["5301"] = ChronicRecords,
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

    /// <summary>The person a certificate identifies: 01 voucher (with its certno), 02 ID number, 03 card.</summary>
    static JObject FindPerson(JToken data)
    {
        string certType = Program.Str(data, "mdtrt_cert_type");
        string certNo = Program.Str(data, "mdtrt_cert_no");
        JObject person = certType switch
        {
            "01" => certNo == "" ? null : Db.One("SELECT * FROM center_person WHERE certno = $p0", Program.Str(data, "certno")),
            "02" => Db.One("SELECT * FROM center_person WHERE certno = $p0", certNo),
            "03" => Db.One("SELECT * FROM center_person WHERE card_no = $p0", certNo.Split('|')[0]),
            _ => throw new RefusedException("就诊凭证类型无效：" + certType),
        };
        if (person == null)
            throw new RefusedException("未查询到参保人员信息");
        string name = Program.Str(data, "psn_name");
        if (name != "" && name != (string)person["psn_name"])
            throw new RefusedException("人员姓名与就诊凭证不符");
        return person;
    }

    /// <summary>baseinfo, insuinfo and idetinfo of a person, as 1101 and 1161 give them.</summary>
    static JObject PersonOutput(JObject person)
    {
        DateTime birth = DateTime.Parse((string)person["brdy"]);
        int age = DateTime.Today.Year - birth.Year - (DateTime.Today.DayOfYear < birth.DayOfYear ? 1 : 0);
        return new JObject
        {
            ["baseinfo"] = new JObject
            {
                ["psn_no"] = person["psn_no"], ["psn_cert_type"] = person["psn_cert_type"], ["certno"] = person["certno"],
                ["psn_name"] = person["psn_name"], ["gend"] = person["gend"], ["naty"] = person["naty"],
                ["brdy"] = person["brdy"], ["age"] = age,
            },
            ["insuinfo"] = Db.Query("SELECT balc, insutype, psn_type, psn_insu_stas, psn_insu_date, paus_insu_date, cvlserv_flag, insuplc_admdvs, emp_name FROM center_insuinfo WHERE psn_no = $p0", (string)person["psn_no"]),
            ["idetinfo"] = new JArray(),
        };
    }

    /// <summary>1101 person and insurance information, by medical certificate.</summary>
    static JToken PatientInfo(JObject env)
    {
        JToken data = env.SelectToken("input.data");
        JObject person = FindPerson(data);
        if (Program.Str(data, "mdtrt_cert_type") == "03")
            Db.Exec("INSERT OR REPLACE INTO center_terminal_card (dev_no, psn_no) VALUES ($p0, $p1)", Program.Str(env, "dev_no"), (string)person["psn_no"]);
        return PersonOutput(person);
    }

    /// <summary>1161 the card in the terminal's reader: the last card identified at that terminal.</summary>
    static JToken ReadCardInfo(JObject env)
    {
        JObject person = Db.One("SELECT p.* FROM center_terminal_card t JOIN center_person p ON p.psn_no = t.psn_no WHERE t.dev_no = $p0", Program.Str(env, "dev_no"));
        if (person == null)
            throw new RefusedException("终端未读取到社保卡");
        JObject output = PersonOutput(person);
        output["cardinfo"] = new JObject { ["cardno"] = person["card_no"], ["card_sn"] = person["card_sn"], ["ecToken"] = "" };
        return output;
    }

    /// <summary>1192 identity check of the person a certificate names.</summary>
    static JToken IdentityVerify(JObject env)
    {
        JToken data = env.SelectToken("input.data");
        JObject person = Db.One("SELECT * FROM center_person WHERE certno = $p0", Program.Str(data, "certno"));
        if (person == null || (Program.Str(data, "psn_name") != "" && Program.Str(data, "psn_name") != (string)person["psn_name"]))
            throw new RefusedException("身份核验未通过");
        return new JObject { ["result"] = new JObject { ["psn_no"] = person["psn_no"], ["psn_name"] = person["psn_name"], ["certno"] = person["certno"], ["vrf_rslt"] = "1" } };
    }

    /// <summary>5301 chronic and special disease filings of a person.</summary>
    static JToken ChronicRecords(JObject env)
    {
        return new JObject { ["feedetail"] = Db.Query("SELECT psn_no, opsp_dise_code, opsp_dise_name, begndate, enddate FROM center_chronic WHERE psn_no = $p0", Program.Str(env, "input.data.psn_no")) };
    }
}
