/*
 * Registers an inpatient admission. The user fills a form from patientInfo, and the result is sent
 * to the center. On center success it records mdtrtID, saves the current insurance info, the
 * registration, the full insurance info, two fee-audit records and the HIS registration, in that
 * order. Returns the extended center reply.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Business.Helper;
using DordaVik.Common;
using DordaVik.Helper;
using DordaVik.Entity;
using DordaVik.Variables;
using System;
using System.Windows.Forms;

namespace DordaVik.Business
{
    class InpatientRegistionProcess : AbstractProcess
    {
        public override CallResult Process(JObject input)
        {
            //1.调用界面登记
            JObject reginfo = new JObject();
            string msg = "";

            string patInfo= JsonHelper.getDestValue(input, "patientInfo");
            // A nonzero form result skips everything and ends in the final error carrying
            // reginfo's text.
            if (hBus.showInPatRegisterForm(patInfo, out reginfo) == 0)
            {
                JObject output = invoker.invokeCenterService(TradeEnum.InpatientReg, reginfo);

                if (JsonHelper.parseCenterRtnValue(output, out msg) == 0)
                {
                    // The center reply gains validflag, regstate, type and ExpContent before it is
                    // saved and returned.
                    output.Extend("validflag", 1).Extend("regstate", 1).Extend("type", 1).Extend("ExpContent", "");

                    Global.pat.mdtrtID = JsonHelper.getDestValue(output, "output.result.mdtrt_id");
                    // If saving the current insurance info fails, the user decides: Yes continues,
                    // any other answer ends with an error.
                    if (hBus.insertPatCurInsuInfo(patInfo, out outParam) != 0)
                    {
                        if (DialogResult.Yes != MessageBox.Show(outParam, " 是否继续？ ", MessageBoxButtons.YesNo))
                            return Exception("插入患者本次就诊用的参保信息，请联系管理员！", outParam);
                    }

                    // inpar pairs the InpatientReg trade code with the form's reginfo and is given
                    // to both mIS and hIS.
                    JObject inpar = JObject.Parse(JsonHelper.setCenterInpar(TradeEnum.InpatientReg.GetCode(), reginfo));
                    //2.云平台保存登记信息
                    if (mIS.saveInpatRegisterInfo(inpar, output, out outParam) != 0)
                    {
                        return Exception("云平台保存登记信息", outParam);
                    }

                    //3.云平台保存登记全量信息（目前暂时保存到患者主文件表中）
                    JObject baseInfo = new JObject();
                    // patientInfo.output must be JSON object text; it is saved under "output" as
                    // the patient's full insurance info.
                    baseInfo.Add("output", JObject.Parse(JsonHelper.getDestValue(input, "patientInfo.output")));

                    if (mIS.saveMIPatFullInsuInfo(baseInfo, out outParam) != 0)
                    {
                        return Exception("云平台保存登记全量信息失败", outParam);
                    }

                    /*********费用核查用入院登记信息**start**********/
                    JObject inputTMP = JObject.Parse(JsonHelper.setCenterInpar(TradeEnum.InpatientReg.GetCode(), reginfo));
                    // The two audit saves differ only in the second argument (2 here, 3 below) and
                    // in the record passed.
                    if (mIS.saveDischargeAudit(3, 2, 0, inputTMP, out outParam) != 0)
                    {
                        return Exception("云平台保存费用核查入院登记信息", outParam);
                    }

                    // DeepClone keeps inputTMP unchanged while the copy is edited into the
                    // discharge-audit record.
                    JObject output_1 = (JObject)inputTMP.DeepClone();

                    Global.writeLog(output_1.ToString());

                    // These paths require the parameters built by setCenterInpar to contain
                    // input.mdtrtinfo.
                    output_1["input"]["mdtrtinfo"]["psn_setlway"] = "01";//中心出入院登记需要指定结算路径,key字段传无效值中心会校验是否有效
                    output_1["input"]["mdtrtinfo"]["acct_used_flag"] = "1";
                    output_1["input"]["mdtrtinfo"]["mid_setl_flag"] = "0";
                    

                    if (mIS.saveDischargeAudit(3, 3, 0, output_1, out outParam) != 0)
                    {
                        return Exception("云平台保存费用核查出院登记信息", outParam);
                    }

                    /********费用核查用入院登记信息**end***********/

                    //4.HIS平台保存登记信息
                    if (hIS.returnRegisterInfo(inpar, output, out outParam) != 0)
                    {
                        return Exception("HIS平台保存登记信息", outParam);
                    }


                    // The success result carries the extended center reply from above.
                    return IrisReturn("登记成功", output);
                }
                else
                {
                    return Exception("展示登记界面", msg);
                }
            }

            // Reached only when the form did not return 0; reginfo's text serves as the message.
            return Exception("展示登记界面", reginfo.ToString());
        }
    }
}
