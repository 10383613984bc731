/*
 * Re-uploads an inpatient's fees. It refreshes medical and insurance types from the registration
 * and clears earlier uploads at the center and in mIS. After an optional pre-analysis, it fetches
 * HIS fees, converts them to center codes and uploads the converted array. admType is set to 2
 * before any step.
 */
using System;
using DordaVik.Variables;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Entity;
using DordaVik.Common;

namespace DordaVik.Business
{
    class InpatientFeeUploadProcess : AbstractProcess
    {
        public override CallResult Process(JObject input)
        {
            string msg = "";

            Global.pat.admType = 2;

   

            //1.查询医疗类别&险种类型
            if (mIS.queryRegisterInfo(1, out outParam) != 0)
            {
                // Only medType and insuType are refreshed here; other Global.pat fields keep their
                // earlier values.
                return Exception("查询患者云平台登记信息", outParam);
            }

            JObject regInfo = JObject.Parse(outParam);
            Global.pat.medType = JsonHelper.getDestValue(regInfo, "data.MedicalType");
            Global.pat.insuType = JsonHelper.getDestValue(regInfo, "data.InsuType");
   

            //2.删除已上传的费用明细
            cBus.cancleFeeUpload(TradeEnum.InpatientFeeCancel, out msg);
            mIS.deleteFee(out msg);

            // Pre-analysis runs only when the current event enables it, and its failure stops the
            // upload.
            if (Global.curEvt.ext.isOpenAnalysis)
            {
                if (hBus.PreAnalysis("4", "", out msg) != 0)
                {
                    return Exception("事前分析", msg);
                }
            }

            //2.获取HIS费用明细
            if (hIS.getHisFee(Global.pat, out outParam) != 0)
            {
                return Exception("获取HIS费用", outParam);
            }
            // outParam now holds the HIS fee JSON, which is parsed before outParam is reused for
            // the conversion.
            JObject HisFeeDtls = JObject.Parse(outParam);

            //3.转化为中心费用明细
            if (mIS.convertHisFeeWithInsuCode(HisFeeDtls, out outParam) != 0)
            {
                return Exception("转换HIS费用", outParam);
            }

            //4.上传费用明细
            JArray feeArray = JArray.Parse(JsonHelper.getDestValue(JObject.Parse(outParam), "data"));

            // The converted fees are the "data" array of the conversion output, passed whole to
            // uploadFeeToCenter.
            if (hBus.uploadFeeToCenter(TradeEnum.InpatientFeeUpload, 50, feeArray, out outParam) != 0)
            {
                return Exception("上传费用", outParam);
            }

            return IrisReturn("住院费用上传成功");

        }


    }
}
