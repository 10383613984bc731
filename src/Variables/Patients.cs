/*
 * Holds the patient and visit data of the current business as public fields. Strings default to
 * empty, and the JSON holder and card record are created with each instance. The class itself
 * neither reads nor checks any of its values.
 */
using Newtonsoft.Json.Linq;

namespace DordaVik.Variables
{
    /// <summary>
    /// 当前业务的患者信息
    /// </summary>
    public class Patients
    {
        /// <summary>
        /// adm_Dr, admType and iRes_Chronic start at 0 until they are assigned.
        /// </summary>
        public int adm_Dr;
        public int admType;
        public int iRes_Chronic;
        public string admID = "";
        public string billID = "";
        public string recordID = "";
        public string psn_no = "";
        public string name = "";
        public string gend = "";
        public string brdy = "";
        public string naty = "";
        public string age = "";
        public string certNO = "";
        public string certType = "";
        public string IDNO = "";
        public string IDType = "";
        public string mdtrtID = "";
        public string mdtrtcertNO = "";
        public string mdtrtcertType = "";
        public string medType = "";
        public string insuType = "";
        public string insuplc_admdvs = "";
        public string insuplc_name = "";
        public string psn_type = "";
        public string psn_insu_date = "";
        public string psn_insu_stas = "";
        public string paus_insu_date = "";
        public string cvlserv_flag = "";
        public string balc = "";
        public string emp_name = "";
        public string ecToken = "";
        public string ecCardNo = "";
        public string busiCardInfo = "";
        public string settlID = "";
        public string SettID_HISJSB = "";
        public string SettID_YBJSB = "";
        public string hisDischargeTime = "";
        public string presetIDNO = "";
        public string payOrdId = "";
        public string RYorCY = "";
        public string ExpContent = "";
        /// <summary>
        /// ExpContent and joExpContent are separate fields. Setting the string does not parse it
        /// into this JObject, and editing the JObject does not change the string, so code that
        /// reads one must keep both in step.
        /// </summary>
        public JObject joExpContent = new JObject();
        public string DiseasecCode = "";
        public string DiseasecName = "";
        public string disCode = "";
        public string disName = "";
        public string discDiagCode = "";
        public string discDiagName = "";
        public string mdtrtarea_admvs = "";
        /// <summary>
        /// Each Patients instance owns a new Card, so its fields can be set directly without a null
        /// check. Replacing the Patients object also drops the old card data.
        /// </summary>
        public Card card = new Card();

        /// <summary>
        /// 卡信息
        /// </summary>
        public class Card
        {
            public string NO = "";
            public string SN = "";
            public string type = "";
            public string level = "";
            public string Cardtoken = "";
            public string BusinessCode = "";
            public string SearchAdmCode = "";
        }
    }
}
