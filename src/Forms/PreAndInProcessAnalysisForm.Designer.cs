using System.Windows.Forms;

namespace DordaVik.Forms
{
    partial class PreAndInProcessAnalysisForm
    {
        private void InitializeComponent()
        {
            this.dgvWarns = new DataGridView();
            this.lblDspoWay = new Label();
            this.cbDspoWay = new ComboBox();
            this.lblDspoWayRea = new Label();
            this.tbDspoWayRea = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWarns)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvWarns
            // 
            this.dgvWarns.AllowUserToAddRows = false;
            this.dgvWarns.ReadOnly = true;
            this.dgvWarns.MultiSelect = false;
            this.dgvWarns.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvWarns.SetBounds(12, 12, 760, 220);
            // 
            // handling
            // 
            this.lblDspoWay.Text = "处理方式";
            this.lblDspoWay.SetBounds(12, 248, 70, 20);
            this.cbDspoWay.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDspoWay.Items.AddRange(new object[] { "1 继续执行医药服务", "2 返回修改医嘱" });
            this.cbDspoWay.SetBounds(85, 245, 200, 24);
            this.lblDspoWayRea.Text = "处理理由";
            this.lblDspoWayRea.SetBounds(300, 248, 70, 20);
            this.tbDspoWayRea.SetBounds(373, 245, 399, 24);
            // 
            // buttons
            // 
            this.btnOK.Text = "确定";
            this.btnOK.SetBounds(570, 285, 90, 30);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.SetBounds(680, 285, 90, 30);
            // 
            // PreAndInProcessAnalysisForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(784, 330);
            this.Controls.AddRange(new Control[] { this.dgvWarns, this.lblDspoWay, this.cbDspoWay, this.lblDspoWayRea, this.tbDspoWayRea, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "事前事中分析警示";
            ((System.ComponentModel.ISupportInitialize)(this.dgvWarns)).EndInit();
            this.ResumeLayout(false);
        }

        private DataGridView dgvWarns;
        private Label lblDspoWay;
        private ComboBox cbDspoWay;
        private Label lblDspoWayRea;
        internal TextBox tbDspoWayRea;
        private Button btnOK;
        private Button btnCancel;
    }
}
