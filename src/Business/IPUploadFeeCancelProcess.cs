using System;
using DordaVik.Variables;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Entity;
using DordaVik.Common;



namespace DordaVik.Business
{
    class IPUploadFeeCancelProcess : AbstractProcess
    {
        /// <summary>
        /// Cancels in the order cloud platform settlement, centre discharge registration, fees,
        /// hospital system settlement.
        /// </summary>
        public override CallResult Process(JObject input)
        {
            string msg = "";
            //1.取消医保平台结算信息
            string setl_id = JsonHelper.getDestValue(input, "output.setlinfo.setl_id");

            if (mIS.cancleSettlement(setl_id, out outParam) != 0)
            {
                return Exception(-1, "中心结算取消成功，医保平台结算信息取消失败！", outParam);
            }

            // A failed discharge cancel is reported after the fees and the HIS settlement are
            // cancelled.
            string exitErr = null;
            if (cBus.cancleRegister(TradeEnum.InpatientExitCancel, out outParam) != 0)
            {
                exitErr = outParam;
            }
            //删除费用
            if (cBus.cancleFeeUpload(TradeEnum.InpatientFeeCancel, out msg) != 0)
            {
            }
            if (mIS.deleteFee(out msg) != 0)
            {
            }

            //HIS结算信息取消
            if (hIS.cancleSettlementInfo(input, out outParam) != 0)
            {
                return Exception(-1, "中心跟医保平台结算取消成功， 取消HIS结算信息失败！", outParam);
            }
            // Code 0 lets the caller go on, because the settlement is cancelled and only a manual
            // discharge cancel remains.
            if (exitErr != null)
            {
                return Exception(0, "中心，医保平台及HIS结算信息取消成功，取消出院登记失败！请手工取消出院登记！", exitErr);
            }

            return IrisReturn("取消结算成功");

        }
    }
}
