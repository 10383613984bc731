/*
 * Cancels the center's inpatient discharge registration through cBus and returns -1 with the
 * center's text on failure. The input is not read.
 */
using System;
using DordaVik.Variables;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Entity;
using DordaVik.Common;

namespace DordaVik.Business
{
    class InpatientExitCancelProcess : AbstractProcess
    {
        public override CallResult Process(JObject input)
        {

            string msg = "";

            if (cBus.cancleRegister(TradeEnum.InpatientExitCancel, out msg) != 0)
            {
                return Exception(-1, "取消出院登记", msg);
            }
            else
            {
                return IrisReturn("取消出院登记成功");
            }
        }
    }
}
