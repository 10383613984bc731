/*
 * Client for the insurance platform services. Each method packs its parameters into {code,
 * params:[param]} and sends them through InvokeHelper.invokeInsuService. Methods built on call
 * return the raw reply unchecked; those built on invoke return 0 or -1 with the reply's result
 * field or a titled error. Visit-level methods start from patParam, so Global.inf and Global.pat
 * must already hold the hospital, interface, admission, visit and person IDs. The DataTable
 * queries throw with the error text instead of returning -1.
 */
using System;
using System.Data;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik.Business
{
    /// <summary>
    /// 医保平台服务
    /// </summary>
    class MIIrisServices
    {
        private InvokeHelper invoker = new InvokeHelper();

        /// <summary>
        /// 调用医保平台服务，成功时 outParam 为返回的 result
        /// </summary>
        private int invoke(string code, JObject param, string title, out string outParam)
        {
            // invoke adds only error handling to call: it checks the reply and narrows it to
            // result.
            JObject joRtn = call(code, param, title);
            if (JsonHelper.parseIrisRtnValue(joRtn, out outParam) != 0)
            {
                outParam = title + "失败：" + outParam;
                return -1;
            }
            // result is taken as a string, so callers parse it again when it holds an object or
            // array.
            outParam = JsonHelper.getDestValue(joRtn, "result");
            return 0;
        }

        /// <summary>
        /// 调用医保平台服务 {code, params: [param]}，返回平台的完整返回
        /// </summary>
        private JObject call(string code, JObject param, string title)
        {
            JObject joParam = new JObject();
            joParam.Add("code", code);
            // params is always a one-element array holding param.
            joParam.Add("params", new JArray(param));
            return invoker.invokeInsuService(joParam.ToString(), title);
        }

        /// <summary>
        /// 当前患者本次就诊的平台参数
        /// </summary>
        private JObject patParam()
        {
            JObject param = new JObject();
            param.Add("hospitalDr", Global.inf.hospitalDr);
            param.Add("interfaceDr", Global.inf.interfaceDr);
            param.Add("admID", Global.pat.adm_Dr);
            param.Add("mdtrtID", Global.pat.mdtrtID);
            param.Add("psnNo", Global.pat.psn_no);
            return param;
        }

        /// <summary>
        /// 查询医保字典（Code、Name）
        /// </summary>
        public DataTable queryDictionary(int catalogue, string dicType)
        {
            JObject param = new JObject();
            param.Add("catalogue", catalogue);
            param.Add("dicType", dicType);
            string outParam;
            if (invoke("09010010", param, "查询医保字典", out outParam) != 0)
            {
                throw new Exception(outParam);
            }
            // The result must be a JSON array of row objects; ToObject builds one column per
            // property.
            DataTable dt = (DataTable)JArray.Parse(outParam).ToObject(typeof(DataTable));
            // An empty array gives a table without columns, so Code and Name are added to return
            // an empty two-column table.
            if (dt.Columns.Count == 0)
            {
                dt.Columns.Add("Code");
                dt.Columns.Add("Name");
            }
            return dt;
        }

        /// <summary>
        /// 保存签到记录
        /// </summary>
        public int saveSignRecord(string signNo, out string outParam)
        {
            JObject param = new JObject();
            param.Add("hospitalDr", Global.inf.hospitalDr);
            param.Add("interfaceDr", Global.inf.interfaceDr);
            param.Add("signNo", signNo);
            param.Add("userCode", Global.user.ID);
            param.Add("userName", Global.user.name);
            param.Add("mac", Global.curEvt.mac);
            // The operator and MAC address come from Global.user and Global.curEvt, so they must
            // be set before the sign record is saved.
            return invoke("09010001", param, "保存签到记录", out outParam);
        }

        public int queryRegisterInfo(int reqType, out string outParam)
        {
            JObject param = patParam();
            param.Add("type", reqType);
            return invoke("09010015", param, "查询医保登记信息", out outParam);
        }

        public int insertPatCurInsuInfo(JObject baseInfo, JObject insuInfo, JObject idInfo, out string outParam)
        {
            JObject param = patParam();
            param.Add("baseinfo", baseInfo);
            param.Add("insuinfo", insuInfo);
            param.Add("idinfo", idInfo);
            return invoke("09010011", param, "保存患者本次就诊参保信息", out outParam);
        }

        public int saveInpatRegisterInfo(JObject joInpar, JObject joCenterRtn, out string outParam)
        {
            JObject param = patParam();
            param.Add("input", joInpar);
            param.Add("output", joCenterRtn);
            return invoke("09010012", param, "保存医保登记信息", out outParam);
        }

        public int saveMIPatFullInsuInfo(JObject joPatInfo, out string outParam)
        {
            JObject param = patParam();
            // Only the output part of joPatInfo is sent, not the whole reply.
            param.Add("output", joPatInfo["output"]);
            return invoke("09010013", param, "保存患者全量参保信息", out outParam);
        }

        public int saveDischargeAudit(int auditType, int regType, int flag, JObject joInpar, out string outParam)
        {
            JObject param = patParam();
            param.Add("auditType", auditType);
            param.Add("regType", regType);
            param.Add("flag", flag);
            param.Add("input", joInpar);
            return invoke("09010014", param, "保存费用核查登记信息", out outParam);
        }

        public int cancleRegister(int reqType, out string outParam)
        {
            JObject param = patParam();
            param.Add("type", reqType);
            return invoke("09010016", param, "取消医保登记信息", out outParam);
        }

        public int convertHisFeeWithInsuCode(JObject joHisFee, out string outParam)
        {
            JObject param = patParam();
            // admType comes from Global.pat, which the settlement process sets, and fees come from
            // the data field of joHisFee.
            param.Add("admType", Global.pat.admType);
            param.Add("fees", joHisFee["data"]);
            return invoke("09010020", param, "HIS费用转换医保编码", out outParam);
        }

        public int insertFee(JArray jaFee, out string outParam)
        {
            JObject param = patParam();
            param.Add("fees", jaFee);
            return invoke("09010021", param, "保存上传费用明细", out outParam);
        }

        public int updateFee(JArray jaFeeRtn, out string outParam)
        {
            JObject param = patParam();
            param.Add("fees", jaFeeRtn);
            return invoke("09010022", param, "更新上传费用明细", out outParam);
        }

        public int deleteFee(out string outParam)
        {
            return invoke("09010023", patParam(), "删除上传费用明细", out outParam);
        }

        public int getSumFee(out string outParam)
        {
            return invoke("09010024", patParam(), "获取医保费用汇总", out outParam);
        }

        public int convertSettlementWithInsuCode(JObject joCenterRtn, out string outParam)
        {
            JObject param = patParam();
            param.Add("output", joCenterRtn);
            return invoke("09010025", param, "结算信息转换", out outParam);
        }

        public int saveSettlement(JObject joCenterRtn, out string outParam)
        {
            JObject param = patParam();
            param.Add("output", joCenterRtn);
            return invoke("09010026", param, "保存结算信息", out outParam);
        }

        public int saveSettlementDetail(JObject joCenterRtn, out string outParam)
        {
            JObject param = patParam();
            param.Add("output", joCenterRtn);
            return invoke("09010027", param, "保存结算明细", out outParam);
        }

        public int cancleSettlement(string setl_id, out string outParam)
        {
            JObject param = patParam();
            // The platform key is setlID; the value is passed through unchecked.
            param.Add("setlID", setl_id);
            return invoke("09010028", param, "取消结算信息", out outParam);
        }

        public JObject QuerySettlementInfo(JObject joSql)
        {
            // A settlement lookup is the mapped-data query with a fixed title.
            return QueryMappedData(joSql, "查询结算信息");
        }

        public JObject QueryMappedData(JObject joSql, string title)
        {
            // joSql is sent unchanged as the only parameter, and the reply is returned without
            // checking its status.
            return call("09010050", joSql, title);
        }

        public JObject UpdateDirectoryBySelf(JObject joDirectory)
        {
            return call("09010033", joDirectory, "更新医保目录信息");
        }

        public JObject getDirectoryMaxVersionNO(int directoryType)
        {
            JObject param = new JObject();
            param.Add("directoryType", directoryType);
            // Returns the raw reply, so the caller must check its status and read the version from
            // it.
            return call("09010030", param, "获取目录最大版本号");
        }

        /// <summary>
        /// 接口对应的通用目录，查不到时为 ""
        /// </summary>
        public string GetCommonInterface_Dr(string interfaceDr, string hospitalDr)
        {
            JObject param = new JObject();
            param.Add("interfaceDr", interfaceDr);
            param.Add("hospitalDr", hospitalDr);
            string outParam;
            // A failed call also returns "", the same as an empty InsuCurrencyCataLogue value.
            if (invoke("09010035", param, "获取接口通用目录", out outParam) != 0) return "";
            return JsonHelper.getDestValue(JObject.Parse(outParam), "InsuCurrencyCataLogue");
        }

        /// <summary>
        /// HIS 项目及其对照（hisType 为 0 时为全部类别）
        /// </summary>
        public DataTable queryHisDirectory(int hisType, bool mapped, int page, int pageSize)
        {
            JObject param = new JObject();
            param.Add("hospitalDr", Global.inf.hospitalDr);
            param.Add("interfaceDr", Global.inf.interfaceDr);
            param.Add("hisType", hisType);
            param.Add("mapped", mapped);
            param.Add("page", page);
            param.Add("pageSize", pageSize);
            string outParam;
            if (invoke("09010031", param, "查询HIS目录对照", out outParam) != 0)
            {
                throw new Exception(outParam);
            }
            // The rows sit under data inside result; after conversion any of the eight listed
            // columns that are missing are added. For example, data [] still gives a table with
            // all eight columns and no rows.
            DataTable dt = (DataTable)JObject.Parse(outParam)["data"].ToObject(typeof(DataTable));
            foreach (string column in new[] { "ID", "HisType", "code", "itemDesc", "pprovalNo", "insuCode", "insuDesc", "UploadFlag" })
            {
                if (!dt.Columns.Contains(column)) dt.Columns.Add(column);
            }
            return dt;
        }

        /// <summary>
        /// 就诊的有效结算记录（最新在前）
        /// </summary>
        public DataTable queryAdmSettlements(string admID)
        {
            JObject param = new JObject();
            param.Add("hospitalDr", Global.inf.hospitalDr);
            param.Add("admID", admID);
            string outParam;
            if (invoke("09010036", param, "查询结算记录", out outParam) != 0)
            {
                throw new Exception(outParam);
            }
            // No columns are added here, so an empty data array gives a table without columns.
            return (DataTable)JObject.Parse(outParam)["data"].ToObject(typeof(DataTable));
        }

        /// <summary>
        /// 导入一批目录文件行
        /// </summary>
        public int importDirectory(int hisType, JArray rows, out string outParam)
        {
            JObject param = new JObject();
            param.Add("hisType", hisType);
            param.Add("rows", rows);
            // rows holds raw text lines from the catalogue file, one JArray per batch.
            return invoke("09010032", param, "导入医保目录", out outParam);
        }

        /// <summary>
        /// 标记对照关系已上传（1）或未上传（0）
        /// </summary>
        public int setMapUploadFlag(string id, int flag, out string outParam)
        {
            JObject param = new JObject();
            param.Add("ID", id);
            // flag is sent as given; nothing here restricts it to 0 or 1.
            param.Add("flag", flag);
            return invoke("09010034", param, "更新对照上传标志", out outParam);
        }
    }
}
