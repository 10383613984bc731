/*
 * Holds HIS data for the pre- and in-process analysis, parsed once from a JSON string with
 * patient, diagnoses and orders parts, and builds the center input from it.
 * setPatientByHisBaseInfo fills only empty fields of Global.pat, so values already set from the
 * card take precedence. Get3101Inpar combines a given Patients object with the HIS patient fields
 * and hospital info from Global.inf. A null or empty string gives an empty object, so later calls
 * find no patient, diagnoses or orders.
 */
using System;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik.Business
{
    /// <summary>
    /// 事前事中分析入参组装：HIS 返回的患者（patient）、诊断（diagnoses）与医嘱（orders）
    /// </summary>
    class PreAndInProcessAnalysis
    {
        private readonly JObject hisData;

        public PreAndInProcessAnalysis(string hisData)
        {
            this.hisData = string.IsNullOrEmpty(hisData) ? new JObject() : JObject.Parse(hisData);
        }

        /// <summary>
        /// 以 HIS 患者信息补齐当前患者中尚未取得的字段
        /// </summary>
        public int setPatientByHisBaseInfo(out string outParam)
        {
            outParam = "";
            // as JObject also treats a patient that is not a JSON object as missing.
            JObject patient = hisData["patient"] as JObject;
            if (patient == null)
            {
                outParam = "HIS未返回患者信息";
                return -1;
            }
            // Each field is replaced only when it equals ""; a null field is left as null.
            if (Global.pat.name == "") Global.pat.name = JsonHelper.getDestValue(patient, "PatName");
            if (Global.pat.certNO == "") Global.pat.certNO = JsonHelper.getDestValue(patient, "CertNo");
            // Only "男" maps to "1"; any other value, including a missing Gender, gives "2".
            if (Global.pat.gend == "") Global.pat.gend = JsonHelper.getDestValue(patient, "Gender") == "男" ? "1" : "2";
            if (Global.pat.psn_no == "") Global.pat.psn_no = JsonHelper.getDestValue(patient, "PsnNo");
            if (Global.pat.mdtrtID == "") Global.pat.mdtrtID = JsonHelper.getDestValue(patient, "MdtrtID");
            if (Global.pat.insuType == "") Global.pat.insuType = JsonHelper.getDestValue(patient, "InsuType");
            return 0;
        }

        /// <summary>
        /// 组装 3101/3102 入参
        /// </summary>
        public JObject Get3101Inpar(string trig_scen, Patients pat)
        {
            // A missing patient does not fail here; the HIS-derived encounter fields are then read
            // from an empty object.
            JObject patient = hisData["patient"] as JObject ?? new JObject();
            JObject encounter = new JObject();
            encounter.Add("mdtrt_id", pat.mdtrtID);
            encounter.Add("medins_id", Global.inf.hospitalNO);
            encounter.Add("medins_name", Global.inf.hospitalName);
            encounter.Add("adm_date", JsonHelper.getDestValue(patient, "AdmDateTime"));
            encounter.Add("adm_dept_codg", JsonHelper.getDestValue(patient, "DeptCode"));
            encounter.Add("adm_dept_name", JsonHelper.getDestValue(patient, "DeptName"));
            encounter.Add("dr_codg", JsonHelper.getDestValue(patient, "DoctorCode"));
            encounter.Add("med_type", pat.medType);
            encounter.Add("insutype", pat.insuType);
            // Diagnoses and orders are inserted as the HIS returned them, without reshaping; an
            // absent key becomes an empty array.
            encounter.Add("fsi_diagnose_dtos", hisData["diagnoses"] ?? new JArray());
            encounter.Add("fsi_order_dtos", hisData["orders"] ?? new JArray());

            JObject data = new JObject();
            // Person fields come from pat, not Global.pat, while the hospital fields above come
            // from Global.inf.
            data.Add("patn_id", pat.psn_no);
            data.Add("patn_name", pat.name);
            data.Add("gend", pat.gend);
            data.Add("brdy", pat.brdy);
            data.Add("poolarea", pat.insuplc_admdvs);
            data.Add("curr_mdtrt_id", pat.mdtrtID);
            // The single encounter is wrapped in a one-element array, and trig_scen is passed
            // through from the caller.
            data.Add("fsi_encounter_dtos", new JArray(encounter));
            data.Add("trig_scen", trig_scen);
            JObject input = new JObject();
            input.Add("data", data);
            return input;
        }
    }
}
