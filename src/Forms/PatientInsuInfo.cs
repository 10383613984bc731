/*
 * Shows a person's basic details and the insuinfo array as a grid, and on OK records the position
 * of the selected row in insuinfo.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;

namespace DordaVik.Forms
{
    /// <summary>
    /// 展示参保信息并选择本次就诊使用的参保记录
    /// </summary>
    public partial class PatientInsuInfo : Form
    {
        public int insuInfoIndex;

        public PatientInsuInfo(JObject joPatient)
        {
            InitializeComponent();
            // The paths have no "output." prefix, so joPatient is the output object itself.
            lblBaseInfo.Text = "姓名：" + JsonHelper.getDestValue(joPatient, "baseinfo.psn_name")
                + "    性别：" + JsonHelper.getDestValue(joPatient, "baseinfo.gend")
                + "    证件号码：" + JsonHelper.getDestValue(joPatient, "baseinfo.certno")
                + "    出生日期：" + JsonHelper.getDestValue(joPatient, "baseinfo.brdy");
            // A missing "insuinfo" becomes an empty JArray, so the grid gets an empty table
            // instead of null.
            dgvInsuInfo.DataSource = (DataTable)(joPatient["insuinfo"] ?? new JArray()).ToObject(typeof(DataTable));
            ActiveControl = btnOK;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (dgvInsuInfo.CurrentRow == null)
            {
                // With no current row, such as when the table is empty, the dialog stays open.
                MessageBox.Show("请选择参保信息！");
                return;
            }
            insuInfoIndex = dgvInsuInfo.CurrentRow.Index;
            DialogResult = DialogResult.OK;
        }
    }
}
