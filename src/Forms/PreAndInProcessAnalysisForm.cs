/*
 * Lists analysis warnings from output.result. On OK it records the jr_id of the selected row and
 * writes the handling way and reason to Global.Set.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using DordaVik.Variables;

namespace DordaVik.Forms
{
    /// <summary>
    /// 事前事中分析警示：收款员确认一条警示并填写处理方式与理由
    /// </summary>
    public partial class PreAndInProcessAnalysisForm : Form
    {
        public string JrID = "";

        public PreAndInProcessAnalysisForm(JObject joAnalysis)
        {
            InitializeComponent();
            // A missing "output.result" gives an empty table, and OK then shows the prompt.
            dgvWarns.DataSource = (DataTable)(joAnalysis.SelectToken("output.result") ?? new JArray()).ToObject(typeof(DataTable));
            cbDspoWay.SelectedIndex = 0;
            ActiveControl = btnOK;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (dgvWarns.CurrentRow == null)
            {
                MessageBox.Show("请选择警示信息！");
                return;
            }
            JrID = dgvWarns.CurrentRow.Cells["jr_id"].Value.ToString();
            // The item's first character is the handling code, "1" or "2".
            Global.Set.dspoWay = cbDspoWay.Text.Substring(0, 1);
            Global.Set.dspoWayRea = tbDspoWayRea.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
