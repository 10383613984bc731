using System;
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace DordaVik.Forms
{
    /// <summary>
    /// 门诊医保登记
    /// </summary>
    public partial class OutpatientRegistration : Form
    {
        public ComboBox dblkcbxInsuranceType;
        public ComboBox dblkcbxMedicalType;
        public ComboBox dblkcbxSettelmentWay;
        public ComboBox dblkcbxDisease;
        public string insuType = "";
        public string med_type = "";
        public string psn_setlway = "";
        public string diseCodg = "";
        public string diseName = "";
        public string personAccountUsedFlag = "";
        public DataTable DtDiagnose;

        public OutpatientRegistration(int catalogue)
        {
            throw new NotImplementedException();
        }

        public void initBaseInfo(JObject joPatient)
        {
            throw new NotImplementedException();
        }
    }
}
