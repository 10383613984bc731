/*
 * Cancels an inpatient registration in order: center, then mIS, then hIS. Each failure stops the
 * sequence with a message naming the steps that already succeeded. After all three succeed,
 * uploaded fees are deleted through mIS, and the result of that delete is not checked.
 */
using System;
using DordaVik.Variables;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Entity;
using DordaVik.Common;

namespace DordaVik.Business
{
    class InpatientRegCancelProcess : AbstractProcess
    {
        public override CallResult Process(JObject input)
        {

            string msg = "";
            //1.调用中心取消登记
            if (cBus.cancleRegister(TradeEnum.InpaitentRegCancel, out outParam) != 0)
            {
                // A center failure happens before anything is cancelled, so it uses the overload
                // without an explicit code.
                return Exception("中心取消登记失败，", outParam);
            }

            //2.取消云平台登记
            if (mIS.cancleRegister(1, out outParam) != 0)
            {
                return Exception(-1, "中心取消登记成功，但云医保平台取消失败，", outParam);
            }

            //3.取消HIS登记
            if (hIS.cancleRegister(out outParam) != 0)
            {
                return Exception(-1, "中心和云医保平台取消登记成功，但HIS取消失败，", outParam);
            }

            //4.删除费用
            mIS.deleteFee(out msg);

            return IrisReturn("取消医保登记成功");

        }
    }
}
