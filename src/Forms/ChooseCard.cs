/*
 * Dialog that reads the chosen medium, business and certificate codes plus the trimmed ID into
 * public fields when OK is pressed.
 */
using System;
using System.Windows.Forms;

namespace DordaVik.Forms
{
    /// <summary>
    /// 选择读卡介质：01 电子凭证，02 身份证，03 社保卡，04 刷脸
    /// </summary>
    public partial class ChooseCard : Form
    {
        public string cardType = "";
        public string businessType = "";
        public string psnCertType = "";
        public string ID = "";

        public ChooseCard()
        {
            InitializeComponent();
            // Preselecting the first item keeps each Text non-empty, so the Substring calls in
            // btnOK_Click have enough characters.
            cbCardType.SelectedIndex = 0;
            cbBusinessType.SelectedIndex = 0;
            cbCertType.SelectedIndex = 0;
            cbCardLevel.SelectedIndex = 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            cardType = cbCardType.Text.Substring(0, 2);
            // Items begin with a fixed-width code, so "02121 入院登记" gives businessType "02121".
            businessType = cbBusinessType.Text.Substring(0, 5);
            psnCertType = cbCertType.Text.Substring(0, 2);
            ID = tbID.Text.Trim();
            DialogResult = DialogResult.OK;
        }
    }
}
