/*
 * Cancels outpatient fee upload at the center first, then deletes the fees held on the insurance
 * platform; if the center cancel fails, the deletion is not attempted.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Entity;

namespace DordaVik.Business
{

    internal class OPFeeUploadCancelProcess : AbstractProcess
    {
        public override CallResult Process(JObject input)
        {
            if (cBus.cancleFeeUpload(TradeEnum.OutpatientFeeCancel, out outParam) != 0)
            {
                // Error wraps the failed call's detail from outParam.
                return Error(-1, "取消中心费用");
            }
            if (mIS.deleteFee( out outParam) != 0)
            {
                return Error(-1, "删除医保平台费用");
            }
            return Success();
        }
    }
}
