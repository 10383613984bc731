/*
 * Runs inpatient pre-settlement. It checks that fees were uploaded, loads the patient's
 * registration into the shared Global.pat, and optionally runs analysis before gathering
 * diagnoses. The user fills the discharge form, and the pre-settlement is sent to the center,
 * reported to hIS, converted and shown. outParam is reused as the out slot of most calls, so it
 * holds only the latest step's text until the form output is put back at the end. Each failure
 * returns -1 with that step's message.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Business.Helper;
using DordaVik.Common;
using DordaVik.Helper;
using DordaVik.Entity;
using DordaVik.Variables;
using System;

namespace DordaVik.Business
{
    class IPPreSettlementProcess : AbstractProcess
    {
        public IPPreSettlementProcess()
        {
        }

        public override CallResult Process(JObject input)
        {
            outParam = "";

            /*******判断是否有费用上传至中心***start*********/
            string msg = "";
            // On success getSumFee writes the summary JSON into msg, which is then parsed. On
            // failure msg carries the error text instead.
            if (mIS.getSumFee(out msg)!=0)
            {
                return Exception(-1, "获取医保费用各项汇总金额", msg);
            }
            JObject sumOfInsuFee = JObject.Parse(msg);
            // An empty or "0" data.Sumamt stops pre-settlement and asks the user to upload fees
            // first.
            if (JsonHelper.getDestValue(sumOfInsuFee, "data.Sumamt") == "" || JsonHelper.getDestValue(sumOfInsuFee, "data.Sumamt") == "0")
            {
                return Exception(-1, "结算提示", "请先右击选择【医保费用上传】！");
            }
            /**************end*************/

            //1.查询医疗类别&险种类型
            int reqType = 1;
            if (mIS.queryRegisterInfo(reqType, out outParam) != 0)
            {
                return Exception(-1, "查询患者云平台登记信息", outParam);
            }

            JObject regInfo = JObject.Parse(outParam);
            // These Global.pat fields are shared with later steps. For example,
            // IPSettlementProcess reads mdtrtcertType to decide whether to read the card.
            Global.pat.medType = JsonHelper.getDestValue(regInfo, "data.MedicalType");
            Global.pat.insuType = JsonHelper.getDestValue(regInfo, "data.InsuType");
            Global.pat.mdtrtcertType = JsonHelper.getDestValue(regInfo, "data.CertificateType");
            Global.pat.mdtrtcertNO = JsonHelper.getDestValue(regInfo, "data.CertificateNO");
            // For certificate type "03" the number is split on "|" and the card number is the
            // piece tools.getDestPosStrBySpliterCardInfo returns for position 1. For every other
            // type the whole number is the card number.
            if (Global.pat.mdtrtcertType == "03")
                Global.pat.card.NO = tools.getDestPosStrBySpliterCardInfo(Global.pat.mdtrtcertNO, 1, "|");
            else
                Global.pat.card.NO = Global.pat.mdtrtcertNO;

            Global.pat.psn_no = JsonHelper.getDestValue(regInfo, "data.PersonalNO");
            Global.pat.certType = JsonHelper.getDestValue(regInfo, "data.CertificateType");
            Global.pat.insuplc_admdvs = JsonHelper.getDestValue(regInfo, "data.InsuranceAreaCode");
            Global.pat.psn_type = Global.pat.insuType;
            Global.pat.ExpContent = JsonHelper.getDestValue(regInfo, "data.ExpContent");

            // Disease code and name are loaded only when RYorCY is "2"; otherwise the previous
            // values in Global.pat stay.
            if (Global.pat.RYorCY == "2")
            {
                Global.pat.DiseasecCode = JsonHelper.getDestValue(regInfo, "data.DiseasecCode");
                Global.pat.DiseasecName = JsonHelper.getDestValue(regInfo, "data.DiseasecName");
            }


            //2.获取诊断等信息
            string analysisMsg;
            // Analysis runs only when the current event enables it, and its failure stops
            // pre-settlement.
            if (Global.curEvt.ext.isOpenAnalysis)
            {
                if (hBus.InProcessAnalysis(out analysisMsg) != 0)
                {
                    return Exception(-1, "InProcessAnalysis", analysisMsg);
                }
            }


            //2.2组装患者诊断以及治疗信息
            string output;
            if (hIS.getPatDiagnoses(Global.pat, out output) != 0)
            {
                return Exception(-1, "getPatDiagnoses", output);
            }

            JObject diagnosesInfo = JObject.Parse(output);

            //3.展示预结算界面
            if (hBus.showDischargeRegisterForm(TradeEnum.InpatientPreSettlement, sumOfInsuFee, diagnosesInfo, out outParam) != 0)
            {
                return Exception(-1, "展示出院预结算界面", outParam);
            }

            // The form's outParam is JSON whose "Settlement" member is itself JSON text, so it is
            // parsed a second time to get the pre-settlement parameters.
            JObject input1 = JObject.Parse(outParam);//中心参数转换到中心出院登记界面

            JObject preSettlement = JObject.Parse(JsonHelper.getDestValue(input1, "Settlement"));//预结算入参

            // For type "03" the certificate number sent is the card number extracted earlier,
            // overriding what the form supplied.
            if (Global.pat.mdtrtcertType == "03")
                preSettlement["mdtrt_cert_no"] = Global.pat.card.NO;

            // The center call takes its parameters wrapped under a "data" key.
            JObject inPara = new JObject();
            inPara.Add("data", preSettlement);

            //调用中心方法
            JObject cenRtn = invoker.invokeCenterService(TradeEnum.InpatientPreSettlement, inPara);

            if (JsonHelper.parseCenterRtnValue(cenRtn, out outParam) != 0)
            {
                return Exception(-1, "出院预结算", outParam);
            }

            // 调用医保接口预结算，渲染界面
            JObject setlinfo = JObject.Parse(JsonHelper.getDestValue(cenRtn, "output.setlinfo"));
            // tmp identifies admission, record and bill so hIS can attach the center's setlinfo to
            // them.
            JObject tmp = new JObject();
            tmp.Add("admID", Global.pat.adm_Dr);
            tmp.Add("recordID", Global.pat.recordID);
            tmp.Add("billID", Global.pat.billID);

            if (hIS.preSettlementInfo(tmp, setlinfo, out outParam) != 0)
            {
                return Exception(-1, "出院预结算", outParam);
            }

            //获取中心结算信息
            if (mIS.convertSettlementWithInsuCode(cenRtn, out outParam) != 0)
            {
                return Exception(-1, "结算信息转换", outParam);
            }
            JObject settlementInfo = JObject.Parse(outParam);

            //展示结算界面
            if (hBus.showSettlementForm(settlementInfo, out outParam) != 0)
            {
                // A failure to show the settlement form runs a settlement cancel on the same input
                // before returning; the cancel's own result is not used.
                new IPSettlementCancelProcess().Process(input);//取消结算
                return Exception(-1, "结算信息展示", outParam);
            }

            // On success the caller receives the form output (input1), not the center reply.
            outParam = input1.ToString();
            return Success();
        }

    }
}
