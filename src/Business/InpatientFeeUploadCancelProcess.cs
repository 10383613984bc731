/*
 * Cancels uploaded inpatient fees at the center, then deletes them through mIS. The delete runs
 * only after the center cancel succeeds, and each failure returns with its own message.
 */
using System;
using DordaVik.Variables;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Entity;
using DordaVik.Common;

namespace DordaVik.Business
{
    class InpatientFeeUploadCancelProcess : AbstractProcess
    {
        public override CallResult Process(JObject input)
        {
            string msg = "";
            if (cBus.cancleFeeUpload(TradeEnum.InpatientFeeCancel, out msg) != 0)
            {
                return Exception("取消中心费用", msg);
            }

            if (mIS.deleteFee(out msg) != 0)
            {
                return Exception("删除医保平台费用", msg);
            }

            return IrisReturn("住院费用明细取消成功");

        }
    }
}
