using System;
using System.Windows.Forms;

namespace DordaVik.Forms
{
    /// <summary>
    /// 选择读卡介质
    /// </summary>
    public partial class ChooseCard : Form
    {
        public string cardType = "";
        public string businessType = "";
        public string psnCertType = "";
        public string ID = "";
        public TextBox tbID;
        public ComboBox cbCardLevel;

        public ChooseCard()
        {
            throw new NotImplementedException();
        }
    }
}
