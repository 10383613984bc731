/*
 * Wraps calls to HIS services. Each method builds a parameter object, sends it as {code,
 * params:[param]} through InvokeHelper.invokeHISService, and returns 0 or -1 with the reply or a
 * titled error in outParam. Most requests start from admParam, which identifies the visit by
 * hospital, admission, bill and record IDs; the save methods add center input and output beside
 * them. Methods without a Patients argument read Global.pat, so it must describe the current visit
 * first. sumInsuRtnSettlInfo makes no call and only checks the sums of a settlement block.
 */
using System;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik.Business
{
    /// <summary>
    /// HIS 服务
    /// </summary>
    class HisIrisServices
    {
        private InvokeHelper invoker = new InvokeHelper();

        /// <summary>
        /// 调用 HIS 服务，成功时 outParam 为 HIS 返回
        /// </summary>
        private int invoke(string code, JObject param, string title, out string outParam)
        {
            JObject joParam = new JObject();
            joParam.Add("code", code);
            joParam.Add("params", new JArray(param));
            JObject joRtn = invoker.invokeHISService(joParam.ToString(), title);
            // On failure the text from parseIrisRtnValue gets the title as a prefix; on success
            // outParam is the whole serialized reply, which some callers narrow to its result
            // field.
            if (JsonHelper.parseIrisRtnValue(joRtn, out outParam) != 0)
            {
                outParam = title + "失败：" + outParam;
                return -1;
            }
            outParam = joRtn.ToString();
            return 0;
        }

        /// <summary>
        /// Uses Global.inf.hisHospitalDr, the HIS-side hospital ID, whereas MIIrisServices sends
        /// Global.inf.hospitalDr.
        /// </summary>
        private JObject admParam(Patients pat)
        {
            JObject param = new JObject();
            param.Add("hospitalDr", Global.inf.hisHospitalDr);
            param.Add("admID", pat.adm_Dr);
            param.Add("billID", pat.billID);
            param.Add("recordID", pat.recordID);
            return param;
        }

        public int getPatDiagnoses(Patients pat, out string outParam)
        {
            if (invoke("09020002", admParam(pat), "获取HIS诊断信息", out outParam) != 0) return -1;
            // Only the result field of the reply is passed on, as a string the caller parses
            // again.
            outParam = JsonHelper.getDestValue(JObject.Parse(outParam), "result");
            return 0;
        }

        public int getHisFee(Patients pat, out string outParam)
        {
            if (invoke("09020003", admParam(pat), "获取HIS费用明细", out outParam) != 0) return -1;
            outParam = JsonHelper.getDestValue(JObject.Parse(outParam), "result");
            return 0;
        }

        /// <summary>
        /// 获取患者基本信息，outParam 为 HIS 返回（result.patName 为患者姓名）
        /// </summary>
        public int GetHisPatBaseInfo(out string outParam)
        {
            return invoke("09020001", admParam(Global.pat), "获取HIS患者基本信息", out outParam);
        }

        public int cancleRegister(out string outParam)
        {
            return invoke("09020005", admParam(Global.pat), "取消HIS医保登记", out outParam);
        }

        public int returnRegisterInfo(JObject joInpar, JObject joCenterRtn, out string outParam)
        {
            JObject param = admParam(Global.pat);
            param.Add("input", joInpar);
            param.Add("output", joCenterRtn);
            return invoke("09020004", param, "HIS保存医保登记信息", out outParam);
        }

        public int preSettlement(JObject joSettlIn, JObject joSetlinfo, out string outParam)
        {
            JObject param = admParam(Global.pat);
            param.Add("input", joSettlIn);
            param.Add("setlinfo", joSetlinfo);
            return invoke("09020009", param, "HIS保存门诊预结算信息", out outParam);
        }

        public int preSettlementInfo(JObject joAdm, JObject joSetlinfo, out string outParam)
        {
            JObject param = admParam(Global.pat);
            // Merge copies joAdm into the visit parameters, so non-null values in joAdm with the
            // same key replace hospitalDr, admID, billID or recordID.
            param.Merge(joAdm);
            param.Add("setlinfo", joSetlinfo);
            return invoke("09020006", param, "HIS保存预结算信息", out outParam);
        }

        /// <summary>
        /// 核对结算勾稽关系：基金支付、个人账户、个人现金与医院负担之和等于医疗费总额
        /// </summary>
        public int sumInsuRtnSettlInfo(JObject joSetlinfo, out JObject joSumFee, out string outParam)
        {
            outParam = "";
            joSumFee = new JObject();
            decimal total = 0;
            foreach (string key in new[] { "fund_pay_sumamt", "acct_pay", "psn_cash_pay", "hosp_part_amt" })
            {
                // "0" is prefixed so that an empty value parses as 0; "12.5" becomes "012.5",
                // still 12.5. InvariantCulture keeps '.' as the decimal point whatever the
                // machine's locale.
                decimal part = decimal.Parse("0" + JsonHelper.getDestValue(joSetlinfo, key), System.Globalization.CultureInfo.InvariantCulture);
                joSumFee.Add(key, part);
                total += part;
            }
            decimal sumamt = decimal.Parse("0" + JsonHelper.getDestValue(joSetlinfo, "medfee_sumamt"), System.Globalization.CultureInfo.InvariantCulture);
            joSumFee.Add("medfee_sumamt", sumamt);
            // The comparison is exact. For a total of 100.00, parts of 60, 20, 15 and 5 pass,
            // while 60, 20, 15 and 4.99 sum to 99.99 and fail. joSumFee holds the parsed amounts
            // in both cases.
            if (total != sumamt)
            {
                outParam = "医疗费总额(" + sumamt + ")与各项支付之和(" + total + ")不一致";
                return -1;
            }
            return 0;
        }

        public int returnInpatSettlementInfo(JObject joInput, JObject joSetlinfo, out string outParam)
        {
            JObject param = admParam(Global.pat);
            param.Add("input", joInput);
            param.Add("setlinfo", joSetlinfo);
            return invoke("09020007", param, "HIS保存结算信息", out outParam);
        }

        public int cancleSettlementInfo(JObject joInput, out string outParam)
        {
            JObject param = admParam(Global.pat);
            param.Add("input", joInput);
            return invoke("09020008", param, "HIS取消结算信息", out outParam);
        }

        /// <summary>
        /// 获取事前事中分析所需的患者、诊断与医嘱信息
        /// </summary>
        public int PreAnalysis(out string outParam)
        {
            if (invoke("09020010", admParam(Global.pat), "获取事前事中分析信息", out outParam) != 0) return -1;
            outParam = JsonHelper.getDestValue(JObject.Parse(outParam), "result");
            return 0;
        }
    }
}
