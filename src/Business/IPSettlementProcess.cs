/*
 * Performs the final inpatient settlement. Unless the certificate type is "03", it reads the card
 * into the input, then adds empty electronic-bill fields and sends the settlement to the center.
 * Afterwards it saves the settlement and its details through mIS, returns it to hIS and builds the
 * front-end result. A center failure also cancels the discharge registration; later failures
 * return -1 with no cancel call.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Common;
using DordaVik.Helper;
using DordaVik.Entity;
using DordaVik.Variables;
using System;
using System.Windows.Forms;

namespace DordaVik.Business
{
    class IPSettlementProcess : AbstractProcess
    {
        public IPSettlementProcess()
        {
        }

        public IPSettlementProcess(JObject orginal)
        {
            OrginalInput = orginal;
        }

        public override CallResult Process(JObject input)
        {

            string msg = "";

            // For type "03" no card is read and the Settlement's mdtrt_cert_no stays as given.
            if (Global.pat.mdtrtcertType != "03")
            {
                CallResult rs = new ReadCardProcess().Process(input);
                if (rs.Code != 0)
                {
                    return Exception(-1, "读卡失败", rs.Data);
                }
                // Writes into the caller's input object itself, so the Settlement text read next
                // already carries the new number.
                input["Settlement"]["mdtrt_cert_no"] = Global.pat.mdtrtcertNO;
            }

            JObject input1 = JObject.Parse(JsonHelper.getDestValue(input, "Settlement"));

            // An existing exp_content is reused. Because JObject.Add throws on a duplicate key, it
            // must not already hold any of the three electronic-bill keys.
            JObject exp_content = (JObject)input1["exp_content"] ?? new JObject();
            exp_content.Add("elec_bill_code", "");
            exp_content.Add("elec_billno_code", "");
            exp_content.Add("elec_bill_chkcode", "");
            input1["exp_content"] = exp_content;

            JObject inPara = new JObject();
            inPara.Add("data", input1);

            JObject output = invoker.invokeCenterService(TradeEnum.InpatientSettlement, inPara);
            if (JsonHelper.parseCenterRtnValue(output, out msg) != 0)//取消出院登记
            {
                new InpatientExitCancelProcess().Process(input);//取消医保出院登记
                return Exception(-1, "结算失败", msg);
            }

            JObject setlinfo = JObject.Parse(JsonHelper.getDestValue(output, "output.setlinfo"));
            // admType is set to 2 only once the center settlement has succeeded.
            Global.pat.admType = 2;

            //2.云平台保存结算信息
            if (mIS.saveSettlement(output, out msg) != 0)
            {
                return Exception(-1, "结算成功，但云医保平台保存失败", msg);
            }

            //3.云平台保存结算信息明细
            if (mIS.saveSettlementDetail(output, out msg) != 0)
            {
                return Exception(-1, "云医保平台保存结算明细失败", msg);
            }

            //4.返回到HIS
            if (hIS.returnInpatSettlementInfo(OrginalInput, setlinfo, out outParam) != 0)
            {
                return Exception(-1, "返回结算信息给HIS", outParam);
            }

            //5.获取住院发票信息到前台
            JObject outPut1 = JObject.Parse(outParam);
            // The outParam written here is parsed as the data of the success result.
            hBus.returnToFrontEndAfterSettlement(output, outPut1, out outParam);

            return IrisReturn("结算成功", JObject.Parse(outParam));
        }

    }
}
