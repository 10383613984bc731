using System;
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace DordaVik.Forms
{
    /// <summary>
    /// 住院医保登记（入院与出院）
    /// </summary>
    public partial class InpatientRegistration : Form
    {
        public ComboBox dblkcbxInsuranceType;
        public ComboBox dblkcbxMedicalType;
        public ComboBox dblkcbxSettelmentWay;
        public ComboBox dblkcbxExitway;
        public ComboBox dblkcbxDisease;
        public CheckBox Chk_TraumaFlag;
        public CheckBox Chk_RelTtpFlag;
        public string insuType = "";
        public string med_type = "";
        public string psn_setlway = "";
        public string diseCodg = "";
        public string diseName = "";
        public string personAccountUsedFlag = "";
        public string iptTypeCode = "";
        public string local_dise_code = "";
        public string claTrtFlag = "";
        public string unifPayStdType = "";
        public string traumaFlag = "";
        public string relTtpFlag = "";
        public string mdtrtGrpType = "";
        public string dangerFlag = "";
        public string oprn_oprt_code = "";
        public string oprn_oprt_name = "";
        public DataTable DtDiagnose;

        public InpatientRegistration(int catalogue)
        {
            throw new NotImplementedException();
        }

        public void initBaseInfo(JObject joPatient)
        {
            throw new NotImplementedException();
        }

        public void hideBaseInfo()
        {
            throw new NotImplementedException();
        }
    }
}
