using System.Windows.Forms;

namespace DordaVik.Forms
{
    partial class PatientInsuInfo
    {
        private void InitializeComponent()
        {
            this.lblBaseInfo = new Label();
            this.dgvInsuInfo = new DataGridView();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInsuInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblBaseInfo
            // 
            this.lblBaseInfo.SetBounds(12, 12, 760, 24);
            // 
            // dgvInsuInfo
            // 
            this.dgvInsuInfo.AllowUserToAddRows = false;
            this.dgvInsuInfo.ReadOnly = true;
            this.dgvInsuInfo.MultiSelect = false;
            this.dgvInsuInfo.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvInsuInfo.SetBounds(12, 42, 760, 250);
            // 
            // btnOK
            // 
            this.btnOK.Text = "确定";
            this.btnOK.SetBounds(570, 305, 90, 30);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.SetBounds(680, 305, 90, 30);
            // 
            // PatientInsuInfo
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(784, 350);
            this.Controls.AddRange(new Control[] { this.lblBaseInfo, this.dgvInsuInfo, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "参保信息";
            ((System.ComponentModel.ISupportInitialize)(this.dgvInsuInfo)).EndInit();
            this.ResumeLayout(false);
        }

        private Label lblBaseInfo;
        internal DataGridView dgvInsuInfo;
        private Button btnOK;
        private Button btnCancel;
    }
}
