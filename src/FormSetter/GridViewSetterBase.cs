/*
 * Adds bound text columns to a DataGridView. Each column's name equals its bound property name, so
 * a column can be looked up by its data field.
 */
using System.Windows.Forms;

namespace DordaVik.FormSetter
{
    public class GridViewSetterBase
    {
        /// <summary>
        /// 添加一个绑定到 dataPropertyName 的文本列
        /// </summary>
        public void AddDGVColumn(DataGridView dgv, string headerText, string dataPropertyName, int width)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.Name = dataPropertyName;
            column.HeaderText = headerText;
            column.DataPropertyName = dataPropertyName;
            column.Width = width;
            dgv.Columns.Add(column);
        }
    }
}
