/*
 * Performs outpatient pre-settlement. The steps run in order: an optional pre-analysis, then an
 * update of the insured region from patInfo, then the platform fee total. A settlement request is
 * then built and sent to the center. The result is pushed to HIS, converted to internal codes,
 * checked so the fund amounts add up and shown to the user. outParam is reused by each step, so
 * each step reads what the previous one wrote; the final outParam is the request plus the returned
 * setlinfo.
 */
using System;
using Newtonsoft.Json.Linq;
using DordaVik.Entity;
using DordaVik.Common;
using DordaVik.Variables;
using DordaVik.Helper;

namespace DordaVik.Business
{
    internal class OPPreSettlementProcess : AbstractProcess
    {
        public override CallResult Process(JObject joReg)
        {

            //事前分析
            if (Global.curEvt.ext.isOpenAnalysis)
            {
                // A pre-analysis failure is ignored here, and its outParam is overwritten by later
                // steps.
                if (hBus.PreAnalysis("7", "", out outParam) != 0)
                {
                }
            }

            // Only when patInfo is present, and only a non-empty insuplc_admdvs replaces the
            // global value.
            if(joReg.ContainsKey("patInfo"))
            {
                JObject joPatInfo = JObject.Parse(JsonHelper.getDestValue(joReg, "patInfo"));
                JObject joInsu = JObject.Parse(JsonHelper.getDestValue(joPatInfo, "selectedInsuInfo"));
                if (!string.IsNullOrEmpty(JsonHelper.getDestValue(joInsu, "insuplc_admdvs")))
                    Global.pat.insuplc_admdvs = JsonHelper.getDestValue(joInsu, "insuplc_admdvs");
            }

            //第二步，获取一条门诊汇总数据
            if (mIS.getSumFee(out outParam) != 0)
            {
                return Error(-1, "获取医保费用各项汇总金额");
            }

            //第三步，预结算
            JObject joSumFee = JObject.Parse(outParam);
            JObject joSettlIn = JObject.Parse(JsonHelper.getDestValue(joReg, "settlement"));
            joSettlIn["mdtrt_id"] = Global.pat.mdtrtID;
            joSettlIn["mdtrt_cert_no"] = Common.Utils.ConvertMdtrtcertNo(false);
            // data.Sumamt must be numeric text; double.Parse throws on an empty or non-numeric
            // value.
            joSettlIn["medfee_sumamt"] = double.Parse(JsonHelper.getDestValue(joSumFee, "data.Sumamt"));
            JObject joInCenterPreSettlement = new JObject();
            joInCenterPreSettlement.Add("data", joSettlIn);


            //调用中心预结算接口
            JObject joOut = invoker.invokeCenterService(TradeEnum.OutpatientPreSettlement, joInCenterPreSettlement);
            if (JsonHelper.parseCenterRtnValue(joOut, out outParam) != 0)
            {
                return Exception(-1, "出院预结算", outParam);
            };

            //修改此处目的是为了多次预结算的时候修改上次预结算的数据。
            JObject joSetlinfo = JObject.Parse(JsonHelper.getDestValue(joOut, "output.setlinfo"));
            // HIS receives both the request sent and the center's setlinfo.
            if (hIS.preSettlement(joSettlIn, joSetlinfo, out outParam) != 0)
            {
                return Exception(-1, "返回结算信息给HIS", outParam);
            }

            //输出参数转换内部编码
            if (mIS.convertSettlementWithInsuCode(joOut, out outParam) != 0)
            {
                return Exception(-1, "结算信息转换", outParam);
            };

            //由于院内、省医保、市医保接出来的钱之和为总费用金额
            //因此需再次计算金额，再次审批后看金额是否一致
            string msg = "";
            JObject joSettlInfo = JObject.Parse(JsonHelper.getDestValue(joOut, "output.setlinfo"));
            // The out parameter replaces joSumFee, which is not read again; failure details come
            // back in msg, not outParam.
            if (hIS.sumInsuRtnSettlInfo(joSettlInfo, out joSumFee, out msg) != 0)
            { 
                return Exception(-1, "勾稽关系不符合标准，请联系管理员！", msg);
            };

            //预结算成功后调用HIS弹画面接口
            JObject joDisplaySetInfo = JObject.Parse(outParam);
            if (hBus.showSettlementForm(joDisplaySetInfo, out outParam) != 0)
            {
                return Exception(-1, "结算信息展示", outParam);
            }

            //结算信息返回输出参数供HIS使用
            JObject joInsuReturnToHis = (JObject)joSettlIn.DeepClone();
            joInsuReturnToHis.Add("setlinfo", joSettlInfo);
            joInsuReturnToHis["mdtrt_cert_no"] = Global.pat.mdtrtcertNO;
            outParam = joInsuReturnToHis.ToString();
            return Success();
        }
    }
}
