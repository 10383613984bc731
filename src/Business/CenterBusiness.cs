using System;
using Newtonsoft.Json.Linq;
using DordaVik.Entity;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik.Business
{
    /// <summary>
    /// 医保中心业务交易
    /// </summary>
    class CenterBusiness
    {
        private InvokeHelper invoker = new InvokeHelper();

        public int signIn(out JObject outParam)
        {
            throw new NotImplementedException();
        }

        public int cancleFeeUpload(TradeEnum trade, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int cancleRegister(TradeEnum trade, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int cancleSettlement(TradeEnum trade, out string outParam)
        {
            throw new NotImplementedException();
        }

        public int CheckInsuCardPassWord(out string outParam)
        {
            throw new NotImplementedException();
        }

        public int Authenticate(out string outParam)
        {
            throw new NotImplementedException();
        }

        public JObject DownDirecotry(TradeEnum trade, string ver)
        {
            throw new NotImplementedException();
        }

        public JObject SaveFile(JObject joDownload, string ver)
        {
            throw new NotImplementedException();
        }

        public JObject InvokeMedicalInsuranceInquiry(TradeEnum trade, dynamic input)
        {
            throw new NotImplementedException();
        }
    }
}
