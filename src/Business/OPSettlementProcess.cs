/*
 * Runs outpatient settlement for one visit from a pre-settlement result. It sends that result
 * without its setlinfo block to the center, stores the settlement and its details on the insurance
 * platform, returns the center's setlinfo to the HIS and formats the reply for the front end. Each
 * step runs only if the previous one succeeded. Global.pat receives the visit ID, person number
 * and admission type before the center call.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Entity;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik.Business
{
    /// <summary>
    /// 门诊结算（2207）：输入为门诊预结算的返回（结算入参与 setlinfo）
    /// </summary>
    class OPSettlementProcess : AbstractProcess
    {
        public OPSettlementProcess()
        {
        }

        /// <summary>
        /// When set, orginal is sent to the HIS in place of the input that Process receives.
        /// </summary>
        public OPSettlementProcess(JObject orginal)
        {
            OrginalInput = orginal;
        }

        public override CallResult Process(JObject input)
        {
            string msg = "";
            // A deep copy is made so removing setlinfo leaves the caller's input intact, since
            // that input may still go to the HIS.
            JObject settlement = (JObject)input.DeepClone();
            settlement.Remove("setlinfo");
            Global.pat.mdtrtID = JsonHelper.getDestValue(settlement, "mdtrt_id");
            Global.pat.psn_no = JsonHelper.getDestValue(settlement, "psn_no");
            // admType 1 stays in Global.pat, where convertHisFeeWithInsuCode reads it.
            Global.pat.admType = 1;

            JObject inPara = new JObject();
            inPara.Add("data", settlement);
            JObject output = invoker.invokeCenterService(TradeEnum.OutpatientSettlement, inPara);
            if (JsonHelper.parseCenterRtnValue(output, out msg) != 0)
            {
                return Exception(-1, "结算失败", msg);
            }
            JObject setlinfo = JObject.Parse(JsonHelper.getDestValue(output, "output.setlinfo"));

            //云平台保存结算信息及明细
            if (mIS.saveSettlement(output, out msg) != 0)
            {
                // The center has already settled by this point, so this and the later failures
                // return errors for a settlement that exists at the center.
                return Exception(-1, "结算成功，但云医保平台保存失败", msg);
            }
            if (mIS.saveSettlementDetail(output, out msg) != 0)
            {
                return Exception(-1, "云医保平台保存结算明细失败", msg);
            }

            //返回到HIS
            if (hIS.returnInpatSettlementInfo(OrginalInput ?? input, setlinfo, out outParam) != 0)
            {
                return Exception(-1, "返回结算信息给HIS", outParam);
            }
            // outParam holds the HIS reply when passed in and is then replaced by the front-end
            // reply parsed on the next line.
            hBus.returnToFrontEndAfterSettlement(output, JObject.Parse(outParam), out outParam);
            return IrisReturn("结算成功", JObject.Parse(outParam));
        }
    }
}
