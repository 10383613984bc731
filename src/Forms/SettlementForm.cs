using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace DordaVik.Forms
{
    /// <summary>
    /// 结算信息展示
    /// </summary>
    public partial class SettlementForm : Form
    {
        public SettlementForm(JObject joSettlement)
        {
            throw new NotImplementedException();
        }
    }
}
