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

        /// <summary>
        /// 签到（9001），签到号存入 Global.curEvt.signno
        /// </summary>
        public int signIn(out JObject outParam)
        {
            JObject signIn = new JObject();
            signIn.Add("opter_no", Global.user.ID);
            signIn.Add("mac", Global.curEvt.mac);
            JObject input = new JObject();
            input.Add("signIn", signIn);
            outParam = invoker.invokeCenterService(TradeEnum.SignIn, input);
            string errMsg;
            if (JsonHelper.parseCenterRtnValue(outParam, out errMsg) != 0)
            {
                return -1;
            }
            Global.curEvt.signno = JsonHelper.getDestValue(outParam, "output.signinoutb.sign_no");
            return 0;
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
