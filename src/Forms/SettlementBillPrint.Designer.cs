using System.Windows.Forms;

namespace DordaVik.Forms
{
    partial class SettlementBillPrint
    {
        private void InitializeComponent()
        {
            this.lblAdmID = new Label();
            this.tbAdmID = new TextBox();
            this.btnQuery = new Button();
            this.dgvSettlRecord = new DataGridView();
            this.btnPrint = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSettlRecord)).BeginInit();
            this.SuspendLayout();
            // 
            // lookup
            // 
            this.lblAdmID.Text = "就诊号";
            this.lblAdmID.SetBounds(12, 15, 60, 20);
            this.tbAdmID.SetBounds(75, 12, 150, 24);
            this.btnQuery.Text = "查询";
            this.btnQuery.SetBounds(235, 10, 80, 28);
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // dgvSettlRecord
            // 
            this.dgvSettlRecord.AllowUserToAddRows = false;
            this.dgvSettlRecord.ReadOnly = true;
            this.dgvSettlRecord.MultiSelect = false;
            this.dgvSettlRecord.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvSettlRecord.SetBounds(12, 46, 760, 250);
            // 
            // buttons
            // 
            this.btnPrint.Text = "打印";
            this.btnPrint.SetBounds(570, 308, 90, 30);
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.SetBounds(680, 308, 90, 30);
            // 
            // SettlementBillPrint
            // 
            this.AcceptButton = this.btnPrint;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(784, 350);
            this.Controls.AddRange(new Control[] { this.lblAdmID, this.tbAdmID, this.btnQuery, this.dgvSettlRecord, this.btnPrint, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "医保结算单打印";
            ((System.ComponentModel.ISupportInitialize)(this.dgvSettlRecord)).EndInit();
            this.ResumeLayout(false);
        }

        private Label lblAdmID;
        internal TextBox tbAdmID;
        private Button btnQuery;
        public DataGridView dgvSettlRecord;
        private Button btnPrint;
        private Button btnCancel;
    }
}
