/*
 * Reads the patient's card through ReadCardProcess, converts the result into patient info, sets
 * Global.pat from it and checks the name against the HIS. It then looks up chronic or special
 * disease records. Global.pat changes as a side effect, and the disease fields change only when
 * that lookup succeeds.
 */
using System;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik.Business
{
    /// <summary>
    /// 读卡并确定患者本次就诊的参保信息
    /// </summary>
    class PatientService
    {
        private HisMainBusiness hBus = new HisMainBusiness();

        /// <summary>
        /// 读卡、选择参保信息、核对 HIS 姓名、查询慢特病备案；outParam 为含 selectedInsuInfo 的患者信息
        /// </summary>
        public int readPatientInfo(out string outParam)
        {
            ReadCardProcess readCard = new ReadCardProcess();
            CallResult rs = readCard.Process(new JObject());
            if (!rs.Success)
            {
                // The reason comes from errorMessage in the result data, falling back to ErrMsg
                // when that is empty.
                outParam = JsonHelper.getDestValue(JObject.Parse(rs.Data), "errorMessage");
                if (outParam == "") outParam = rs.ErrMsg;
                return -1;
            }
            string patInfo;
            hBus.convertPatientInfo(rs.PureData.ToString(), out patInfo);

            string errMsg;
            // Both checks share errMsg, and || stops at the first failure, so checkName runs only
            // after Global.pat has been set.
            if (hBus.setGlobalPatAfaterShowPatInfo(patInfo, out errMsg) != 0 || hBus.checkName(Global.pat.name, out errMsg) != 0)
            {
                outParam = errMsg;
                return -1;
            }

            //慢特病备案
            string chronic;
            // A failed lookup is not an error; the disease fields keep their earlier values. Only
            // the first feedetail entry is used.
            if (readCard.trade5301(Global.pat.psn_no, out chronic) == 0)
            {
                JObject joChronic = JObject.Parse(chronic);
                Global.pat.iRes_Chronic = 0;
                Global.pat.DiseasecCode = JsonHelper.getDestValue(joChronic, "output.feedetail[0].opsp_dise_code");
                Global.pat.DiseasecName = JsonHelper.getDestValue(joChronic, "output.feedetail[0].opsp_dise_name");
            }
            outParam = patInfo;
            return 0;
        }
    }
}
