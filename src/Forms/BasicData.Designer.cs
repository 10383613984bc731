using System.Windows.Forms;
using Sunny.UI;

namespace DordaVik.Forms
{
    partial class BasicData
    {
        private System.ComponentModel.IContainer components = null;

        private TextBox tbDirectoryCode;
        private DataGridView dgvDirectoy;
        private DataGridView dgvHISDirectory;
        private UIRadioButtonGroup rbgDirecType;
        private UIRadioButtonGroup rbgDirecType_C;
        private UIButton btTripMenu;
        private UIContextMenuStrip uiContextMenuStrip1;
        private ToolStripMenuItem tsmExportMappedDataByLeft;
        private ToolStripMenuItem tsmExportNoMappDataByLeft;
        private TextBox tbInsuCode;
        private TextBox tbCenterDirectoryFilter;
        private TextBox tbApprovalNO;
        private RadioButton rbMaped;
        private RadioButton rbOnlyName;
        private RadioButton rbOnlyApprNO;
        private RadioButton rbBoth;
        private UIButton uiButton2;
    }
}
