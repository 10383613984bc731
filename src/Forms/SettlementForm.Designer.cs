using System.Windows.Forms;

namespace DordaVik.Forms
{
    partial class SettlementForm
    {
        private void InitializeComponent()
        {
            this.lblPatient = new Label();
            this.lblAmounts = new Label();
            this.dgvSetlDetail = new DataGridView();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSetlDetail)).BeginInit();
            this.SuspendLayout();
            // 
            // lblPatient
            // 
            this.lblPatient.SetBounds(12, 12, 760, 22);
            // 
            // lblAmounts
            // 
            this.lblAmounts.SetBounds(12, 40, 760, 44);
            // 
            // dgvSetlDetail
            // 
            this.dgvSetlDetail.AllowUserToAddRows = false;
            this.dgvSetlDetail.ReadOnly = true;
            this.dgvSetlDetail.SetBounds(12, 92, 760, 150);
            // 
            // btnOK
            // 
            this.btnOK.Text = "确定";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.SetBounds(570, 255, 90, 30);
            // 
            // btnCancel
            // 
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.SetBounds(680, 255, 90, 30);
            // 
            // SettlementForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(784, 300);
            this.Controls.AddRange(new Control[] { this.lblPatient, this.lblAmounts, this.dgvSetlDetail, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "医保结算信息";
            ((System.ComponentModel.ISupportInitialize)(this.dgvSetlDetail)).EndInit();
            this.ResumeLayout(false);
        }

        private Label lblPatient;
        private Label lblAmounts;
        private DataGridView dgvSetlDetail;
        private Button btnOK;
        private Button btnCancel;
    }
}
