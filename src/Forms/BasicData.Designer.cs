using System.Windows.Forms;
using Sunny.UI;

namespace DordaVik.Forms
{
    partial class BasicData
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.rbgDirecType_C = new UIRadioButtonGroup();
            this.rbMaped = new RadioButton();
            this.rbNoMaped = new RadioButton();
            this.pnlMatch = new Panel();
            this.rbOnlyName = new RadioButton();
            this.rbOnlyApprNO = new RadioButton();
            this.rbBoth = new RadioButton();
            this.btnQueryHis = new Button();
            this.btTripMenu = new UIButton();
            this.dgvHISDirectory = new DataGridView();
            this.rbgDirecType = new UIRadioButtonGroup();
            this.lblInsuCode = new Label();
            this.tbInsuCode = new TextBox();
            this.lblCenterDirectoryFilter = new Label();
            this.tbCenterDirectoryFilter = new TextBox();
            this.lblApprovalNO = new Label();
            this.tbApprovalNO = new TextBox();
            this.lblDirectoryCode = new Label();
            this.tbDirectoryCode = new TextBox();
            this.btnQueryCenter = new Button();
            this.dgvDirectoy = new DataGridView();
            this.colCode = new DataGridViewTextBoxColumn();
            this.colName = new DataGridViewTextBoxColumn();
            this.colListType = new DataGridViewTextBoxColumn();
            this.colLevel = new DataGridViewTextBoxColumn();
            this.colChrgitmType = new DataGridViewTextBoxColumn();
            this.colBegndate = new DataGridViewTextBoxColumn();
            this.colEnddate = new DataGridViewTextBoxColumn();
            this.btnDownload = new Button();
            this.uiProcessBar1 = new UIProcessBar();
            this.uiButton2 = new UIButton();
            this.uiContextMenuStrip1 = new UIContextMenuStrip();
            this.tsmExportMappedDataByLeft = new ToolStripMenuItem();
            this.tsmExportNoMappDataByLeft = new ToolStripMenuItem();
            this.tsmExportAllMappedData = new ToolStripMenuItem();
            this.tsmSingleUpdateInsuInfo = new ToolStripMenuItem();
            this.tsmUpdateLevelTypeOfAllMappedData = new ToolStripMenuItem();
            this.tsmUpdateCellPriceOfAllMapped = new ToolStripMenuItem();
            this.tsmUpdateAllMapped = new ToolStripMenuItem();
            this.tsmUploadAllMappedData = new ToolStripMenuItem();
            this.tsmCancelAllUploadedData = new ToolStripMenuItem();
            this.cmsCenterDirectory = new ContextMenuStrip(this.components);
            this.tsmiUpdateCellingPrice = new ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHISDirectory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDirectoy)).BeginInit();
            this.SuspendLayout();
            // 
            // rbgDirecType_C: HIS 目录类别
            // 
            this.rbgDirecType_C.Text = "HIS目录类别";
            this.rbgDirecType_C.Items.AddRange(new object[] { "药品", "诊疗", "材料" });
            this.rbgDirecType_C.SelectedIndex = 0;
            this.rbgDirecType_C.SetBounds(12, 8, 350, 50);
            this.rbMaped.Text = "已对照";
            this.rbMaped.Checked = true;
            this.rbMaped.SetBounds(372, 14, 80, 20);
            this.rbNoMaped.Text = "未对照";
            this.rbNoMaped.SetBounds(372, 36, 80, 20);
            // 
            // pnlMatch: 未对照项目带入中心目录查询的方式
            // 
            this.rbOnlyName.Text = "按名称";
            this.rbOnlyName.Checked = true;
            this.rbOnlyName.SetBounds(0, 0, 80, 20);
            this.rbOnlyApprNO.Text = "按批准文号";
            this.rbOnlyApprNO.SetBounds(0, 22, 100, 20);
            this.rbBoth.Text = "名称与文号";
            this.rbBoth.SetBounds(105, 0, 100, 20);
            this.pnlMatch.Controls.AddRange(new Control[] { this.rbOnlyName, this.rbOnlyApprNO, this.rbBoth });
            this.pnlMatch.SetBounds(455, 14, 210, 44);
            this.btnQueryHis.Text = "查询HIS目录";
            this.btnQueryHis.SetBounds(12, 64, 110, 28);
            this.btnQueryHis.Click += new System.EventHandler(this.btnQueryHis_Click);
            this.btTripMenu.Text = "更多操作";
            this.btTripMenu.SetBounds(130, 64, 100, 28);
            this.btTripMenu.Click += new System.EventHandler(this.btTripMenu_Click);
            // 
            // dgvHISDirectory
            // 
            this.dgvHISDirectory.AllowUserToAddRows = false;
            this.dgvHISDirectory.ReadOnly = true;
            this.dgvHISDirectory.MultiSelect = false;
            this.dgvHISDirectory.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvHISDirectory.SetBounds(12, 98, 650, 480);
            this.dgvHISDirectory.SelectionChanged += new System.EventHandler(this.dgvHISDirectory_SelectionChanged);
            this.dgvHISDirectory.CellClick += new DataGridViewCellEventHandler(this.dgvHISDirectory_CellClick);
            // 
            // rbgDirecType: 中心目录类别
            // 
            this.rbgDirecType.Text = "中心目录类别";
            this.rbgDirecType.Items.AddRange(new object[] { "西药中成药", "医疗服务项目", "医用耗材" });
            this.rbgDirecType.SelectedIndex = 0;
            this.rbgDirecType.SetBounds(680, 8, 380, 50);
            this.lblInsuCode.Text = "医保编码";
            this.lblInsuCode.SetBounds(680, 70, 60, 20);
            this.tbInsuCode.SetBounds(742, 67, 150, 24);
            this.lblCenterDirectoryFilter.Text = "名称";
            this.lblCenterDirectoryFilter.SetBounds(900, 70, 40, 20);
            this.tbCenterDirectoryFilter.SetBounds(940, 67, 120, 24);
            this.lblApprovalNO.Text = "批准文号";
            this.lblApprovalNO.SetBounds(680, 100, 60, 20);
            this.tbApprovalNO.SetBounds(742, 97, 150, 24);
            this.lblDirectoryCode.Text = "查询编码";
            this.lblDirectoryCode.SetBounds(900, 100, 60, 20);
            this.tbDirectoryCode.ReadOnly = true;
            this.tbDirectoryCode.SetBounds(960, 97, 100, 24);
            this.btnQueryCenter.Text = "查询中心目录";
            this.btnQueryCenter.SetBounds(680, 128, 120, 28);
            this.btnQueryCenter.Click += new System.EventHandler(this.btnQueryCenter_Click);
            // 
            // dgvDirectoy
            // 
            this.colCode.Name = "code";
            this.colCode.HeaderText = "医保编码";
            this.colCode.DataPropertyName = "hilist_code";
            this.colName.HeaderText = "名称";
            this.colName.DataPropertyName = "hilist_name";
            this.colListType.HeaderText = "目录类别";
            this.colListType.DataPropertyName = "list_type";
            this.colLevel.HeaderText = "收费等级";
            this.colLevel.DataPropertyName = "chrgitm_lv";
            this.colChrgitmType.HeaderText = "收费类别";
            this.colChrgitmType.DataPropertyName = "med_chrgitm_type";
            this.colBegndate.HeaderText = "开始日期";
            this.colBegndate.DataPropertyName = "begndate";
            this.colEnddate.HeaderText = "结束日期";
            this.colEnddate.DataPropertyName = "enddate";
            this.dgvDirectoy.AutoGenerateColumns = false;
            this.dgvDirectoy.Columns.AddRange(new DataGridViewColumn[] { this.colCode, this.colName, this.colListType, this.colLevel, this.colChrgitmType, this.colBegndate, this.colEnddate });
            this.dgvDirectoy.AllowUserToAddRows = false;
            this.dgvDirectoy.ReadOnly = true;
            this.dgvDirectoy.MultiSelect = false;
            this.dgvDirectoy.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvDirectoy.ContextMenuStrip = this.cmsCenterDirectory;
            this.dgvDirectoy.SetBounds(680, 162, 380, 416);
            // 
            // cmsCenterDirectory
            // 
            this.tsmiUpdateCellingPrice.Text = "更新选中项目限价";
            this.tsmiUpdateCellingPrice.Click += new System.EventHandler(this.tsmiUpdateCellingPrice_Click);
            this.cmsCenterDirectory.Items.AddRange(new ToolStripItem[] { this.tsmiUpdateCellingPrice });
            // 
            // uiContextMenuStrip1: 更多操作
            // 
            this.tsmExportMappedDataByLeft.Text = "导出已对照数据";
            this.tsmExportMappedDataByLeft.Click += new System.EventHandler(this.tsmExportMappedDataByLeft_Click);
            this.tsmExportNoMappDataByLeft.Text = "导出未对照数据";
            this.tsmExportNoMappDataByLeft.Click += new System.EventHandler(this.tsmExportNoMappDataByLeft_Click);
            this.tsmExportAllMappedData.Text = "导出全部已对照数据";
            this.tsmExportAllMappedData.Click += new System.EventHandler(this.tsmExportAllMappedData_Click);
            this.tsmSingleUpdateInsuInfo.Text = "更新选中项目等级与限价";
            this.tsmSingleUpdateInsuInfo.Click += new System.EventHandler(this.tsmSingleUpdateInsuInfo_Click);
            this.tsmUpdateLevelTypeOfAllMappedData.Text = "批量更新已对照项目等级与类别";
            this.tsmUpdateLevelTypeOfAllMappedData.Click += new System.EventHandler(this.tsmUpdateLevelTypeOfAllMappedData_Click);
            this.tsmUpdateCellPriceOfAllMapped.Text = "批量更新已对照项目限价";
            this.tsmUpdateCellPriceOfAllMapped.Click += new System.EventHandler(this.tsmUpdateCellPriceOfAllMapped_Click);
            this.tsmUpdateAllMapped.Text = "批量更新已对照项目等级与限价";
            this.tsmUpdateAllMapped.Click += new System.EventHandler(this.tsmUpdateAllMapped_Click);
            this.tsmUploadAllMappedData.Text = "上传全部对照关系";
            this.tsmUploadAllMappedData.Click += new System.EventHandler(this.tsmUploadAllMappedData_Click);
            this.tsmCancelAllUploadedData.Text = "撤销全部已上传对照关系";
            this.tsmCancelAllUploadedData.Click += new System.EventHandler(this.tsmCancelAllUploadedData_Click);
            this.uiContextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.tsmExportMappedDataByLeft, this.tsmExportNoMappDataByLeft, this.tsmExportAllMappedData,
                this.tsmSingleUpdateInsuInfo, this.tsmUpdateLevelTypeOfAllMappedData, this.tsmUpdateCellPriceOfAllMapped, this.tsmUpdateAllMapped,
                this.tsmUploadAllMappedData, this.tsmCancelAllUploadedData });
            // 
            // bottom
            // 
            this.btnDownload.Text = "下载中心目录";
            this.btnDownload.SetBounds(680, 590, 120, 30);
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            this.uiProcessBar1.SetBounds(810, 594, 150, 22);
            this.uiButton2.Text = "关闭";
            this.uiButton2.SetBounds(970, 590, 90, 30);
            this.uiButton2.Click += new System.EventHandler(this.uiButton2_Click);
            // 
            // BasicData
            // 
            this.ClientSize = new System.Drawing.Size(1074, 632);
            this.Controls.AddRange(new Control[] { this.rbgDirecType_C, this.rbMaped, this.rbNoMaped, this.pnlMatch, this.btnQueryHis, this.btTripMenu, this.dgvHISDirectory,
                this.rbgDirecType, this.lblInsuCode, this.tbInsuCode, this.lblCenterDirectoryFilter, this.tbCenterDirectoryFilter, this.lblApprovalNO, this.tbApprovalNO,
                this.lblDirectoryCode, this.tbDirectoryCode, this.btnQueryCenter, this.dgvDirectoy, this.btnDownload, this.uiProcessBar1, this.uiButton2 });
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Text = "医保目录维护";
            ((System.ComponentModel.ISupportInitialize)(this.dgvHISDirectory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDirectoy)).EndInit();
            this.ResumeLayout(false);
        }

        private UIRadioButtonGroup rbgDirecType_C;
        internal RadioButton rbMaped;
        internal RadioButton rbNoMaped;
        private Panel pnlMatch;
        internal RadioButton rbOnlyName;
        internal RadioButton rbOnlyApprNO;
        internal RadioButton rbBoth;
        internal Button btnQueryHis;
        internal UIButton btTripMenu;
        internal DataGridView dgvHISDirectory;
        internal UIRadioButtonGroup rbgDirecType;
        private Label lblInsuCode;
        internal TextBox tbInsuCode;
        private Label lblCenterDirectoryFilter;
        internal TextBox tbCenterDirectoryFilter;
        private Label lblApprovalNO;
        internal TextBox tbApprovalNO;
        private Label lblDirectoryCode;
        private TextBox tbDirectoryCode;
        internal Button btnQueryCenter;
        internal DataGridView dgvDirectoy;
        private DataGridViewTextBoxColumn colCode;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colListType;
        private DataGridViewTextBoxColumn colLevel;
        private DataGridViewTextBoxColumn colChrgitmType;
        private DataGridViewTextBoxColumn colBegndate;
        private DataGridViewTextBoxColumn colEnddate;
        internal Button btnDownload;
        private UIProcessBar uiProcessBar1;
        internal UIButton uiButton2;
        private UIContextMenuStrip uiContextMenuStrip1;
        internal ToolStripMenuItem tsmExportMappedDataByLeft;
        internal ToolStripMenuItem tsmExportNoMappDataByLeft;
        internal ToolStripMenuItem tsmExportAllMappedData;
        internal ToolStripMenuItem tsmSingleUpdateInsuInfo;
        internal ToolStripMenuItem tsmUpdateLevelTypeOfAllMappedData;
        internal ToolStripMenuItem tsmUpdateCellPriceOfAllMapped;
        internal ToolStripMenuItem tsmUpdateAllMapped;
        internal ToolStripMenuItem tsmUploadAllMappedData;
        internal ToolStripMenuItem tsmCancelAllUploadedData;
        private ContextMenuStrip cmsCenterDirectory;
        internal ToolStripMenuItem tsmiUpdateCellingPrice;
    }
}
