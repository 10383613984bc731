using System;
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;

namespace DordaVik.Forms
{
    /// <summary>
    /// 结算信息展示，收款员确认后继续
    /// </summary>
    public partial class SettlementForm : Form
    {
        public SettlementForm(JObject joSettlement)
        {
            InitializeComponent();
            JObject setlinfo = joSettlement["setlinfo"] as JObject ?? new JObject();
            lblPatient.Text = "姓名：" + JsonHelper.getDestValue(setlinfo, "psn_name")
                + "    险种：" + JsonHelper.getDestValue(setlinfo, "insutype_name")
                + "    医疗类别：" + JsonHelper.getDestValue(setlinfo, "med_type_name");
            lblAmounts.Text = "医疗费总额：" + JsonHelper.getDestValue(setlinfo, "medfee_sumamt")
                + "    基金支付：" + JsonHelper.getDestValue(setlinfo, "fund_pay_sumamt")
                + "    个人账户支付：" + JsonHelper.getDestValue(setlinfo, "acct_pay")
                + "    个人现金支付：" + JsonHelper.getDestValue(setlinfo, "psn_cash_pay")
                + Environment.NewLine + "全自费：" + JsonHelper.getDestValue(setlinfo, "fulamt_ownpay_amt")
                + "    超限价自费：" + JsonHelper.getDestValue(setlinfo, "overlmt_selfpay")
                + "    先行自付：" + JsonHelper.getDestValue(setlinfo, "preselfpay_amt")
                + "    符合政策范围：" + JsonHelper.getDestValue(setlinfo, "inscp_scp_amt")
                + "    账户余额：" + JsonHelper.getDestValue(setlinfo, "balc");
            dgvSetlDetail.DataSource = (DataTable)joSettlement["setldetail"].ToObject(typeof(DataTable));
            ActiveControl = btnOK;
        }
    }
}
