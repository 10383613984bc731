/*
 * Registers an inpatient discharge with the center. The "DischargeRegister" member of the input
 * must be JSON object text; it is sent as the InpatientExit trade, and on success the whole input
 * is passed back through outParam.
 */
using System;
using DordaVik.Variables;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Entity;
using DordaVik.Common;


namespace DordaVik.Business
{
    class IPExitProcess : AbstractProcess
    {
        public override CallResult Process(JObject input)
        {

            string msg = "";
            JObject dischargeRegister = JObject.Parse(JsonHelper.getDestValue(input, "DischargeRegister"));
            JObject cenRtn = invoker.invokeCenterService(TradeEnum.InpatientExit, dischargeRegister);

            if (JsonHelper.parseCenterRtnValue(cenRtn, out msg) != 0)
            {
                // A nonzero result from parseCenterRtnValue means the center refused the request;
                // msg then carries the center's text.
                return Exception(-1, "出院登记失败", msg);
            }

            outParam = input.ToString();

            return Success();
        }
    }
}
