using System.Windows.Forms;

namespace DordaVik.Forms
{
    partial class InpatientRegistration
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
            this.lblExitway = new Label();
            this.dblkcbxExitway = new ComboBox();
            this.lblDisease = new Label();
            this.dblkcbxDisease = new ComboBox();
            this.Chk_TraumaFlag = new CheckBox();
            this.Chk_RelTtpFlag = new CheckBox();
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
            this.lblExitway.Text = "入院类型";
            this.lblExitway.SetBounds(300, 107, 70, 20);
            this.dblkcbxExitway.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dblkcbxExitway.SetBounds(373, 104, 200, 24);
            this.lblDisease.Text = "病种";
            this.lblDisease.SetBounds(12, 142, 70, 20);
            this.dblkcbxDisease.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dblkcbxDisease.SetBounds(85, 139, 200, 24);
            this.Chk_TraumaFlag.Text = "外伤";
            this.Chk_TraumaFlag.SetBounds(300, 140, 80, 24);
            this.Chk_RelTtpFlag.Text = "涉及第三方";
            this.Chk_RelTtpFlag.SetBounds(390, 140, 120, 24);
            // 
            // dgvDiagnose
            // 
            this.dgvDiagnose.AllowUserToAddRows = false;
            this.dgvDiagnose.ReadOnly = true;
            this.dgvDiagnose.SetBounds(12, 175, 760, 200);
            // 
            // buttons
            // 
            this.btnOK.Text = "确定";
            this.btnOK.SetBounds(570, 388, 90, 30);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.SetBounds(680, 388, 90, 30);
            // 
            // InpatientRegistration
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(784, 430);
            this.Controls.AddRange(new Control[] { this.gbBaseInfo, this.lblInsuranceType, this.dblkcbxInsuranceType, this.lblMedicalType, this.dblkcbxMedicalType,
                this.lblSettelmentWay, this.dblkcbxSettelmentWay, this.lblExitway, this.dblkcbxExitway, this.lblDisease, this.dblkcbxDisease,
                this.Chk_TraumaFlag, this.Chk_RelTtpFlag, this.dgvDiagnose, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "医保登记";
            this.Load += new System.EventHandler(this.InpatientRegistration_Load);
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
        private Label lblExitway;
        public ComboBox dblkcbxExitway;
        private Label lblDisease;
        public ComboBox dblkcbxDisease;
        public CheckBox Chk_TraumaFlag;
        public CheckBox Chk_RelTtpFlag;
        private DataGridView dgvDiagnose;
        private Button btnOK;
        private Button btnCancel;
    }
}
