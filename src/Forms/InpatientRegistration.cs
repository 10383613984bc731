/*
 * Inpatient registration dialog whose constructor fills five drop-down lists from the insurance
 * platform dictionary through bind, which OutpatientRegistration also calls. A caller sets
 * DtDiagnose before showing the form, because Load binds it to the diagnosis grid. It calls
 * initBaseInfo or hideBaseInfo to fill or hide the header. OK copies the selected codes and
 * check-box flags into the public fields. Fields not assigned in btnOK_Click keep their initial
 * values unless a caller sets them.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Helper;

namespace DordaVik.Forms
{
    /// <summary>
    /// 住院医保登记（入院与出院），下拉列表取自医保平台字典
    /// </summary>
    public partial class InpatientRegistration : Form
    {
        public string insuType = "";
        public string med_type = "";
        public string psn_setlway = "";
        public string diseCodg = "";
        public string diseName = "";
        public string personAccountUsedFlag = "1";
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
            InitializeComponent();
            bind(dblkcbxInsuranceType, catalogue, "insutype");
            bind(dblkcbxMedicalType, catalogue, "med_type");
            bind(dblkcbxSettelmentWay, catalogue, "psn_setlway");
            bind(dblkcbxExitway, catalogue, "ipt_type");
            bind(dblkcbxDisease, catalogue, "dise");
        }

        /// <summary>
        /// 下拉列表绑定医保平台字典（Code、Name）；病种列表首行为空（不选病种）
        /// </summary>
        internal static void bind(ComboBox comboBox, int catalogue, string dicType)
        {
            // The query result is expected to have Code and Name columns, which the blank row and
            // the member bindings below rely on.
            DataTable dt = new MIIrisServices().queryDictionary(catalogue, dicType);
            if (dicType == "dise")
            {
                DataRow none = dt.NewRow();
                none["Code"] = "";
                none["Name"] = "";
                // The blank row at index 0 is selected first, so leaving the disease list alone
                // gives diseCodg "" and diseName "".
                dt.Rows.InsertAt(none, 0);
            }
            // The members are set before DataSource, so SelectedValue yields the Code column as
            // soon as the list binds.
            comboBox.DisplayMember = "Name";
            comboBox.ValueMember = "Code";
            comboBox.DataSource = dt;
        }

        /// <summary>
        /// 显示患者基本信息
        /// </summary>
        public void initBaseInfo(JObject joPatient)
        {
            lblBaseInfo.Text = baseInfoText(joPatient);
        }

        internal static string baseInfoText(JObject joPatient)
        {
            // Reads the person fields under "output.baseinfo" and the insured place from
            // "selectedInsuInfo", so joPatient must carry both the query response and the chosen
            // insurance record.
            return "姓名：" + JsonHelper.getDestValue(joPatient, "output.baseinfo.psn_name")
                + "    性别：" + JsonHelper.getDestValue(joPatient, "output.baseinfo.gend")
                + "    证件号码：" + JsonHelper.getDestValue(joPatient, "output.baseinfo.certno")
                + "    参保地：" + JsonHelper.getDestValue(joPatient, "selectedInsuInfo.insuplc_admdvs");
        }

        /// <summary>
        /// 出院登记时隐藏基本信息
        /// </summary>
        public void hideBaseInfo()
        {
            gbBaseInfo.Visible = false;
        }

        private void InpatientRegistration_Load(object sender, EventArgs e)
        {
            // A null DtDiagnose leaves the grid empty.
            dgvDiagnose.DataSource = DtDiagnose;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty dictionary leaves SelectedIndex at -1 and SelectedValue null, so each guard
            // skips the list and the field keeps its earlier value.
            if (dblkcbxInsuranceType.SelectedIndex >= 0) insuType = dblkcbxInsuranceType.SelectedValue.ToString();
            if (dblkcbxMedicalType.SelectedIndex >= 0) med_type = dblkcbxMedicalType.SelectedValue.ToString();
            if (dblkcbxSettelmentWay.SelectedIndex >= 0) psn_setlway = dblkcbxSettelmentWay.SelectedValue.ToString();
            if (dblkcbxExitway.SelectedIndex >= 0) iptTypeCode = dblkcbxExitway.SelectedValue.ToString();
            if (dblkcbxDisease.SelectedIndex >= 0)
            {
                diseCodg = dblkcbxDisease.SelectedValue.ToString();
                // Text is the display Name of the selected row, stored beside its code.
                diseName = dblkcbxDisease.Text;
            }
            // Check boxes map to the strings "1" and "0".
            traumaFlag = Chk_TraumaFlag.Checked ? "1" : "0";
            relTtpFlag = Chk_RelTtpFlag.Checked ? "1" : "0";
            // Setting DialogResult closes the modal dialog and returns OK to ShowDialog.
            DialogResult = DialogResult.OK;
        }
    }
}
