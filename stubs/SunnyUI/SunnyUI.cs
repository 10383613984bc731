// Stand-in for Sunny.UI, which NuGet does not serve: plain WinForms controls under the
// Sunny.UI names, with only the members the project calls.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIButton : Button
    {
    }

    public class UIProcessBar : ProgressBar
    {
    }

    public class UIContextMenuStrip : ContextMenuStrip
    {
    }

    public class UIRadioButtonGroup : GroupBox
    {
        public List<object> Items { get; } = new List<object>();

        public int SelectedIndex { get; set; } = -1;
    }
}
