using System;
using System.IO;
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Common;
using DordaVik.Entity;
using DordaVik.Forms;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik
{
    /// <summary>
    /// HIS 调用入口：每笔医保业务一个 JSON 请求
    /// </summary>
    public class InsuService
    {
        public string Invoke(string inParam)
        {
            try
            {
                JObject joInParam = JObject.Parse(inParam);
                string businessType = JsonHelper.getDestValue(joInParam, "businessType");
                Global.businessType = businessType;
                Global.operationType = JsonHelper.getDestValue(joInParam, "operationType");
                Global.curEvt.path = Path.GetDirectoryName(typeof(InsuService).Assembly.Location);
                Global.curEvt.mac = ComputerInfo.GetMacAddress();
                Global.curEvt.jaSession = joInParam["session"] as JArray ?? new JArray();
                Global.writeLog("InsuService.Invoke(" + businessType + ")", inParam, "");

                HisMainBusiness hBus = new HisMainBusiness();
                string error;
                if (hBus.initEnvironment(inParam, out error) != 0)
                {
                    return JsonHelper.setExceptionJson(-1, error, "").ToString();
                }
                Global.curEvt.URL = Global.inf.centerURL;

                string output = run(hBus, businessType, joInParam);
                if (string.IsNullOrEmpty(output))
                {
                    output = JsonHelper.setIrisReturnValue(0, "成功", null).ToString();
                }
                Global.writeLog("InsuService.Invoke(" + businessType + ")", "", output);
                return output;
            }
            catch (Exception ex)
            {
                string output = JsonHelper.setExceptionJson(-1, "医保业务异常", ex.Message).ToString();
                Global.writeLog("InsuService.Invoke", inParam, output + ex);
                return output;
            }
        }

        /// <summary>
        /// 门诊挂号：读卡与登记界面，2201 挂号，就诊ID写入登记结果后上传就诊信息（2203A）
        /// </summary>
        private string outpatientRegister()
        {
            CallResult rs = new ReadPatientProcess().Process(new JObject());
            if (!rs.Success) return rs.Data;
            JObject reg = JObject.Parse(rs.Data);
            JObject input = new JObject();
            input.Add("data", reg["data"]);
            JObject output = new InvokeHelper().invokeCenterService(TradeEnum.OutpatientReg, input);
            string errMsg;
            if (JsonHelper.parseCenterRtnValue(output, out errMsg) != 0)
            {
                return JsonHelper.setExceptionJson(-1, "门诊挂号失败", errMsg).ToString();
            }
            Global.pat.mdtrtID = JsonHelper.getDestValue(output, "output.data.mdtrt_id");
            reg["mdtrtinfo"]["mdtrt_id"] = Global.pat.mdtrtID;
            reg["settlement"]["mdtrt_id"] = Global.pat.mdtrtID;
            rs = new OPAdmUploadProcess().Process(reg);
            return rs.Success ? reg.ToString() : rs.Data;
        }

        private string run(HisMainBusiness hBus, string businessType, JObject joInParam)
        {
            JObject param0 = joInParam.SelectToken("params[0]") as JObject ?? new JObject();
            JObject insuAdmObj = joInParam["insuAdmObj"] as JObject ?? new JObject();
            CallResult rs;
            switch (businessType)
            {
                case "SignIn":
                    return new SignInProcess().Process(joInParam).Data;
                case "ReadCard":
                    return new ReadCardProcess().Process(joInParam).Data;
                case "CheckPass":
                    return new CheckPassProcess().Process(joInParam).Data;
                case "IdentityVerify":
                    return new IdentityVerifyProcess().Process(joInParam).Data;
                case "Z0":
                    hBus.GetRegPatInfo(businessType, joInParam, out Global.pat);
                    string patInfo;
                    if (new PatientService().readPatientInfo(out patInfo) != 0)
                    {
                        return JsonHelper.setExceptionJson(-1, "获取患者信息", patInfo).ToString();
                    }
                    return patInfo;
                case "Z2":
                    hBus.GetRegPatInfo(businessType, joInParam, out Global.pat);
                    return new InpatientRegistionProcess().Process(param0).Data;
                case "Z2C":
                    hBus.GetRegPatInfo(businessType, joInParam, out Global.pat);
                    return new InpatientRegCancelProcess().Process(joInParam).Data;
                case "Z3":
                    hBus.GetFeeHisInfo(businessType, joInParam, out Global.pat);
                    return new InpatientFeeUploadProcess().Process(joInParam).Data;
                case "Z3C":
                    hBus.GetFeeHisInfo(businessType, joInParam, out Global.pat);
                    return new InpatientFeeUploadCancelProcess().Process(joInParam).Data;
                case "Z4":
                    hBus.GetSettlementHisInfo(businessType, joInParam, out Global.pat);
                    return new IPPreSettlementProcess().Process(joInParam).Data;
                case "Z4C":
                    hBus.GetSettlementHisInfo(businessType, joInParam, out Global.pat);
                    return new IPUploadFeeCancelProcess().Process(insuAdmObj).Data;
                case "Z5":
                    hBus.GetSettlementHisInfo(businessType, joInParam, out Global.pat);
                    rs = new IPExitProcess().Process(insuAdmObj);
                    if (!rs.Success) return rs.Data;
                    return new IPSettlementProcess(joInParam).Process(insuAdmObj).Data;
                case "Z5C":
                    hBus.GetSettlementHisInfo(businessType, joInParam, out Global.pat);
                    rs = new IPQuerySettlementProcess().Process(joInParam);
                    if (!rs.Success) return rs.Data;
                    return new IPSettlementCancelProcess(joInParam).Process(joInParam).Data;
                case "Z6":
                    hBus.GetRegPatInfo(businessType, joInParam, out Global.pat);
                    return new IPExitProcess().Process(insuAdmObj).Data;
                case "Z6C":
                    hBus.GetRegPatInfo(businessType, joInParam, out Global.pat);
                    return new InpatientExitCancelProcess().Process(joInParam).Data;
                case "IPQuerySettlement":
                    return new IPQuerySettlementProcess().Process(joInParam).Data;
                case "M2":
                    hBus.GetRegPatInfo(businessType, joInParam, out Global.pat);
                    return outpatientRegister();
                case "M3":
                    return new OPFeeUploadProcess().Process(joInParam).Data;
                case "M3C":
                    return new OPFeeUploadCancelProcess().Process(joInParam).Data;
                case "M4":
                    return new OPPreSettlementProcess().Process(insuAdmObj).Data;
                case "M5":
                    hBus.GetSettlementHisInfo(businessType, joInParam, out Global.pat);
                    return new OPSettlementProcess(joInParam).Process(insuAdmObj).Data;
                case "PreAndInProcessAnalysis":
                    hBus.GetAgentFunHisInfo(businessType, joInParam, out Global.pat);
                    string trigScen = JsonHelper.getDestValue(joInParam, "params[0].trig_scen");
                    string analysis;
                    if ((trigScen == "" ? hBus.InProcessAnalysis(out analysis) : hBus.PreAnalysis(trigScen, "", out analysis)) != 0)
                    {
                        return JsonHelper.setExceptionJson(-1, "事前事中分析", analysis).ToString();
                    }
                    return JsonHelper.setIrisReturnValue(0, "事前事中分析通过", null).ToString();
                case "SettleBillPrint":
                    return new SettleBillPrintProcess().Process(joInParam).Data;
                case "BasicData":
                    using (BasicData basicData = new BasicData())
                    {
                        tools.ShowAppDiaglog(basicData);
                    }
                    return JsonHelper.setIrisReturnValue(0, "成功", null).ToString();
                default:
                    return JsonHelper.setExceptionJson(-1, "不支持的业务类型", businessType).ToString();
            }
        }
    }
}
