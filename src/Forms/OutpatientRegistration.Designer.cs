using System.Windows.Forms;

namespace DordaVik.Forms
{
    partial class OutpatientRegistration
    {
        private void InitializeComponent()
        {
            this.gbBaseInfo = new GroupBox();
            this.lblBaseInfo = new Label();
            this.lblInsuranceType = new Label();
            this.dblkcbxInsuranceType = new ComboBox();
            this.lblMedicalType = new Label();
            this.dblkcbxMedicalType = new ComboBox();
            this.lblSettelmentWay = new Label();
            this.dblkcbxSettelmentWay = new ComboBox();
            this.lblDisease = new Label();
            this.dblkcbxDisease = new ComboBox();
            this.chkAccount = new CheckBox();
            this.dgvDiagnose = new DataGridView();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDiagnose)).BeginInit();
            this.gbBaseInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbBaseInfo
            // 
            this.gbBaseInfo.Text = "基本信息";
            this.gbBaseInfo.SetBounds(12, 8, 760, 50);
            this.gbBaseInfo.Controls.Add(this.lblBaseInfo);
            this.lblBaseInfo.SetBounds(10, 20, 740, 22);
            // 
            // lists
            // 
            this.lblInsuranceType.Text = "险种类型";
            this.lblInsuranceType.SetBounds(12, 72, 70, 20);
            this.dblkcbxInsuranceType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dblkcbxInsuranceType.SetBounds(85, 69, 200, 24);
            this.lblMedicalType.Text = "医疗类别";
            this.lblMedicalType.SetBounds(300, 72, 70, 20);
            this.dblkcbxMedicalType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dblkcbxMedicalType.SetBounds(373, 69, 200, 24);
            this.lblSettelmentWay.Text = "结算方式";
            this.lblSettelmentWay.SetBounds(12, 107, 70, 20);
            this.dblkcbxSettelmentWay.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dblkcbxSettelmentWay.SetBounds(85, 104, 200, 24);
            this.lblDisease.Text = "病种";
            this.lblDisease.SetBounds(300, 107, 70, 20);
            this.dblkcbxDisease.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dblkcbxDisease.SetBounds(373, 104, 200, 24);
            this.chkAccount.Text = "使用个人账户";
            this.chkAccount.Checked = true;
            this.chkAccount.SetBounds(590, 104, 150, 24);
            // 
            // dgvDiagnose
            // 
            this.dgvDiagnose.AllowUserToAddRows = false;
            this.dgvDiagnose.ReadOnly = true;
            this.dgvDiagnose.SetBounds(12, 140, 760, 200);
            // 
            // buttons
            // 
            this.btnOK.Text = "确定";
            this.btnOK.SetBounds(570, 353, 90, 30);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.SetBounds(680, 353, 90, 30);
            // 
            // OutpatientRegistration
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(784, 395);
            this.Controls.AddRange(new Control[] { this.gbBaseInfo, this.lblInsuranceType, this.dblkcbxInsuranceType, this.lblMedicalType, this.dblkcbxMedicalType,
                this.lblSettelmentWay, this.dblkcbxSettelmentWay, this.lblDisease, this.dblkcbxDisease, this.chkAccount, this.dgvDiagnose, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "门诊医保登记";
            this.Load += new System.EventHandler(this.OutpatientRegistration_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDiagnose)).EndInit();
            this.gbBaseInfo.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private GroupBox gbBaseInfo;
        private Label lblBaseInfo;
        private Label lblInsuranceType;
        public ComboBox dblkcbxInsuranceType;
        private Label lblMedicalType;
        public ComboBox dblkcbxMedicalType;
        private Label lblSettelmentWay;
        public ComboBox dblkcbxSettelmentWay;
        private Label lblDisease;
        public ComboBox dblkcbxDisease;
        private CheckBox chkAccount;
        private DataGridView dgvDiagnose;
        private Button btnOK;
        private Button btnCancel;
    }
}
