using System;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;

namespace DordaVik.Helper
{
    /// <summary>
    /// 常用工具
    /// </summary>
    public static class tools
    {
        /// <summary>
        /// 以模态方式显示窗体
        /// </summary>
        public static DialogResult ShowAppDiaglog(Form form)
        {
            form.StartPosition = FormStartPosition.CenterScreen;
            form.TopMost = true;
            return form.ShowDialog();
        }

        /// <summary>
        /// 取分隔字符串的第 n 段（从 1 开始），不存在时返回 ""
        /// </summary>
        public static string getDestPosStrBySpliterCardInfo(string text, int n, string spliter)
        {
            if (string.IsNullOrEmpty(text) || n < 1) return "";
            string[] parts = text.Split(new string[] { spliter }, StringSplitOptions.None);
            return n <= parts.Length ? parts[n - 1] : "";
        }

        /// <summary>
        /// 解压 zip 文件到目录（覆盖同名文件）
        /// </summary>
        public static int ExtractFile(string zipFile, string toDir, out string errMsg)
        {
            errMsg = "";
            try
            {
                Directory.CreateDirectory(toDir);
                using (ZipArchive archive = ZipFile.OpenRead(zipFile))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        string dest = Path.Combine(toDir, entry.FullName);
                        if (string.IsNullOrEmpty(entry.Name))
                        {
                            Directory.CreateDirectory(dest);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(dest));
                        entry.ExtractToFile(dest, true);
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                errMsg = "解压文件失败：" + ex.Message;
                return -1;
            }
        }
    }
}
