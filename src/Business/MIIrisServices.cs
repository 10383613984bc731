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

        public int saveSignRecord(string signNo, out string outParam)
        {
            throw new NotImplementedException();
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
