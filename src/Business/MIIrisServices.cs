using System;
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
            JObject joParam = new JObject();
            joParam.Add("code", code);
            joParam.Add("params", new JArray(param));
            JObject joRtn = invoker.invokeInsuService(joParam.ToString(), title);
            if (JsonHelper.parseIrisRtnValue(joRtn, out outParam) != 0)
            {
                outParam = title + "失败：" + outParam;
                return -1;
            }
            outParam = JsonHelper.getDestValue(joRtn, "result");
            return 0;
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
            return invoke("09010001", param, "保存签到记录", out outParam);
        }

        public int queryRegisterInfo(int reqType, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int insertPatCurInsuInfo(JObject baseInfo, JObject insuInfo, JObject idInfo, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int saveInpatRegisterInfo(JObject joInpar, JObject joCenterRtn, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int saveMIPatFullInsuInfo(JObject joPatInfo, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int saveDischargeAudit(int auditType, int regType, int flag, JObject joInpar, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int cancleRegister(int reqType, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int convertHisFeeWithInsuCode(JObject joHisFee, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int insertFee(JArray jaFee, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int updateFee(JArray jaFeeRtn, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int deleteFee(out string outParam)
        {
            throw new NotImplementedException();
        }

        public int getSumFee(out string outParam)
        {
            throw new NotImplementedException();
        }

        public int convertSettlementWithInsuCode(JObject joCenterRtn, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int saveSettlement(JObject joCenterRtn, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int saveSettlementDetail(JObject joCenterRtn, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int cancleSettlement(string setl_id, out string outParam)
        {
            throw new NotImplementedException();
        }

        public JObject QuerySettlementInfo(JObject joSql)
        {
            throw new NotImplementedException();
        }

        public JObject QueryMappedData(JObject joSql, string title)
        {
            throw new NotImplementedException();
        }

        public JObject UpdateDirectoryBySelf(JObject joDirectory)
        {
            throw new NotImplementedException();
        }

        public JObject getDirectoryMaxVersionNO(int directoryType)
        {
            throw new NotImplementedException();
        }

        public string GetCommonInterface_Dr(string interfaceDr, string hospitalDr)
        {
            throw new NotImplementedException();
        }
    }
}
