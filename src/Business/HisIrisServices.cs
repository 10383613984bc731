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

        public int getPatDiagnoses(Patients pat, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int getHisFee(Patients pat, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int GetHisPatBaseInfo(out string outParam)
        {
            throw new NotImplementedException();
        }

        public int cancleRegister(out string outParam)
        {
            throw new NotImplementedException();
        }

        public int returnRegisterInfo(JObject joInpar, JObject joCenterRtn, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int preSettlement(JObject joSettlIn, JObject joSetlinfo, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int preSettlementInfo(JObject joAdm, JObject joSetlinfo, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int sumInsuRtnSettlInfo(JObject joSetlinfo, out JObject joSumFee, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int returnInpatSettlementInfo(JObject joInput, JObject joSetlinfo, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int cancleSettlementInfo(JObject joInput, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int PreAnalysis(out string outParam)
        {
            throw new NotImplementedException();
        }
    }
}
