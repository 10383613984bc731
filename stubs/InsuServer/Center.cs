// Part of the InsuServer stand-in (not the real insurance centre): the centre's trades.
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;

namespace InsuServer;

/// <summary>The insurance centre: one handler per trade number (infno).</summary>
public static class Center
{
    /// <summary>The analysis warns of any single order whose amount is above this.</summary>
    const double WarnAmount = 400;

    static readonly Dictionary<string, Func<JObject, JToken>> trades = new Dictionary<string, Func<JObject, JToken>>
    {
        ["9001"] = SignIn,
        ["1101"] = PatientInfo,
        ["1161"] = ReadCardInfo,
        ["1192"] = IdentityVerify,
        ["5301"] = ChronicRecords,
        ["2401"] = InpatientRegister,
        ["2404"] = RegisterCancel,
        ["2301"] = FeeUpload,
        ["2302"] = FeeCancel,
        ["2402"] = Discharge,
        ["2405"] = DischargeCancel,
        ["2303"] = PreSettle,
        ["2304"] = Settle,
        ["2305"] = SettleCancel,
        ["2201"] = OutpatientRegister,
        ["2203A"] = OutpatientVisitUpload,
        ["2204"] = FeeUpload,
        ["2205"] = FeeCancel,
        ["2206"] = PreSettle,
        ["2207"] = Settle,
        ["3101"] = Analyse,
        ["3102"] = Analyse,
        ["3103"] = AnalysisFeedback,
        ["9102"] = FileDownload,
        ["1312"] = DirectoryQuery,
        ["1318"] = PriceCapQuery,
        ["3301"] = MappingUpload,
        ["3302"] = MappingCancel,
        ["4202"] = SelfPayFeeUpload,
    };

    static Center()
    {
        foreach (string trade in new[] { "1301", "1302", "1303", "1305", "1306", "1307", "1308", "1309", "1310", "1311", "1313", "1314", "1315", "1901" })
            trades[trade] = env => DirectoryDownload(trade, env);
    }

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

