/*
 * Outpatient registration dialog built like InpatientRegistration: it reuses bind for four
 * dictionary lists and baseInfoText for the header. Load shows DtDiagnose in the grid. OK copies
 * the selected codes and the personal-account choice into the public fields.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace DordaVik.Forms
{
    /// <summary>
    /// 门诊医保登记，下拉列表取自医保平台字典
    /// </summary>
    public partial class OutpatientRegistration : Form
    {
        public string insuType = "";
        public string med_type = "";
        public string psn_setlway = "";
        public string diseCodg = "";
        public string diseName = "";
        /// <summary>
        /// The default "1" matches chkAccount, which the designer checks by default.
        /// </summary>
        public string personAccountUsedFlag = "1";
        public DataTable DtDiagnose;

        public OutpatientRegistration(int catalogue)
        {
            InitializeComponent();
            InpatientRegistration.bind(dblkcbxInsuranceType, catalogue, "insutype");
            InpatientRegistration.bind(dblkcbxMedicalType, catalogue, "med_type");
            InpatientRegistration.bind(dblkcbxSettelmentWay, catalogue, "psn_setlway");
            // The "dise" type makes bind insert a blank first row, so the default disease choice
            // is empty.
            InpatientRegistration.bind(dblkcbxDisease, catalogue, "dise");
        }

        /// <summary>
        /// 显示患者基本信息
        /// </summary>
        public void initBaseInfo(JObject joPatient)
        {
            lblBaseInfo.Text = InpatientRegistration.baseInfoText(joPatient);
        }

        private void OutpatientRegistration_Load(object sender, EventArgs e)
        {
            // The caller must assign DtDiagnose before showing the form.
            dgvDiagnose.DataSource = DtDiagnose;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Lists left at index -1 by an empty dictionary are skipped, and their fields keep
            // their earlier values.
            if (dblkcbxInsuranceType.SelectedIndex >= 0) insuType = dblkcbxInsuranceType.SelectedValue.ToString();
            if (dblkcbxMedicalType.SelectedIndex >= 0) med_type = dblkcbxMedicalType.SelectedValue.ToString();
            if (dblkcbxSettelmentWay.SelectedIndex >= 0) psn_setlway = dblkcbxSettelmentWay.SelectedValue.ToString();
            if (dblkcbxDisease.SelectedIndex >= 0)
            {
                diseCodg = dblkcbxDisease.SelectedValue.ToString();
                diseName = dblkcbxDisease.Text;
            }
            // This overwrites the default flag, giving "0" when the user clears the box.
            personAccountUsedFlag = chkAccount.Checked ? "1" : "0";
            DialogResult = DialogResult.OK;
        }
    }
}
