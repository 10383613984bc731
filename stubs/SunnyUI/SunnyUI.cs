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

    /// <summary>A group of radio buttons, one per item; SelectedIndex is the checked one.</summary>
    public class UIRadioButtonGroup : GroupBox
    {
        private readonly List<RadioButton> buttons = new List<RadioButton>();
        private int selectedIndex = -1;

        public List<object> Items { get; } = new List<object>();

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                for (int i = 0; i < buttons.Count; i++) buttons[i].Checked = i == value;
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            for (int i = buttons.Count; i < Items.Count; i++)
            {
                int index = i;
                RadioButton button = new RadioButton { Text = Items[i].ToString(), AutoSize = true, Left = 10 + i % 3 * 110, Top = 20 + i / 3 * 24 };
                button.CheckedChanged += (sender, e) => { if (button.Checked) selectedIndex = index; };
                buttons.Add(button);
                Controls.Add(button);
            }
            SelectedIndex = selectedIndex;
        }
    }
}