    static double Num(JToken token, string path)
    {
        string text = Program.Str(token, path);
        return text == "" ? 0 : double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The open (not cancelled) visit that mdtrt_id and psn_no name.</summary>
    static JObject Visit(JToken data)
    {
        JObject visit = Db.One("SELECT * FROM center_visit WHERE mdtrt_id = $p0 AND psn_no = $p1 AND state <> 'CANCELLED'", Program.Str(data, "mdtrt_id"), Program.Str(data, "psn_no"));
        return visit ?? throw new RefusedException("就诊信息不存在：" + Program.Str(data, "mdtrt_id"));
    }

    /// <summary>Opens a visit of the given type (I inpatient, O outpatient) and returns its mdtrt_id.</summary>
    static string OpenVisit(string visitType, JToken info, string iptOtpNo)
    {
        string psnNo = Program.Str(info, "psn_no");
        if (Db.One("SELECT psn_no FROM center_person WHERE psn_no = $p0", psnNo) == null)
            throw new RefusedException("未查询到参保人员：" + psnNo);
        if (visitType == "I" && Db.One("SELECT mdtrt_id FROM center_visit WHERE psn_no = $p0 AND visit_type = 'I' AND state IN ('REG', 'DISCHARGED')", psnNo) != null)
            throw new RefusedException("该人员已有在院登记，不能重复登记");
        long id = Db.Insert("INSERT INTO center_visit (psn_no, visit_type, insutype, med_type, begntime, ipt_otp_no, dise_codg, dise_name, insuplc_admdvs, state) VALUES ($p0, $p1, $p2, $p3, $p4, $p5, $p6, $p7, $p8, 'REG')",
            psnNo, visitType, Program.Str(info, "insutype"), Program.Str(info, "med_type"), Program.Str(info, "begntime"), iptOtpNo,
            Program.Str(info, "dise_codg"), Program.Str(info, "dise_name"), Program.Str(info, "insuplc_admdvs"));
        string mdtrtId = (visitType == "I" ? "ZY" : "MZ") + DateTime.Now.ToString("yyyyMMdd") + id.ToString().PadLeft(6, '0');
        Db.Exec("UPDATE center_visit SET mdtrt_id = $p0 WHERE id = $p1", mdtrtId, id);
        return mdtrtId;
    }

    /// <summary>2401 inpatient registration.</summary>
    static JToken InpatientRegister(JObject env)
    {
        JToken info = env.SelectToken("input.mdtrtinfo");
        if (Program.Str(info, "med_type") == "")
            throw new RefusedException("医疗类别不能为空");
        string mdtrtId = OpenVisit("I", info, Program.Str(info, "ipt_no"));
        return new JObject { ["result"] = new JObject { ["mdtrt_id"] = mdtrtId, ["psn_no"] = Program.Str(info, "psn_no"), ["ipt_otp_no"] = Program.Str(info, "ipt_no") } };
    }

    /// <summary>2404 registration cancel: only a registered visit without uploaded fees.</summary>
    static JToken RegisterCancel(JObject env)
    {
        JObject visit = Visit(env.SelectToken("input.data"));
        if ((string)visit["state"] != "REG")
            throw new RefusedException("该就诊已出院或已结算，不能撤销登记");
        if (Db.One("SELECT feedetl_sn FROM center_fee WHERE mdtrt_id = $p0", (string)visit["mdtrt_id"]) != null)
            throw new RefusedException("请先撤销费用明细");
        Db.Exec("UPDATE center_visit SET state = 'CANCELLED' WHERE mdtrt_id = $p0", (string)visit["mdtrt_id"]);
        return new JObject();
    }

    /// <summary>
    /// 2301/2204 fee upload. One plain rule prices each row from the directory: a code not in it
    /// (or level 03) is paid in full by the patient; above a price cap the excess is over-limit;
    /// of the rest a level-02 item pays its self-pay share first; what remains is in scope.
    /// </summary>
    static JToken FeeUpload(JObject env)
    {
        JArray rows = env.SelectToken("input.feedetail") as JArray ?? throw new RefusedException("费用明细为空");
        List<JObject> results = new List<JObject>();
        foreach (JToken row in rows)
        {
            JObject visit = Visit(row);
            if ((string)visit["state"] == "SETTLED")
                throw new RefusedException("该就诊已结算，不能上传费用");
            if (Db.One("SELECT feedetl_sn FROM center_fee WHERE mdtrt_id = $p0 AND feedetl_sn = $p1", (string)visit["mdtrt_id"], Program.Str(row, "feedetl_sn")) != null)
                throw new RefusedException("费用明细流水号重复：" + Program.Str(row, "feedetl_sn"));
        }
        foreach (JToken row in rows)
        {
            double cnt = Num(row, "cnt"), pric = Num(row, "pric"), amount = Num(row, "det_item_fee_sumamt");
            JObject item = Db.One("SELECT * FROM center_directory WHERE med_list_codg = $p0", Program.Str(row, "med_list_codg"));
            string level = item == null ? "03" : (string)item["chrgitm_lv"];
            double prop = item == null ? 1 : (double)item["selfpay_prop"];
            double cap = item == null ? 0 : (double)item["pric_uplmt_amt"];
            double fulamt = level == "03" ? amount : 0;
            double overlmt = level != "03" && cap > 0 && pric > cap ? Math.Round((pric - cap) * cnt, 2) : 0;
            double preselfpay = level == "03" ? 0 : Math.Round((amount - overlmt) * prop, 2);
            double inscp = Math.Round(amount - fulamt - overlmt - preselfpay, 2);
            Db.Exec("INSERT INTO center_fee VALUES ($p0, $p1, $p2, $p3, $p4, $p5, $p6, $p7, $p8, $p9, $p10, $p11, $p12, $p13, $p14, $p15, $p16)",
                Program.Str(row, "mdtrt_id"), Program.Str(row, "feedetl_sn"), Program.Str(row, "chrg_bchno"), Program.Str(row, "med_list_codg"),
                Program.Str(row, "medins_list_codg"), Program.Str(row, "fee_ocur_time"), cnt, pric, amount, level,
                item == null ? "" : (string)item["med_chrgitm_type"], prop, cap, fulamt, overlmt, preselfpay, inscp);
            results.Add(new JObject
            {
                ["feedetl_sn"] = Program.Str(row, "feedetl_sn"), ["det_item_fee_sumamt"] = amount, ["cnt"] = cnt, ["pric"] = pric,
                ["pric_uplmt_amt"] = cap, ["selfpay_prop"] = prop, ["fulamt_ownpay_amt"] = fulamt, ["overlmt_amt"] = overlmt,
                ["preselfpay_amt"] = preselfpay, ["inscp_scp_amt"] = inscp, ["chrgitm_lv"] = level,
                ["med_chrgitm_type"] = item == null ? "" : item["med_chrgitm_type"],
            });
        }
        return new JObject { ["result"] = new JArray(results) };
    }

    /// <summary>2302/2205 fee cancel: all fees of the visit ("0000") or one row.</summary>
    static JToken FeeCancel(JObject env)
    {
        JToken data = env.SelectToken("input.data");
        JObject visit = Visit(data);
        if ((string)visit["state"] == "SETTLED")
            throw new RefusedException("该就诊已结算，不能撤销费用");
        string sn = Program.Str(data, "feedetl_sn");
        Db.Exec("DELETE FROM center_fee WHERE mdtrt_id = $p0 AND ($p1 = '0000' OR $p1 = '' OR feedetl_sn = $p1)", (string)visit["mdtrt_id"], sn);
        return new JObject();
    }

    /// <summary>2402 discharge registration of a registered inpatient visit.</summary>
    static JToken Discharge(JObject env)
    {
        JToken info = env.SelectToken("input.dscginfo");
        JObject visit = Visit(info);
        if ((string)visit["visit_type"] != "I" || (string)visit["state"] != "REG")
            throw new RefusedException("该就诊不是在院状态，不能办理出院");
        Db.Exec("UPDATE center_visit SET state = 'DISCHARGED', endtime = $p0 WHERE mdtrt_id = $p1", Program.Str(info, "endtime"), (string)visit["mdtrt_id"]);
        return new JObject();
    }

    /// <summary>2405 discharge cancel: only a discharged visit that is not settled.</summary>
    static JToken DischargeCancel(JObject env)
    {
        JObject visit = Visit(env.SelectToken("input.data"));
        if ((string)visit["state"] != "DISCHARGED")
            throw new RefusedException("该就诊未出院或已结算，不能撤销出院");
        Db.Exec("UPDATE center_visit SET state = 'REG', endtime = NULL WHERE mdtrt_id = $p0", (string)visit["mdtrt_id"]);
        return new JObject();
    }

    /// <summary>
    /// The settlement of a visit's uploaded fees, by one plain rule: the fund pays a share of the
    /// in-scope amount (insurance type 310: 85%, 390: 70%, others 60%); the person pays the rest,
    /// from the account balance first when the account is used, then in cash.
    /// </summary>
    static JObject Compute(JToken data, JObject visit, string setlId)
    {
        JObject sums = Db.One("SELECT COUNT(*) AS n, ROUND(TOTAL(det_item_fee_sumamt), 2) AS sumamt, ROUND(TOTAL(fulamt_ownpay_amt), 2) AS fulamt, ROUND(TOTAL(overlmt_amt), 2) AS overlmt, ROUND(TOTAL(preselfpay_amt), 2) AS preselfpay, ROUND(TOTAL(inscp_scp_amt), 2) AS inscp FROM center_fee WHERE mdtrt_id = $p0", (string)visit["mdtrt_id"]);
        if ((long)sums["n"] == 0)
            throw new RefusedException("该就诊无上传的费用明细");
        double sumamt = (double)sums["sumamt"], inscp = (double)sums["inscp"];
        if (Program.Str(data, "medfee_sumamt") != "" && Math.Abs(Num(data, "medfee_sumamt") - sumamt) > 0.001)
            throw new RefusedException("医疗费总额(" + Program.Str(data, "medfee_sumamt") + ")与上传明细合计(" + sumamt + ")不符");
        string insutype = Program.Str(data, "insutype") != "" ? Program.Str(data, "insutype") : (string)visit["insutype"];
        double ratio = insutype == "310" ? 0.85 : insutype == "390" ? 0.7 : 0.6;
        double fund = Math.Round(inscp * ratio, 2);
        double psnPart = Math.Round(sumamt - fund, 2);
        JObject person = Db.One("SELECT * FROM center_person WHERE psn_no = $p0", (string)visit["psn_no"]);
        JObject insu = Db.One("SELECT * FROM center_insuinfo WHERE psn_no = $p0 AND insutype = $p1", (string)visit["psn_no"], insutype);
        double balc = insu == null ? 0 : (double)insu["balc"];
        double acct = Program.Str(data, "acct_used_flag") == "1" ? Math.Min(balc, psnPart) : 0;
        string fundType = insutype == "390" ? "390100" : "310100";
        return new JObject
        {
            ["setlinfo"] = new JObject
            {
                ["setl_id"] = setlId, ["mdtrt_id"] = visit["mdtrt_id"], ["psn_no"] = visit["psn_no"], ["psn_name"] = person["psn_name"],
                ["psn_cert_type"] = person["psn_cert_type"], ["certno"] = person["certno"], ["gend"] = person["gend"], ["brdy"] = person["brdy"],
                ["insutype"] = insutype, ["psn_type"] = insu?["psn_type"], ["med_type"] = visit["med_type"], ["insuplc_admdvs"] = visit["insuplc_admdvs"],
                ["setl_time"] = Program.Now(), ["mdtrt_cert_type"] = Program.Str(data, "mdtrt_cert_type"),
                ["medfee_sumamt"] = sumamt, ["fulamt_ownpay_amt"] = sums["fulamt"], ["overlmt_selfpay"] = sums["overlmt"],
                ["preselfpay_amt"] = sums["preselfpay"], ["inscp_scp_amt"] = inscp, ["hifp_pay"] = fund, ["fund_pay_sumamt"] = fund,
                ["psn_part_amt"] = psnPart, ["acct_pay"] = acct, ["psn_cash_pay"] = Math.Round(psnPart - acct, 2), ["hosp_part_amt"] = 0,
                ["balc"] = Math.Round(balc - acct, 2), ["clr_way"] = "1", ["clr_type"] = visit["visit_type"].ToString() == "I" ? "21" : "11",
            },
            ["setldetail"] = new JArray(new JObject
            {
                ["fund_pay_type"] = fundType, ["inscp_scp_amt"] = inscp, ["crt_payb_lmt_amt"] = 0, ["fund_payamt"] = fund, ["setl_proc_info"] = "",
            }),
        };
    }

    /// <summary>2303/2206 pre-settlement: the computed settlement, recorded nowhere.</summary>
    static JToken PreSettle(JObject env)
    {
        JToken data = env.SelectToken("input.data");
        return Compute(data, Visit(data), "");
    }

    /// <summary>2304/2207 settlement: an inpatient visit must be discharged; the settlement is recorded.</summary>
    static JToken Settle(JObject env)
    {
        JToken data = env.SelectToken("input.data");
        JObject visit = Visit(data);
        if ((string)visit["visit_type"] == "I" && (string)visit["state"] != "DISCHARGED")
            throw new RefusedException("请先办理出院登记");
        if ((string)visit["state"] == "SETTLED")
            throw new RefusedException("该就诊已结算");
        string setlId = "JS" + DateTime.Now.ToString("yyyyMMddHHmmss") + ((string)visit["mdtrt_id"]).Substring(10);
        JObject output = Compute(data, visit, setlId);
        Db.Exec("INSERT INTO center_setl VALUES ($p0, $p1, $p2, 'VALID', $p3, $p4, $p5)", setlId, (string)visit["mdtrt_id"], (string)visit["psn_no"], Program.Now(),
            output["setlinfo"].ToString(), output["setldetail"].ToString());
        Db.Exec("UPDATE center_visit SET state = 'SETTLED' WHERE mdtrt_id = $p0", (string)visit["mdtrt_id"]);
        return output;
    }

    /// <summary>2305/2208 settlement cancel: the visit goes back to its state before settlement.</summary>
    static JToken SettleCancel(JObject env)
    {
        JToken data = env.SelectToken("input.data");
        JObject setl = Db.One("SELECT * FROM center_setl WHERE setl_id = $p0 AND mdtrt_id = $p1 AND state = 'VALID'", Program.Str(data, "setl_id"), Program.Str(data, "mdtrt_id"));
        if (setl == null)
            throw new RefusedException("未查询到有效的结算信息：" + Program.Str(data, "setl_id"));
        JObject visit = Visit(data);
        Db.Exec("UPDATE center_setl SET state = 'CANCELLED' WHERE setl_id = $p0", (string)setl["setl_id"]);
        Db.Exec("UPDATE center_visit SET state = $p0 WHERE mdtrt_id = $p1", (string)visit["visit_type"] == "I" ? "DISCHARGED" : "REG", (string)visit["mdtrt_id"]);
        JObject setlinfo = JObject.Parse((string)setl["setlinfo"]);
        foreach (string key in new[] { "medfee_sumamt", "fund_pay_sumamt", "acct_pay", "psn_cash_pay" })
            setlinfo[key] = -(double)setlinfo[key];
        return new JObject { ["setlinfo"] = setlinfo };
    }

    /// <summary>2201 outpatient registration: opens an outpatient visit (mdtrt_id MZ…).</summary>
    static JToken OutpatientRegister(JObject env)
    {
        JToken data = env.SelectToken("input.data");
        string mdtrtId = OpenVisit("O", data, Program.Str(data, "ipt_otp_no"));
        return new JObject { ["data"] = new JObject { ["mdtrt_id"] = mdtrtId, ["psn_no"] = Program.Str(data, "psn_no"), ["ipt_otp_no"] = Program.Str(data, "ipt_otp_no") } };
    }

    /// <summary>2203A outpatient visit info: medical type and disease of a registered visit.</summary>
    static JToken OutpatientVisitUpload(JObject env)
    {
        JToken info = env.SelectToken("input.mdtrtinfo");
        JObject visit = Visit(info);
        if ((string)visit["state"] != "REG")
            throw new RefusedException("该就诊已结算，不能修改就诊信息");
        if (Program.Str(info, "med_type") == "")
            throw new RefusedException("医疗类别不能为空");
        Db.Exec("UPDATE center_visit SET med_type = $p0, dise_codg = $p1, dise_name = $p2 WHERE mdtrt_id = $p3",
            Program.Str(info, "med_type"), Program.Str(info, "dise_codg"), Program.Str(info, "dise_name"), (string)visit["mdtrt_id"]);
        return new JObject();
    }

    /// <summary>
    /// 3101/3102 pre- and in-process analysis. One plain rule: an order above WarnAmount raises a
    /// warning (jr_id). Data without any order cannot be analysed: the output holds no result.
    /// </summary>
    static JToken Analyse(JObject env)
    {
        JToken data = env.SelectToken("input.data");
        JArray orders = new JArray(data?.SelectTokens("fsi_encounter_dtos[*].fsi_order_dtos[*]") ?? Enumerable.Empty<JToken>());
        if (orders.Count == 0)
            return new JObject();
        JArray result = new JArray();
        foreach (JToken order in orders.Where(o => Num(o, "sumamt") > WarnAmount))
        {
            string content = "【" + Program.Str(order, "hilist_name") + "】单项金额" + Num(order, "sumamt") + "元，超过" + WarnAmount + "元";
            long id = Db.Insert("INSERT INTO center_warn (mdtrt_id, psn_no, trig_scen, rule_name, vola_cont, vola_amt, state) VALUES ($p0, $p1, $p2, '单项费用超限', $p3, $p4, 'ISSUED')",
                Program.Str(data, "curr_mdtrt_id"), Program.Str(data, "patn_id"), Program.Str(data, "trig_scen"), content, Num(order, "sumamt"));
            string jrId = "JR" + id.ToString().PadLeft(8, '0');
            Db.Exec("UPDATE center_warn SET jr_id = $p0 WHERE id = $p1", jrId, id);
            result.Add(new JObject
            {
                ["jr_id"] = jrId, ["rule_id"] = "R001", ["rule_name"] = "单项费用超限", ["vola_cont"] = content,
                ["patn_id"] = Program.Str(data, "patn_id"), ["mdtrt_id"] = Program.Str(data, "curr_mdtrt_id"),
                ["vola_amt"] = Num(order, "sumamt"), ["sev_deg"] = "2", ["vola_bhvr_type"] = "1",
            });
        }
        return new JObject { ["result"] = result };
    }

    /// <summary>3103 analysis feedback: each warning named must have been issued, and is marked handled.</summary>
    static JToken AnalysisFeedback(JObject env)
    {
        JArray warns = env.SelectToken("input.data.warns") as JArray ?? throw new RefusedException("反馈内容为空");
        foreach (JToken warn in warns)
        {
            if (Db.Exec("UPDATE center_warn SET state = 'HANDLED', dspo_way = $p0, dspo_way_rea = $p1 WHERE jr_id = $p2 AND state = 'ISSUED'",
                Program.Str(warn, "dspo_way"), Program.Str(warn, "dspo_way_rea"), Program.Str(warn, "warn_rslt_id")) == 0)
                throw new RefusedException("未查询到待处理的警示信息：" + Program.Str(warn, "warn_rslt_id"));
        }
        return new JObject();
    }

    /// <summary>13xx directory download: the first served version after the caller's.</summary>
    static JToken DirectoryDownload(string trade, JObject env)
    {
        JObject file = Db.One("SELECT * FROM center_dir_file WHERE trade = $p0 AND ver > $p1 ORDER BY ver", trade, Program.Str(env, "input.data.ver"));
        if (file == null)
            throw new RefusedException("当前版本已是最新版本，无可下载的目录文件");
        return new JObject { ["file_qury_no"] = file["filename"], ["filename"] = file["filename"], ["data_cnt"] = file["data_cnt"], ["dld_end_time"] = Program.Now() };
    }

    /// <summary>9102 file download: the served text zipped, as Base64 in the JSON reply.</summary>
    static JToken FileDownload(JObject env)
    {
        string filename = Program.Str(env, "input.fsDownloadIn.filename");
        if (Db.One("SELECT filename FROM center_dir_file WHERE filename = $p0", filename) == null)
            throw new RefusedException("文件不存在：" + filename);
        string entry = filename.Substring(0, filename.Length - 4);
        using MemoryStream zip = new MemoryStream();
        using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(zip, System.IO.Compression.ZipArchiveMode.Create, true))
        using (Stream target = archive.CreateEntry(entry).Open())
        using (Stream source = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "data", "directories", entry)))
            source.CopyTo(target);
        // This stub puts the zip into the JSON reply as Base64, whereas the insurance centre's
        // 9102 returns the zip file itself as a binary stream.
        return new JObject { ["filename"] = filename, ["filedata"] = Convert.ToBase64String(zip.ToArray()) };
    }

    /// <summary>1312 directory information: by code, or else by name and approval number patterns.</summary>
    static JToken DirectoryQuery(JObject env)
    {
        JToken data = env.SelectToken("input.data");
        return new JObject
        {
            ["data"] = Db.Query("SELECT d.med_list_codg AS hilist_code, d.name AS hilist_name, d.list_type, d.chrgitm_lv, d.med_chrgitm_type, d.begndate, d.enddate FROM center_directory d WHERE ($p0 <> '' AND d.med_list_codg = $p0) OR ($p0 = '' AND ($p1 = '' OR d.name LIKE $p1) AND ($p2 = '' OR d.list_type = $p2))",
                Program.Str(data, "hilist_code"), Program.Str(data, "hilist_name"), Program.Str(data, "list_type")),
        };
    }

    /// <summary>1318 price caps of a directory code.</summary>
    static JToken PriceCapQuery(JObject env)
    {
        return new JObject
        {
            ["data"] = Db.Query("SELECT med_list_codg AS hilist_code, pric_uplmt_amt AS hilist_pric_uplmt_amt, begndate, enddate FROM center_directory WHERE med_list_codg = $p0", Program.Str(env, "input.data.hilist_code")),
        };
    }

    /// <summary>3301 upload of a hospital item's mapping to a directory code that exists.</summary>
    static JToken MappingUpload(JObject env)
    {
        JToken data = env.SelectToken("input.data");
        if (Db.One("SELECT med_list_codg FROM center_directory WHERE med_list_codg = $p0", Program.Str(data, "med_list_codg")) == null)
            throw new RefusedException("医保目录编码不存在：" + Program.Str(data, "med_list_codg"));
        Db.Exec("INSERT OR REPLACE INTO center_map_upload VALUES ($p0, $p1, $p2, $p3, $p4, $p5, $p6)", Program.Str(env, "fixmedins_code"), Program.Str(data, "fixmedins_hilist_id"),
            Program.Str(data, "fixmedins_hilist_name"), Program.Str(data, "list_type"), Program.Str(data, "med_list_codg"), Program.Str(data, "begndate"), Program.Str(data, "enddate"));
        return new JObject();
    }

    /// <summary>3302 cancel of an uploaded mapping.</summary>
    static JToken MappingCancel(JObject env)
    {
        JToken data = env.SelectToken("input.data");
        if (Db.Exec("DELETE FROM center_map_upload WHERE fixmedins_code = $p0 AND fixmedins_hilist_id = $p1 AND list_type = $p2",
            Program.Str(env, "fixmedins_code"), Program.Str(data, "fixmedins_hilist_id"), Program.Str(data, "list_type")) == 0)
            throw new RefusedException("未查询到已上传的对照信息：" + Program.Str(data, "fixmedins_hilist_id"));
        return new JObject();
    }

    /// <summary>4202 self-pay fee details: each row names its visit and a detail number not sent before.</summary>
    static JToken SelfPayFeeUpload(JObject env)
    {
        JArray rows = env.SelectToken("input.data") as JArray ?? throw new RefusedException("费用明细为空");
        foreach (JToken row in rows)
        {
            if (Program.Str(row, "fixmedins_mdtrt_id") == "" || Program.Str(row, "feedetl_sn") == "")
                throw new RefusedException("自费明细缺少就诊ID或明细流水号");
            if (Db.One("SELECT feedetl_sn FROM center_selfpay_fee WHERE fixmedins_mdtrt_id = $p0 AND feedetl_sn = $p1", Program.Str(row, "fixmedins_mdtrt_id"), Program.Str(row, "feedetl_sn")) != null)
                throw new RefusedException("自费明细流水号重复：" + Program.Str(row, "feedetl_sn"));
        }
        foreach (JToken row in rows)
            Db.Exec("INSERT INTO center_selfpay_fee VALUES ($p0, $p1, $p2)", Program.Str(row, "fixmedins_mdtrt_id"), Program.Str(row, "feedetl_sn"), Num(row, "det_item_fee_sumamt"));
        return new JObject { ["count"] = rows.Count };
    }
}
