// Part of the InsuServer stand-in (not the real HIS service or insurance platform): their codes.
using Newtonsoft.Json.Linq;

namespace InsuServer;

/// <summary>The HIS service (/his) and the insurance platform (/insu): one handler per code.</summary>
public static class Platform
{
    static readonly Dictionary<string, Func<JObject, JToken>> insu = new Dictionary<string, Func<JObject, JToken>>
    {
        ["09010001"] = SaveSignRecord,
        ["09010054"] = ConvertPatientInfo,
        ["09010010"] = QueryDictionary,
        ["09010011"] = InsertPatCurInsuInfo,
        ["09010012"] = SaveInpatRegisterInfo,
        ["09010013"] = SaveFullInsuInfo,
        ["09010014"] = SaveDischargeAudit,
        ["09010015"] = QueryRegisterInfo,
        ["09010016"] = CancelRegister,
        ["09010020"] = ConvertHisFee,
        ["09010021"] = InsertFee,
        ["09010022"] = UpdateFee,
        ["09010023"] = DeleteFee,
        ["09010024"] = SumFee,
        ["09010025"] = ConvertSettlement,
        ["09010026"] = SaveSettlement,
        ["09010027"] = SaveSettlementDetail,
        ["09010028"] = CancelSettlement,
        ["09010050"] = RunSql,
        ["09010030"] = DirectoryMaxVersion,
        ["09010031"] = HisDirectory,
        ["09010032"] = ImportDirectory,
        ["09010033"] = UpdateDirectory,
        ["09010034"] = SetMapUploadFlag,
        ["09010035"] = InterfaceCatalogue,
        ["09010036"] = AdmissionSettlements,
    };

    /// <summary>Codes whose reply carries the result's members beside errorCode.</summary>
    static readonly HashSet<string> besideErrorCode = new HashSet<string> { "09010054" };

