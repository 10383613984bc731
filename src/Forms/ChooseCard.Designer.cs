using System.Windows.Forms;

namespace DordaVik.Forms
{
    partial class ChooseCard
    {
        private void InitializeComponent()
        {
            this.cbCardType = new ComboBox();
            this.cbBusinessType = new ComboBox();
            this.cbCertType = new ComboBox();
            this.cbCardLevel = new ComboBox();
            this.tbID = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.lblCardType = new Label();
            this.lblBusinessType = new Label();
            this.lblCertType = new Label();
            this.lblCardLevel = new Label();
            this.lblID = new Label();
            this.SuspendLayout();
            // 
            // labels
            // 
            this.lblCardType.Text = "读卡介质";
            this.lblCardType.SetBounds(20, 22, 80, 20);
            this.lblBusinessType.Text = "业务类型";
            this.lblBusinessType.SetBounds(20, 57, 80, 20);
            this.lblCertType.Text = "证件类型";
            this.lblCertType.SetBounds(20, 92, 80, 20);
            this.lblCardLevel.Text = "社保卡代别";
            this.lblCardLevel.SetBounds(20, 127, 80, 20);
            this.lblID.Text = "证件号码";
            this.lblID.SetBounds(20, 162, 80, 20);
            // 
            // cbCardType
            // 
            this.cbCardType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCardType.Items.AddRange(new object[] { "01 电子凭证", "02 身份证", "03 社保卡", "04 刷脸" });
            this.cbCardType.SetBounds(110, 19, 200, 24);
            // 
            // cbBusinessType
            // 
            this.cbBusinessType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbBusinessType.Items.AddRange(new object[] { "01101 门诊挂号", "01301 门诊结算", "02121 入院登记", "02302 住院结算" });
            this.cbBusinessType.SetBounds(110, 54, 200, 24);
            // 
            // cbCertType
            // 
            this.cbCertType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCertType.Items.AddRange(new object[] { "01 居民身份证", "02 中国人民解放军军官证", "06 港澳台居民通行证", "08 外国人永久居留身份证" });
            this.cbCertType.SetBounds(110, 89, 200, 24);
            // 
            // cbCardLevel
            // 
            this.cbCardLevel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCardLevel.Items.AddRange(new object[] { "一代卡", "二代卡", "三代卡" });
            this.cbCardLevel.SetBounds(110, 124, 200, 24);
            // 
            // tbID
            // 
            this.tbID.SetBounds(110, 159, 200, 24);
            // 
            // btnOK
            // 
            this.btnOK.Text = "确定";
            this.btnOK.SetBounds(110, 200, 90, 30);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.SetBounds(220, 200, 90, 30);
            // 
            // ChooseCard
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(340, 250);
            this.Controls.AddRange(new Control[] { this.lblCardType, this.cbCardType, this.lblBusinessType, this.cbBusinessType,
                this.lblCertType, this.cbCertType, this.lblCardLevel, this.cbCardLevel, this.lblID, this.tbID, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "选择读卡方式";
            this.ResumeLayout(false);
        }

        internal ComboBox cbCardType;
        internal ComboBox cbBusinessType;
        internal ComboBox cbCertType;
        public ComboBox cbCardLevel;
        public TextBox tbID;
        private Button btnOK;
        private Button btnCancel;
        private Label lblCardType;
        private Label lblBusinessType;
        private Label lblCertType;
        private Label lblCardLevel;
        private Label lblID;
    }
}
