using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik.Forms
{
    /// <summary>
    /// 医保结算单打印：按就诊号查询有效结算记录，打印选中记录到默认打印机
    /// </summary>
    public partial class SettlementBillPrint : Form
    {
        public SettlementBillPrint()
        {
            InitializeComponent();
        }

        public SettlementBillPrint(JObject joAdmInfo) : this()
        {
            tbAdmID.Text = JsonHelper.getDestValue(joAdmInfo, "admID");
            btnQuery_Click(null, null);
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            dgvSettlRecord.DataSource = new MIIrisServices().queryAdmSettlements(tbAdmID.Text.Trim());
        }

        /// <summary>
        /// 打印选中的结算记录（未选中时为第一条）
        /// </summary>
        public void btnPrint_Click(object sender, EventArgs e)
        {
            DataTable dt = (DataTable)dgvSettlRecord.DataSource;
            if (dt == null || dt.Rows.Count == 0)
            {
                MessageBox.Show("没有可打印的结算记录！");
                return;
            }
            DataRow record = dt.Rows[dgvSettlRecord.CurrentRow == null ? 0 : dgvSettlRecord.CurrentRow.Index];
            string[] lines =
            {
                Global.inf.hospitalName + "  医疗保障结算单",
                "姓名：" + record["PatientName"] + "    证件号码：" + record["CertificateNO"],
                "就诊号：" + tbAdmID.Text + "    就诊ID：" + record["MdtrtID"],
                "结算ID：" + record["SettlementID"] + "    结算时间：" + record["SettlementTime"],
                "险种类型：" + record["InsuType"] + "    医疗类别：" + record["MedicalType"],
                "医疗费总额：" + amount(record["Sumamt"]) + "    基金支付：" + amount(record["FundPaySumamt"]),
                "个人账户支付：" + amount(record["AcctPay"]) + "    个人现金支付：" + amount(record["PsnCashPay"]),
                "个人账户余额：" + amount(record["Balance"]),
                "操作员：" + Global.user.name + "    打印时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            };
            using (PrintDocument document = new PrintDocument())
            using (Font font = new Font(Font.FontFamily, 11))
            {
                document.DocumentName = "医保结算单" + record["SettlementID"];
                document.PrintPage += (s, args) =>
                {
                    float y = args.MarginBounds.Top;
                    foreach (string line in lines)
                    {
                        args.Graphics.DrawString(line, font, Brushes.Black, args.MarginBounds.Left, y);
                        y += font.GetHeight(args.Graphics) * 1.6f;
                    }
                };
                document.Print();
            }
            Global.writeLog("打印结算单：" + record["SettlementID"]);
            DialogResult = DialogResult.OK;
        }

        private static string amount(object value)
        {
            return value == DBNull.Value ? "0.00" : Convert.ToDecimal(value).ToString("0.00");
        }
    }
}
