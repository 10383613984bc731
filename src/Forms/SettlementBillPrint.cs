using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace DordaVik.Forms
{
    /// <summary>
    /// 结算单打印
    /// </summary>
    public partial class SettlementBillPrint : Form
    {
        public DataGridView dgvSettlRecord;

        public SettlementBillPrint()
        {
            throw new NotImplementedException();
        }

        public SettlementBillPrint(JObject joAdmInfo)
        {
            throw new NotImplementedException();
        }

        public void btnPrint_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
