/*
 * Reads a catalogue text file, drops blank lines and sends the rest to the insurance platform in
 * fixed-size batches through MIIrisServices.importDirectory, advancing the progress bar after each
 * batch. The first failing batch stops the import and its error reports where that batch began.
 * Any exception becomes an error result and is not rethrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Sunny.UI;
using DordaVik.Helper;

namespace DordaVik.Business
{
    /// <summary>
    /// 目录文件导入医保平台
    /// </summary>
    class DataImoport
    {
        private MIIrisServices mIS = new MIIrisServices();

        /// <summary>
        /// 按行读取目录文件，每 batchCount 行导入一次，进度显示在 uiProcessBar
        /// </summary>
        public JObject importDataToIrisByTxt(string filePath, int batchCount, int hisType, UIProcessBar uiProcessBar)
        {
            try
            {
                string[] lines = File.ReadAllLines(filePath, Encoding.UTF8).Where(l => l.Trim() != "").ToArray();
                // Math.Max keeps the maximum at 1 or more when the file has no non-blank lines.
                uiProcessBar.Maximum = Math.Max(lines.Length, 1);
                uiProcessBar.Value = 0;
                for (int i = 0; i < lines.Length; i += batchCount)
                {
                    string errMsg;
                    if (mIS.importDirectory(hisType, new JArray(lines.Skip(i).Take(batchCount)), out errMsg) != 0)
                    {
                        // i + 1 counts only non-blank lines, so it can differ from the line number
                        // in the file when blank lines were skipped.
                        return JsonHelper.setExceptionJson(-1, "导入目录第" + (i + 1) + "行起失败", errMsg);
                    }
                    uiProcessBar.Value = Math.Min(i + batchCount, lines.Length);
                }
                return JsonHelper.setIrisReturnValue(0, "导入" + lines.Length + "条", null);
            }
            catch (Exception ex)
            {
                return JsonHelper.setExceptionJson(-1, "导入目录异常", ex.Message);
            }
        }
    }
}
