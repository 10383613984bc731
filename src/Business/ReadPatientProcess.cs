/*
 * Reads the current patient's insurance details and picks a medical type from the patient's
 * insured area and insurance type. It then opens the outpatient registration panel and merges the
 * patient data into the panel's output.
 */
using Newtonsoft.Json.Linq;
using DordaVik.CardReaders;
using DordaVik.Helper;
using DordaVik.Variables; 
namespace DordaVik.Business
{
    class ReadPatientProcess : AbstractProcess
    {
     
        public  override CallResult Process(JObject  input)
        {
            string patInfo = "";

            //慢病就诊状态
            Global.pat.iRes_Chronic = 1;

            PatientService patBus = new PatientService();

            int ret = patBus.readPatientInfo(out patInfo);
              if (ret != 0)
              {
                return Exception(ret, "获取基本信息", patInfo);
            }

            //都变成这个110104
            Global.pat.medType = "110104";
            // The first four characters of the insured area set the default: an area starting 3212
            // keeps 110104, and any other area gets 11. Later lines override it.
            if (Global.pat.insuplc_admdvs.Substring(0, 4) != "3212") Global.pat.medType = "11";
            if (Global.pat.iRes_Chronic == 0) Global.pat.medType = "140104"; //这批医保患者马上又换卡了也得先设置，否则业务出不来
            if (Global.inf.hospitalDr == 53 && Global.pat.insuType.Substring(0, 2) == "39") Global.pat.medType = "11";




            if (hBus.showOutPatRegisterForm(patInfo, out outParam) != 0)
            {
                return Exception(-1, "显示登记面板", outParam);
            }
            else
            {

                JObject outobj = JObject.Parse(outParam);
                // The patient record is nested under patInfo inside the panel's JSON output.
                outobj["patInfo"] = JObject.Parse(patInfo);
                outParam = outobj.ToString();

               return Success();
               
            }


 

        }


    }
}