    static readonly Dictionary<string, Func<JObject, JToken>> his = new Dictionary<string, Func<JObject, JToken>>
    {
        ["09020001"] = HisPatBaseInfo,
        ["09020002"] = HisDiagnoses,
        ["09020003"] = HisFees,
        ["09020004"] = HisReturnRegister,
        ["09020005"] = HisCancelRegister,
        ["09020006"] = HisPreSettlementInfo,
        ["09020007"] = HisReturnSettlement,
        ["09020008"] = HisCancelSettlement,
        ["09020009"] = HisPreSettlementInfo,
        ["09020010"] = HisAnalysisData,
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

    static JObject Id(long id)
    {
        return new JObject { ["ID"] = id };
    }

    static JObject Count(int count)
    {
        return new JObject { ["count"] = count };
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

    static string Json(JToken p, string path)
    {
        return p.SelectToken(path)?.ToString(Newtonsoft.Json.Formatting.None) ?? "";
    }

    /// <summary>09010010 the dictionary rows of one type for a catalogue.</summary>
    static JToken QueryDictionary(JObject p)
    {
        return Db.Query("SELECT Code, Name FROM HB_InsuDictionary WHERE Catalogue = $p0 AND DicType = $p1 ORDER BY rowid", Program.Str(p, "catalogue"), Program.Str(p, "dicType"));
    }

    /// <summary>09010011 the insurance info this admission uses.</summary>
    static JToken InsertPatCurInsuInfo(JObject p)
    {
        return Id(Db.Insert("INSERT INTO MI_PatCurInsuInfo (Hospital_Dr, Adm_Dr, PersonalNO, BaseInfo, InsuInfo, IdInfo) VALUES ($p0, $p1, $p2, $p3, $p4, $p5)",
            Program.Str(p, "hospitalDr"), Program.Str(p, "admID"), Program.Str(p, "baseinfo.psn_no"), Json(p, "baseinfo"), Json(p, "insuinfo"), Json(p, "idinfo")));
    }

    /// <summary>09010012 the registration: the 2401 request and the centre's reply.</summary>
    static JToken SaveInpatRegisterInfo(JObject p)
    {
        JToken info = p.SelectToken("input.input.mdtrtinfo") ?? throw new RefusedException("缺少登记信息");
        string mdtrtId = Program.Str(p, "output.output.result.mdtrt_id");
        if (mdtrtId == "")
            throw new RefusedException("缺少就诊ID");
        string exp = Program.Str(p, "output.ExpContent");
        return Id(Db.Insert("INSERT INTO BS_MedInsuRegisterInfo (Hospital_Dr, Interface_Dr, Adm_Dr, Type, MdtrtID, PersonalNO, PatientName, MedicalType, InsuType, CertificateType, CertificateNO, InsuranceAreaCode, ExpContent, DiseasecCode, DiseasecName, ValidFlag, RegState, RegTime) VALUES ($p0, $p1, $p2, $p3, $p4, $p5, $p6, $p7, $p8, $p9, $p10, $p11, $p12, $p13, $p14, $p15, $p16, $p17)",
            Program.Str(p, "hospitalDr"), Program.Str(p, "interfaceDr"), Program.Str(p, "admID"), Program.Str(p, "output.type"), mdtrtId,
            Program.Str(info, "psn_no"), Program.Str(info, "psn_name"), Program.Str(info, "med_type"), Program.Str(info, "insutype"),
            Program.Str(info, "mdtrt_cert_type"), Program.Str(info, "mdtrt_cert_no"), Program.Str(info, "insuplc_admdvs"),
            exp != "" ? exp : Json(info, "exp_content"), Program.Str(info, "dise_codg"), Program.Str(info, "dise_name"),
            Program.Str(p, "output.validflag"), Program.Str(p, "output.regstate"), Program.Now()));
    }

    /// <summary>09010013 the person's full insurance info (kept per person).</summary>
    static JToken SaveFullInsuInfo(JObject p)
    {
        string psnNo = Program.Str(p, "output.baseinfo.psn_no");
        if (psnNo == "")
            throw new RefusedException("缺少人员编号");
        Db.Exec("INSERT OR REPLACE INTO MI_PatFullInsuInfo VALUES ($p0, $p1, $p2)", psnNo, Json(p, "output"), Program.Now());
        return new JObject { ["psn_no"] = psnNo };
    }

    /// <summary>09010014 a copy of a registration kept for the fee audit.</summary>
    static JToken SaveDischargeAudit(JObject p)
    {
        return Id(Db.Insert("INSERT INTO BS_DischargeAudit (Hospital_Dr, Adm_Dr, AuditType, RegType, Flag, MdtrtID, Content) VALUES ($p0, $p1, $p2, $p3, $p4, $p5, $p6)",
            Program.Str(p, "hospitalDr"), Program.Str(p, "admID"), Program.Str(p, "auditType"), Program.Str(p, "regType"), Program.Str(p, "flag"),
            Program.Str(p, "mdtrtID"), Json(p, "input")));
    }

    /// <summary>09010015 the valid registration of an admission: {data: {...}}.</summary>
    static JToken QueryRegisterInfo(JObject p)
    {
        JObject reg = Db.One("SELECT * FROM BS_MedInsuRegisterInfo WHERE Hospital_Dr = $p0 AND Adm_Dr = $p1 AND Type = $p2 AND ValidFlag = 1 ORDER BY ID DESC",
            Program.Str(p, "hospitalDr"), Program.Str(p, "admID"), Program.Str(p, "type"));
        return new JObject { ["data"] = reg ?? throw new RefusedException("未查询到医保登记信息") };
    }

    /// <summary>09010016 cancels the valid registration of an admission.</summary>
    static JToken CancelRegister(JObject p)
    {
        if (Db.Exec("UPDATE BS_MedInsuRegisterInfo SET ValidFlag = 0, RegState = 0 WHERE Hospital_Dr = $p0 AND Adm_Dr = $p1 AND Type = $p2 AND ValidFlag = 1",
            Program.Str(p, "hospitalDr"), Program.Str(p, "admID"), Program.Str(p, "type")) == 0)
            throw new RefusedException("未查询到有效的医保登记信息");
        return new JObject();
    }

    /// <summary>09010020 HIS fee rows to centre fee rows, by the item mappings; an unmapped item keeps its HIS code.</summary>
    static JToken ConvertHisFee(JObject p)
    {
        JArray rows = new JArray();
        foreach (JToken fee in p.SelectToken("fees") as JArray ?? new JArray())
        {
            JObject map = Db.One("SELECT InsuCode FROM HB_MedInsuMapRelation WHERE Hospital_Dr = $p0 AND Interface_Dr = $p1 AND HisCode = $p2",
                Program.Str(p, "hospitalDr"), Program.Str(p, "interfaceDr"), Program.Str(fee, "HisCode"));
            rows.Add(new JObject
            {
                ["feedetl_sn"] = fee["FeeID"], ["mdtrt_id"] = Program.Str(p, "mdtrtID"), ["psn_no"] = Program.Str(p, "psnNo"),
                ["chrg_bchno"] = Program.Str(p, "admID"), ["fee_ocur_time"] = fee["FeeTime"],
                ["med_list_codg"] = map == null ? fee["HisCode"] : map["InsuCode"], ["medins_list_codg"] = fee["HisCode"],
                ["det_item_fee_sumamt"] = fee["Amount"], ["cnt"] = fee["Qty"], ["pric"] = fee["Price"],
                ["bilg_dept_codg"] = fee["DeptCode"], ["bilg_dept_name"] = fee["DeptName"], ["bilg_dr_codg"] = fee["DoctorCode"], ["bilg_dr_name"] = fee["DoctorName"],
                ["acord_dept_codg"] = fee["DeptCode"], ["acord_dept_name"] = fee["DeptName"], ["orders_dr_code"] = fee["DoctorCode"], ["orders_dr_name"] = fee["DoctorName"],
                ["hosp_appr_flag"] = "0", ["tcmdrug_used_way"] = "", ["etip_flag"] = "0", ["etip_hosp_code"] = "", ["dscg_tkdrug_flag"] = "0", ["matn_fee_flag"] = "0",
                ["validFlag"] = fee["ValidFlag"], ["exp_content"] = new JObject(), ["init_feedetl_sn"] = "", ["drord_no"] = fee["OrderNo"], ["memo"] = "",
                ["rxno"] = fee["OrderNo"], ["rx_circ_flag"] = "0", ["sin_dos_dscr"] = "", ["dise_codg"] = "", ["used_frqu_dscr"] = "", ["prd_days"] = "", ["medc_way_dscr"] = "",
            });
        }
        return new JObject { ["data"] = rows };
    }

    /// <summary>09010021 stores the fee rows sent to the centre.</summary>
    static JToken InsertFee(JObject p)
    {
        JArray fees = p.SelectToken("fees") as JArray ?? new JArray();
        foreach (JToken fee in fees)
            Db.Exec("INSERT INTO BS_MedInsuFeeDetail (Hospital_Dr, Adm_Dr, MdtrtID, PersonalNO, feedetl_sn, med_list_codg, medins_list_codg, fee_ocur_time, cnt, pric, det_item_fee_sumamt) VALUES ($p0, $p1, $p2, $p3, $p4, $p5, $p6, $p7, $p8, $p9, $p10)",
                Program.Str(p, "hospitalDr"), Program.Str(p, "admID"), Program.Str(fee, "mdtrt_id"), Program.Str(fee, "psn_no"), Program.Str(fee, "feedetl_sn"),
                Program.Str(fee, "med_list_codg"), Program.Str(fee, "medins_list_codg"), Program.Str(fee, "fee_ocur_time"),
                (double)fee["cnt"], (double)fee["pric"], (double)fee["det_item_fee_sumamt"]);
        return Count(fees.Count);
    }

    /// <summary>09010022 stores the centre's answer for each fee row.</summary>
    static JToken UpdateFee(JObject p)
    {
        int count = 0;
        foreach (JToken row in p.SelectToken("fees") as JArray ?? new JArray())
            count += Db.Exec("UPDATE BS_MedInsuFeeDetail SET chrgitm_lv = $p0, fulamt_ownpay_amt = $p1, overlmt_amt = $p2, preselfpay_amt = $p3, inscp_scp_amt = $p4 WHERE Hospital_Dr = $p5 AND MdtrtID = $p6 AND feedetl_sn = $p7",
                Program.Str(row, "chrgitm_lv"), (double)row["fulamt_ownpay_amt"], (double)row["overlmt_amt"], (double)row["preselfpay_amt"], (double)row["inscp_scp_amt"],
                Program.Str(p, "hospitalDr"), Program.Str(p, "mdtrtID"), Program.Str(row, "feedetl_sn"));
        return Count(count);
    }

    /// <summary>09010023 deletes the stored fee rows of a visit.</summary>
    static JToken DeleteFee(JObject p)
    {
        return Count(Db.Exec("DELETE FROM BS_MedInsuFeeDetail WHERE Hospital_Dr = $p0 AND Adm_Dr = $p1 AND MdtrtID = $p2",
            Program.Str(p, "hospitalDr"), Program.Str(p, "admID"), Program.Str(p, "mdtrtID")));
    }

    /// <summary>09020002 (HIS) the diagnoses and visit info of an admission.</summary>
    static JToken HisDiagnoses(JObject p)
    {
        JObject adm = Db.One("SELECT * FROM his_admission WHERE AdmID = $p0", Program.Str(p, "admID")) ?? throw new RefusedException("未找到就诊记录");
        JArray diseinfo = Db.Query("SELECT diag_type, diaTypeCode, maindiag_flag, diag_srt_no, diag_code, diag_name, diag_dept, dise_dor_no, dise_dor_name, diag_time FROM his_diagnosis WHERE AdmID = $p0 ORDER BY diag_srt_no", Program.Str(p, "admID"));
        JObject main = diseinfo.OfType<JObject>().FirstOrDefault(d => (string)d["maindiag_flag"] == "1");
        return new JObject
        {
            ["diseinfo"] = diseinfo,
            ["mdtrtinfo"] = new JObject
            {
                ["begntime"] = adm["AdmDateTime"], ["ipt_no"] = adm["AdmID"], ["medrcdno"] = adm["AdmID"], ["atddr_no"] = adm["DoctorCode"],
                ["chfpdr_name"] = adm["DoctorName"], ["adm_dept_codg"] = adm["DeptCode"], ["adm_dept_name"] = adm["DeptName"], ["adm_bed"] = adm["BedNo"],
                ["adm_diag_dscr"] = main?["diag_name"], ["dscg_maindiag_code"] = main?["diag_code"], ["dscg_maindiag_name"] = main?["diag_name"],
                ["main_cond_dscr"] = "", ["coner_name"] = adm["PatName"], ["tel"] = "",
            },
        };
    }

    /// <summary>09020003 (HIS) the fee rows of an admission: {data: [...]}.</summary>
    static JToken HisFees(JObject p)
    {
        return new JObject { ["data"] = Db.Query("SELECT * FROM his_fee WHERE AdmID = $p0 ORDER BY rowid", Program.Str(p, "admID")) };
    }

    /// <summary>09020004 (HIS) keeps the insurance registration of an admission.</summary>
    static JToken HisReturnRegister(JObject p)
    {
        string mdtrtId = Program.Str(p, "output.output.result.mdtrt_id");
        if (mdtrtId == "")
            throw new RefusedException("缺少就诊ID");
        Db.Exec("INSERT OR REPLACE INTO his_insu_reg VALUES ($p0, $p1, $p2, $p3, $p4, $p5)", Program.Str(p, "admID"), mdtrtId,
            Program.Str(p, "input.input.mdtrtinfo.psn_no"), Program.Str(p, "input.input.mdtrtinfo.insutype"), Program.Str(p, "input.input.mdtrtinfo.med_type"), Program.Now());
        return new JObject { ["mdtrt_id"] = mdtrtId };
    }

    /// <summary>09020005 (HIS) drops the insurance registration of an admission.</summary>
    static JToken HisCancelRegister(JObject p)
    {
        if (Db.Exec("DELETE FROM his_insu_reg WHERE AdmID = $p0", Program.Str(p, "admID")) == 0)
            throw new RefusedException("HIS未查询到医保登记");
        return new JObject();
    }

    /// <summary>09010024 the sums of a visit's uploaded fees: {data: {Sumamt, ...}}.</summary>
    static JToken SumFee(JObject p)
    {
        return new JObject
        {
            ["data"] = Db.One("SELECT ROUND(SUM(det_item_fee_sumamt), 2) AS Sumamt, ROUND(SUM(fulamt_ownpay_amt), 2) AS FullOwnPayAmount, ROUND(SUM(overlmt_amt), 2) AS OverLimitAmount, ROUND(SUM(preselfpay_amt), 2) AS PreSelfPayAmount, ROUND(SUM(inscp_scp_amt), 2) AS InScopeAmount, COUNT(*) AS FeeCount FROM BS_MedInsuFeeDetail WHERE Hospital_Dr = $p0 AND Adm_Dr = $p1 AND MdtrtID = $p2",
                Program.Str(p, "hospitalDr"), Program.Str(p, "admID"), Program.Str(p, "mdtrtID")),
        };
    }

    /// <summary>09010025 a centre settlement reply with the names of its codes, for display.</summary>
    static JToken ConvertSettlement(JObject p)
    {
        JObject setlinfo = (JObject)p.SelectToken("output.output.setlinfo")?.DeepClone() ?? throw new RefusedException("缺少结算信息");
        setlinfo["insutype_name"] = DicName("insutype", Program.Str(setlinfo, "insutype"));
        setlinfo["med_type_name"] = DicName("med_type", Program.Str(setlinfo, "med_type"));
        JArray setldetail = (JArray)p.SelectToken("output.output.setldetail")?.DeepClone() ?? new JArray();
        foreach (JObject row in setldetail.OfType<JObject>())
            row["fund_pay_type_name"] = DicName("fund_pay_type", Program.Str(row, "fund_pay_type"));
        return new JObject { ["setlinfo"] = setlinfo, ["setldetail"] = setldetail };
    }

    /// <summary>09010026 records a settlement (BillType 1, valid).</summary>
    static JToken SaveSettlement(JObject p)
    {
        JToken s = p.SelectToken("output.output.setlinfo") ?? throw new RefusedException("缺少结算信息");
        return Id(Db.Insert("INSERT INTO BS_MedInsuSettlement (Hospital_Dr, Interface_Dr, Adm_Dr, BillType, ValidFlag, SettlementID, MdtrtID, PersonalNO, PatientName, CertificateNO, insuplc_admdvs, InsuType, MedicalType, Sumamt, FundPaySumamt, AcctPay, PsnCashPay, FullOwnPayAmount, OverLimitAmount, PreSelfPayAmount, InScopeAmount, Balance, SettlementTime, Content) VALUES ($p0, $p1, $p2, 1, 1, $p3, $p4, $p5, $p6, $p7, $p8, $p9, $p10, $p11, $p12, $p13, $p14, $p15, $p16, $p17, $p18, $p19, $p20, $p21)",
            Program.Str(p, "hospitalDr"), Program.Str(p, "interfaceDr"), Program.Str(p, "admID"), Program.Str(s, "setl_id"), Program.Str(s, "mdtrt_id"),
            Program.Str(s, "psn_no"), Program.Str(s, "psn_name"), Program.Str(s, "certno"), Program.Str(s, "insuplc_admdvs"), Program.Str(s, "insutype"),
            Program.Str(s, "med_type"), (double)s["medfee_sumamt"], (double)s["fund_pay_sumamt"], (double)s["acct_pay"], (double)s["psn_cash_pay"],
            (double)s["fulamt_ownpay_amt"], (double)s["overlmt_selfpay"], (double)s["preselfpay_amt"], (double)s["inscp_scp_amt"], (double)s["balc"],
            Program.Str(s, "setl_time"), Json(p, "output.output")));
    }

    /// <summary>09010027 records a settlement's fund details.</summary>
    static JToken SaveSettlementDetail(JObject p)
    {
        JArray rows = p.SelectToken("output.output.setldetail") as JArray ?? new JArray();
        foreach (JToken row in rows)
            Db.Exec("INSERT INTO BS_MedInsuSettlementDetail (Hospital_Dr, SettlementID, fund_pay_type, fund_pay_type_name, inscp_scp_amt, fund_payamt) VALUES ($p0, $p1, $p2, $p3, $p4, $p5)",
                Program.Str(p, "hospitalDr"), Program.Str(p, "output.output.setlinfo.setl_id"), Program.Str(row, "fund_pay_type"),
                DicName("fund_pay_type", Program.Str(row, "fund_pay_type")), (double)row["inscp_scp_amt"], (double)row["fund_payamt"]);
        return Count(rows.Count);
    }

    /// <summary>09010028 voids a settlement and keeps its refund record (BillType -1).</summary>
    static JToken CancelSettlement(JObject p)
    {
        string setlId = Program.Str(p, "setlID");
        JObject setl = Db.One("SELECT * FROM BS_MedInsuSettlement WHERE Hospital_Dr = $p0 AND SettlementID = $p1 AND BillType = 1 AND ValidFlag = 1", Program.Str(p, "hospitalDr"), setlId);
        if (setl == null)
            throw new RefusedException("未查询到有效的结算记录：" + setlId);
        Db.Exec("UPDATE BS_MedInsuSettlement SET ValidFlag = 0 WHERE ID = $p0", (long)setl["ID"]);
        return Id(Db.Insert("INSERT INTO BS_MedInsuSettlement (Hospital_Dr, Interface_Dr, Adm_Dr, BillType, ValidFlag, SettlementID, MdtrtID, PersonalNO, PatientName, CertificateNO, insuplc_admdvs, InsuType, MedicalType, Sumamt, FundPaySumamt, AcctPay, PsnCashPay, SettlementTime) SELECT Hospital_Dr, Interface_Dr, Adm_Dr, -1, 0, SettlementID, MdtrtID, PersonalNO, PatientName, CertificateNO, insuplc_admdvs, InsuType, MedicalType, -Sumamt, -FundPaySumamt, -AcctPay, -PsnCashPay, $p1 FROM BS_MedInsuSettlement WHERE ID = $p0",
            (long)setl["ID"], Program.Now()));
    }

    /// <summary>09010050 runs the given query on the platform's tables: {data: [rows]}.</summary>
    static JToken RunSql(JObject p)
    {
        string sql = Program.Str(p, "sqlStr").Trim();
        if (!sql.StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
            throw new RefusedException("只允许查询语句");
        return new JObject { ["data"] = Db.Query(sql) };
    }

    /// <summary>09020006 (HIS) keeps the latest pre-settlement of an admission.</summary>
    static JToken HisPreSettlementInfo(JObject p)
    {
        Db.Exec("DELETE FROM his_presettlement WHERE AdmID = $p0", Program.Str(p, "admID"));
        Db.Exec("INSERT INTO his_presettlement VALUES ($p0, $p1, $p2, $p3, $p4)", Program.Str(p, "admID"), Program.Str(p, "billID"), Program.Str(p, "recordID"), Json(p, "setlinfo"), Program.Now());
        return new JObject();
    }

    /// <summary>09020007 (HIS) records the settlement of an admission and issues its invoice number.</summary>
    static JToken HisReturnSettlement(JObject p)
    {
        JToken s = p.SelectToken("setlinfo") ?? throw new RefusedException("缺少结算信息");
        long id = Db.Insert("INSERT INTO his_settlement (AdmID, SetlID, Sumamt, FundPay, AcctPay, CashPay, State, SetlTime) VALUES ($p0, $p1, $p2, $p3, $p4, $p5, 'VALID', $p6)",
            Program.Str(p, "admID"), Program.Str(s, "setl_id"), (double)s["medfee_sumamt"], (double)s["fund_pay_sumamt"], (double)s["acct_pay"], (double)s["psn_cash_pay"], Program.Now());
        string invoiceNo = "FP" + id.ToString().PadLeft(8, '0');
        Db.Exec("UPDATE his_settlement SET InvoiceNo = $p0 WHERE ID = $p1", invoiceNo, id);
        return new JObject { ["admID"] = Program.Str(p, "admID"), ["invoiceNo"] = invoiceNo, ["cashPay"] = s["psn_cash_pay"] };
    }

    /// <summary>09020008 (HIS) cancels the valid settlement of an admission.</summary>
    static JToken HisCancelSettlement(JObject p)
    {
        if (Db.Exec("UPDATE his_settlement SET State = 'CANCELLED' WHERE AdmID = $p0 AND State = 'VALID'", Program.Str(p, "admID")) == 0)
            throw new RefusedException("HIS未查询到有效的结算记录");
        return new JObject();
    }

    /// <summary>09020010 (HIS) what the analysis looks at: the patient, diagnoses and orders of an admission.</summary>
    static JToken HisAnalysisData(JObject p)
    {
        JObject patient = Db.One("SELECT a.*, r.MdtrtID, r.PsnNo, r.InsuType FROM his_admission a LEFT JOIN his_insu_reg r ON r.AdmID = a.AdmID WHERE a.AdmID = $p0", Program.Str(p, "admID"))
            ?? throw new RefusedException("未找到就诊记录：" + Program.Str(p, "admID"));
        return new JObject
        {
            ["patient"] = patient,
            ["diagnoses"] = Db.Query("SELECT diag_type, maindiag_flag, diag_code, diag_name, diag_dept, dise_dor_no, dise_dor_name, diag_time FROM his_diagnosis WHERE AdmID = $p0", Program.Str(p, "admID")),
            ["orders"] = Db.Query("SELECT FeeID AS rx_id, HisCode AS hilist_code, ItemName AS hilist_name, Qty AS cnt, Price AS pric, Amount AS sumamt, OrderNo AS drord_no, DoctorCode AS dr_code, DeptCode AS dept_code, FeeTime AS sbmt_time FROM his_fee WHERE AdmID = $p0 AND ValidFlag = 'Y'", Program.Str(p, "admID")),
        };
    }

    /// <summary>09010030 the newest imported version of a directory type (HisType = type + 1).</summary>
    static JToken DirectoryMaxVersion(JObject p)
    {
        JObject row = Db.One("SELECT MAX(VersionNO) AS MaxVersionNO FROM HB_CenterDirectory WHERE HisType = $p0", (int)Num(p, "directoryType") + 1);
        return new JObject { ["MaxVersionNO"] = row?["MaxVersionNO"]?.Type == JTokenType.Null ? "" : row["MaxVersionNO"] };
    }

    /// <summary>09010031 HIS items of a type (0: all) with their mapping, mapped or not.</summary>
    static JToken HisDirectory(JObject p)
    {
        return new JObject
        {
            ["data"] = Db.Query("SELECT m.ID, h.HisType, h.Code AS code, h.ItemDesc AS itemDesc, h.ApprovalNO AS pprovalNo, IFNULL(m.InsuCode, '') AS insuCode, IFNULL(m.InsuDesc, '') AS insuDesc, IFNULL(m.UploadFlag, 0) AS UploadFlag FROM HB_HisDirectory h LEFT JOIN HB_MedInsuMapRelation m ON m.Hospital_Dr = h.Hospital_Dr AND m.Interface_Dr = $p1 AND m.HisCode = h.Code WHERE h.Hospital_Dr = $p0 AND ($p2 = 0 OR h.HisType = $p2) AND ((m.ID IS NOT NULL) = ($p3 = 1)) ORDER BY h.HisType, h.Code LIMIT $p4 OFFSET $p5",
                Program.Str(p, "hospitalDr"), Program.Str(p, "interfaceDr"), (int)Num(p, "hisType"), Program.Str(p, "mapped") == "True" ? 1 : 0,
                (int)Num(p, "pageSize"), ((int)Num(p, "page") - 1) * (int)Num(p, "pageSize")),
        };
    }

    static double Num(JToken p, string path)
    {
        string text = Program.Str(p, path);
        return text == "" ? 0 : double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>09010032 imports rows of a downloaded directory file (tab-separated fields).</summary>
    static JToken ImportDirectory(JObject p)
    {
        JArray rows = p.SelectToken("rows") as JArray ?? new JArray();
        foreach (JToken row in rows)
        {
            string[] f = ((string)row).Split('\t');
            if (f.Length < 10)
                throw new RefusedException("目录文件格式错误：" + (string)row);
            Db.Exec("INSERT OR REPLACE INTO HB_CenterDirectory VALUES ($p0, $p1, $p2, $p3, $p4, $p5, $p6, $p7, $p8, $p9, $p10)",
                (int)Num(p, "hisType"), f[0], f[1], f[2], f[3], f[4], double.Parse(f[5], System.Globalization.CultureInfo.InvariantCulture), f[6], f[7], f[8], f[9]);
        }
        return Count(rows.Count);
    }

    /// <summary>09010033 updates a directory row's level, type, dates or price cap from the centre.</summary>
    static JToken UpdateDirectory(JObject p)
    {
        int count = Db.Exec("UPDATE HB_CenterDirectory SET StartDate = $p2, EndDate = $p3, ChargeItemLevel = IFNULL($p4, ChargeItemLevel), ListType = IFNULL($p5, ListType), ChargeItemType = IFNULL($p6, ChargeItemType), CeilingPrice = IFNULL($p7, CeilingPrice) WHERE Code = $p0 AND HisType = $p1",
            Program.Str(p, "Code"), (int)Num(p, "HisType"), Program.Str(p, "StartDate"), Program.Str(p, "EndDate"),
            p["ChargeItemLevel"] == null ? null : Program.Str(p, "ChargeItemLevel"), p["ListType"] == null ? null : Program.Str(p, "ListType"),
            p["ChargeItemType"] == null ? null : Program.Str(p, "ChargeItemType"), p["CeilingPrice"] == null ? null : (object)Num(p, "CeilingPrice"));
        if (count == 0)
            throw new RefusedException("医保目录中未找到：" + Program.Str(p, "Code"));
        return Count(count);
    }

    /// <summary>09010034 marks a mapping uploaded (1) or not (0).</summary>
    static JToken SetMapUploadFlag(JObject p)
    {
        return Count(Db.Exec("UPDATE HB_MedInsuMapRelation SET UploadFlag = $p0 WHERE ID = $p1", (int)Num(p, "flag"), Program.Str(p, "ID")));
    }

    /// <summary>09010035 the currency catalogue of an interface.</summary>
    static JToken InterfaceCatalogue(JObject p)
    {
        JObject row = Db.One("SELECT InsuCurrencyCataLogue FROM HB_InsuInterface WHERE Interface_Dr = $p0 AND ($p1 = '' OR Hospital_Dr = $p1)", Program.Str(p, "interfaceDr"), Program.Str(p, "hospitalDr"));
        return new JObject { ["InsuCurrencyCataLogue"] = row?["InsuCurrencyCataLogue"] };
    }

    /// <summary>09010036 the valid settlements of an admission, newest first.</summary>
    static JToken AdmissionSettlements(JObject p)
    {
        return new JObject
        {
            ["data"] = Db.Query("SELECT SettlementID, MdtrtID, PersonalNO, PatientName, CertificateNO, InsuType, MedicalType, Sumamt, FundPaySumamt, AcctPay, PsnCashPay, Balance, SettlementTime FROM BS_MedInsuSettlement WHERE Hospital_Dr = $p0 AND Adm_Dr = $p1 AND BillType = 1 AND ValidFlag = 1 ORDER BY ID DESC",
                Program.Str(p, "hospitalDr"), Program.Str(p, "admID")),
        };
    }
}
