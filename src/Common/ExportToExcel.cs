/*
 * Writes a DataTable to a CSV file for Excel through four public entry points that share the same
 * private helpers. Each entry point rejects a null or row-less table with a message, fixes the
 * target path with ValidateAndFixExportPath and EnsureCsvExtension, and writes the UTF-8 byte
 * order mark. It then writes a header row named through GetColumnNameMapping, followed by one line
 * per data row. Cell text goes through IsNumeric, IsIdNumberField and EscapeCsvValue, so plain
 * numbers are written bare, numeric text in ID-like columns is quoted with a leading tab, and
 * other text is escaped. Outcomes are shown in message boxes, and each entry point returns the
 * written path or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DordaVik.Common
{
    public class ExportToExcel
    {
        /// <summary>
        /// 核心导出逻辑 - 病案归档CSV（UTF8带BOM）
        /// 要点：写入BOM头、分批写入、异常分类提示
        /// </summary>
        public static string DataTabletoCSV(DataTable tmpDataTable, string strFileName)
        {
            // 1. 空数据校验（增强稳定性）
            if (tmpDataTable == null || tmpDataTable.Rows.Count == 0)
            {
                // A null table and a table with columns but no rows are handled alike: the user is
                // told there is nothing to export, and no directory or file is touched.
                MessageBox.Show("无导出数据！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return string.Empty;
            }

            // 2. 路径校验+文件名修正
            if (!ValidateAndFixExportPath(ref strFileName))
            {
                // ValidateAndFixExportPath has already shown its own message when it returns
                // false, either because the user declined to overwrite or because a check threw,
                // so this method only returns.
                return string.Empty;
            }

            // 3. 确保CSV扩展名正确
            strFileName = EnsureCsvExtension(strFileName);

            // Declared outside the try so the finally block can close whatever was opened before a
            // failure; either may still be null if opening the FileStream threw.
            FileStream fs = null;
            StreamWriter sw = null;
            // Data rows are built here and handed to the writer in blocks of 5000; 65536 is only
            // the starting capacity, and the buffer grows as needed.
            StringBuilder sb = new StringBuilder(65536);

            try
            {
                // 4. 数据基础处理
                int rowCount = tmpDataTable.Rows.Count;
                int colCount = tmpDataTable.Columns.Count;

                // 5. 打开文件并写入UTF8 BOM头
                fs = new FileStream(strFileName, FileMode.Create, FileAccess.Write, FileShare.None);
                // 写入UTF8 BOM头（保留，否则Excel打开必乱码）
                byte[] bom = { 0xEF, 0xBB, 0xBF };
                // The BOM goes straight to the FileStream before the StreamWriter exists, so these
                // are the first three bytes of the file.
                fs.Write(bom, 0, bom.Length);

                // UTF8Encoding(false) emits no preamble of its own, so the file carries only the
                // one BOM written above.
                sw = new StreamWriter(fs, new UTF8Encoding(false)); // 使用UTF8，但BOM已手动写入

                // 6. 写入表头
                List<string> headerList = new List<string>();
                for (int i = 0; i < colCount; i++)
                {
                    // Only the header text is mapped; the ID-column test below still looks at the
                    // original ColumnName.
                    string colName = GetColumnNameMapping(tmpDataTable.Columns[i].ColumnName);
                    headerList.Add(EscapeCsvValue(colName));
                }
                // The header goes straight to the writer while data rows go through sb first; both
                // pass through the same writer, so the header stays first in the file.
                sw.WriteLine(string.Join(",", headerList));

                // 7. 循环写入数据行
                for (int rowIdx = 0; rowIdx < rowCount; rowIdx++)
                {
                    // 分批刷新 + 主动释放UI线程（防卡死）
                    if (rowIdx > 0 && rowIdx % 5000 == 0)
                    {
                        // The block is written before row rowIdx is built, so at rowIdx 5000 rows
                        // 0 to 4999 go out, at 10000 rows 5000 to 9999, and whatever follows the
                        // last multiple of 5000 is written after the loop.
                        sw.Write(sb.ToString());
                        sb.Clear();
                        sw.Flush();
                        // DoEvents lets the form handle pending messages partway through the
                        // export when this runs on the UI thread, which also means other event
                        // handlers can run at this point.
                        Application.DoEvents();
                    }

                    for (int colIdx = 0; colIdx < colCount; colIdx++)
                    {
                        object val = tmpDataTable.Rows[rowIdx][colIdx];
                        if (val == null || val == DBNull.Value)
                        {
                            // A null or DBNull cell becomes an empty field between two commas.
                            sb.Append(string.Empty);
                        }
                        else
                        {
                            // Trimming happens before the numeric test, so " 12 " is written as
                            // 12.
                            string valStr = val.ToString().Trim();

                            // 字段格式适配
                            if (IsNumeric(valStr))
                            {
                                // Only values that parse as numbers reach this check. Numeric text
                                // in a matching column is written as text (a leading tab, quoted),
                                // so Excel keeps every digit, while other numbers are written bare.
                                string fieldName = tmpDataTable.Columns[colIdx].ColumnName;
                                // 证件号等字段：按字符串转义处理
                                if (IsIdNumberField(fieldName))
                                {
                                    // The tab makes EscapeCsvValue wrap the value in quotes, so
                                    // 110101199001011234 is written as a quoted field that starts
                                    // with a tab; an ID ending in X fails IsNumeric and takes the
                                    // plain escape branch below instead.
                                    sb.Append(EscapeCsvValue("\t" + valStr));
                                }
                                else
                                {
                                    // Bare numbers are written as the trimmed text, not
                                    // reformatted; IsNumeric already rejects commas, so no quoting
                                    // is needed.
                                    sb.Append(valStr);
                                }
                            }
                            else
                            {
                                // Text such as names and dates is quoted only when it holds a
                                // comma, quote, tab or line break.
                                sb.Append(EscapeCsvValue(valStr));
                            }
                        }

                        // 逗号分隔
                        if (colIdx < colCount - 1)
                        {
                            // No comma follows the last column, so each line has colCount - 1
                            // separators.
                            sb.Append(',');
                        }
                    }

                    sb.AppendLine();
                }

                // 最终刷新所有缓冲
                if (sb.Length > 0)
                {
                    // Writes the rows built since the last 5000-row block.
                    sw.Write(sb.ToString());
                }
                sw.Flush();

                // 8. 导出成功反馈
                var result = MessageBox.Show(
                    $"CSV导出成功！\n文件路径：{strFileName}\n总行数：{rowCount}\n\n是否立即打开文件？",
                    "导出成功",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Information
                );

                // Yes hands the file path to Process.Start; if opening fails the user is told, but
                // the export still counts as done and the path is returned.
                if (result == DialogResult.Yes)
                {
                    try
                    {
                        System.Diagnostics.Process.Start(strFileName);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show($"打开文件失败：{ex.Message}", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                return strFileName;
            }
            catch (UnauthorizedAccessException ex)
            {
                // Failures are reported by kind: denied access, then other I/O errors, then
                // anything else with its stack trace; each branch returns an empty string.
                MessageBox.Show($"导出失败：权限不足！请检查文件路径是否可写。\n详情：{ex.Message}",
                    "权限异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return string.Empty;
            }
            catch (IOException ex)
            {
                MessageBox.Show($"导出失败：文件读写错误。\n详情：{ex.Message}",
                    "IO异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return string.Empty;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"导出异常：{ex.Message}\n堆栈信息：{ex.StackTrace}",
                    "导出异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return string.Empty;
            }
            finally
            {
                // The writer is closed before the stream, and each close is wrapped so an error
                // during cleanup cannot replace the value returned above.
                if (sw != null)
                {
                    try { sw.Close(); sw.Dispose(); } catch { }
                }
                if (fs != null)
                {
                    try { fs.Close(); fs.Dispose(); } catch { }
                }
                sb.Clear();
                GC.Collect();
            }
        }

        /// <summary>
        /// 异步分页导出大数据（避免卡死，适合十万、百万级数据）
        /// </summary>
        /// <param name="tmpDataTable"></param>
        /// <param name="strFileName"></param>
        /// <param name="pageSize"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        public static async Task<string> DataTabletoCSV_BatchAsync(DataTable tmpDataTable,
            string strFileName, int pageSize = 10000, IProgress<int> progress = null)
        {
            // 1. 基础校验
            if (tmpDataTable == null || tmpDataTable.Rows.Count == 0)
            {
                MessageBox.Show("无导出数据！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return string.Empty;
            }

            // 2. 路径校验
            if (!ValidateAndFixExportPath(ref strFileName))
                return string.Empty;

            strFileName = EnsureCsvExtension(strFileName);

            // 3. 数据基础信息
            int totalRows = tmpDataTable.Rows.Count;
            int columnCount = tmpDataTable.Columns.Count;
            // Pages only set the flush and progress steps; for example 25000 rows with pageSize
            // 10000 give 3 pages covering rows 0-9999, 10000-19999 and 20000-24999.
            int pageCount = (int)Math.Ceiling((double)totalRows / pageSize);

            // One buffer serves all pages and is cleared at the start of each, so it holds at most
            // 1000 rows at a time.
            StringBuilder sb = new StringBuilder(262144);

            try
            {
                // useAsync opens the file for asynchronous I/O, which the WriteAsync and
                // FlushAsync calls below use; 81920 is the FileStream buffer size in bytes.
                using (FileStream fs = new FileStream(strFileName, FileMode.Create,
                    FileAccess.Write, FileShare.None, 81920, useAsync: true))
                {

                    // 写入UTF8 BOM头
                    fs.WriteByte(0xEF); fs.WriteByte(0xBB); fs.WriteByte(0xBF);

                    // 🔥 传入bufferSize
                    using (StreamWriter sw = new StreamWriter(fs, new UTF8Encoding(true), 81920))
                    {
                        // 写入表头
                        List<string> headerList = new List<string>(columnCount);
                        for (int i = 0; i < columnCount; i++)
                        {
                            string col = GetColumnNameMapping(tmpDataTable.Columns[i].ColumnName);
                            headerList.Add(EscapeCsvValue(col));
                        }
                        await sw.WriteLineAsync(string.Join(",", headerList));

                        // 分页循环导出
                        for (int page = 0; page < pageCount; page++)
                        {
                            // After each page, progress reports (page + 1) * 100 / pageCount
                            // truncated to an integer, so 3 pages report 33, 66 and 100.
                            int startRow = page * pageSize;
                            int endRow = Math.Min(startRow + pageSize, totalRows);

                            sb.Clear();

                            // 批量写入数据
                            for (int r = startRow; r < endRow; r++)
                            {
                                // BuildCsvRow appends one finished line to sb using the same null,
                                // ID and number rules as the other exports.
                                BuildCsvRow(tmpDataTable.Rows[r], columnCount, sb);

                                // 分批刷新缓冲区（避免StringBuilder过大）
                                if ((r - startRow + 1) % 1000 == 0 || r == endRow - 1)
                                {
                                    // A block is written after every 1000th row of a page and
                                    // after the page's last row; a 2500-row page goes out as 1000,
                                    // 1000 and 500 rows.
                                    await sw.WriteAsync(sb.ToString());
                                    sb.Clear();
                                }
                            }

                            // 每页刷新到磁盘
                            await sw.FlushAsync();

                            // 上报进度
                            progress?.Report((int)((page + 1) * 100.0 / pageCount));

                            // 主动释放UI线程（关键！）
                            await Task.Delay(1);
                        }
                    }
                }

                // 导出成功
                var result = MessageBox.Show(
                    $"CSV导出成功！\n文件路径：{strFileName}\n总行数：{totalRows}\n\n是否立即打开文件？",
                    "导出成功",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Information
                );

                if (result == DialogResult.Yes)
                {
                    try { System.Diagnostics.Process.Start(strFileName); }
                    catch (Exception ex) { MessageBox.Show($"打开文件失败：{ex.Message}", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
                }

                return strFileName;
            }
            catch (Exception ex)
            {
                // The using blocks have already closed the writer and stream by the time this
                // runs, so the file is no longer held open when the message appears.
                MessageBox.Show($"导出异常：{ex.Message}\n堆栈信息：{ex.StackTrace}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return string.Empty;
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// 构建单行CSV
        /// </summary>
        private static void BuildCsvRow(DataRow row, int columnCount, StringBuilder sb)
        {
            // Here the ID test comes before the number test: numeric IDs get the leading tab,
            // non-numeric values in an ID column are escaped as text, and both end in
            // EscapeCsvValue.
            for (int i = 0; i < columnCount; i++)
            {
                object val = row[i];
                if (val == null || val == DBNull.Value)
                {
                    sb.Append(string.Empty);
                }
                else
                {
                    string valStr = val.ToString().Trim();
                    // The name is read from the row's own table, so the caller's columnCount must
                    // not exceed that table's column count.
                    string colName = row.Table.Columns[i].ColumnName;

                    // 证件号强制字符串
                    if (IsIdNumberField(colName))
                        sb.Append(EscapeCsvValue(IsNumeric(valStr) ? "\t" + valStr : valStr));
                    else if (IsNumeric(valStr))
                        sb.Append(valStr);
                    else
                        sb.Append(EscapeCsvValue(valStr));
                }

                if (i < columnCount - 1) sb.Append(',');
            }
            sb.AppendLine();
        }

        /// <summary>
        /// 超高性能批量导出（稳定版，兼顾速度与兼容性）
        /// 适合十万～百万级医保/病案数据导出
        /// </summary>
        public static string DataTabletoCSV_BatchOptimized(DataTable tmpDataTable, string strFileName, int pageSize = 5000)
        {
            if (tmpDataTable == null || tmpDataTable.Rows.Count == 0)
            {
                MessageBox.Show("无导出数据！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return string.Empty;
            }

            if (!ValidateAndFixExportPath(ref strFileName))
                return string.Empty;

            strFileName = EnsureCsvExtension(strFileName);

            int totalRows = tmpDataTable.Rows.Count;
            int columnCount = tmpDataTable.Columns.Count;
            // Same page split as the async export, with a default of 5000 rows per page.
            int pageCount = (int)Math.Ceiling((double)totalRows / pageSize);

            // 初始化大容量缓冲区
            StringBuilder sb = new StringBuilder(262144); // 256KB 缓冲，大幅减少IO

            try
            {
                // ========================================
                // 核心：使用带缓冲的FileStream + UTF8带BOM
                // ========================================
                using (FileStream fs = new FileStream(strFileName, FileMode.Create, FileAccess.Write, FileShare.None, 81920))
                {
                    // 1. 写入UTF8带BOM头（医院病案归档标准）
                    fs.WriteByte(0xEF);
                    // The three bytes are written to the FileStream before the StreamWriter is
                    // created, so they open the file.
                    fs.WriteByte(0xBB);
                    fs.WriteByte(0xBF);

                    // 2. 再用StreamWriter包裹（双层缓冲效果）
                    using (StreamWriter sw = new StreamWriter(fs, new UTF8Encoding(true), 81920))
                    {
                        // 写入表头
                        List<string> headerList = new List<string>(columnCount);
                        for (int i = 0; i < columnCount; i++)
                        {
                            string colName = GetColumnNameMapping(tmpDataTable.Columns[i].ColumnName);
                            headerList.Add(EscapeCsvValue(colName));
                        }
                        sw.WriteLine(string.Join(",", headerList));
                        // 分页导出数据（核心性能优化）
                        for (int page = 0; page < pageCount; page++)
                        {
                            // startRow and endRow select this page's rows; the last page may be
                            // shorter than pageSize.
                            int startRow = page * pageSize;
                            int endRow = Math.Min(startRow + pageSize, totalRows);

                            sb.Clear();

                            for (int rowIdx = startRow; rowIdx < endRow; rowIdx++)
                            {
                                // 输出一行CSV
                                BuildCsvRow(tmpDataTable.Rows[rowIdx], columnCount, sb);
                                // 分批写入（每1000行一次）
                                if ((rowIdx - startRow + 1) % 1000 == 0 || rowIdx == endRow - 1)
                                {
                                    // Writes after every 1000th row of the page and after its last
                                    // row, then clears the buffer for the next block.
                                    sw.Write(sb.ToString());
                                    sb.Clear();
                                }
                            }
                            // 分页强制刷新（降低内存峰值）
                            sw.Flush();
                            // Application.MessageLoop is true only on a thread that runs a message
                            // loop, so DoEvents is skipped when this is called from a worker
                            // thread.
                            if (Application.MessageLoop)
                            {
                                Application.DoEvents();
                            }
                        }
                    }
                }

                // 导出成功反馈
                MessageBox.Show(
                    $"CSV导出成功！\n文件路径：{strFileName}\n总行数：{totalRows}",
                    "成功", MessageBoxButtons.OK, MessageBoxIcon.Information
                );

                return strFileName;
            }
            catch (Exception ex)
            {
                // Only the exception message is shown here, without the stack trace, and the
                // method returns an empty string.
                MessageBox.Show($"导出异常：{ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return string.Empty;
            }
            finally
            {
                // 释放资源
                GC.Collect();
            }
        }
        /// <summary>
        /// 分页批量导出（逐行写入文件流，避免StringBuilder过大）
        /// 适用：医保平台/医院HIS/病案系统十万~百万级数据导出
        /// </summary>
        public static string DataTabletoCSV_Batch(DataTable tmpDataTable, string strFileName, int pageSize = 10000)
        {
            // 1. 基础校验
            if (tmpDataTable == null || tmpDataTable.Rows.Count == 0)
            {
                MessageBox.Show("无导出数据！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return string.Empty;
            }
            // 2. 路径校验
            if (!ValidateAndFixExportPath(ref strFileName))
            {
                return string.Empty;
            }
            // 3. 确保.csv
            strFileName = EnsureCsvExtension(strFileName);

            // 4. 数据基础信息
            int totalRows = tmpDataTable.Rows.Count;
            int colCount = tmpDataTable.Columns.Count;
            // Same page split as the other paged exports, with a default of 10000 rows per page.
            int pageCount = (int)Math.Ceiling((double)totalRows / pageSize);

            try
            {
                // 5. 打开文件流
                using (FileStream fs = new FileStream(strFileName, FileMode.Create, FileAccess.Write, FileShare.None))
                {

                    // 手动写入UTF8-BOM头  
                    byte[] bom = { 0xEF, 0xBB, 0xBF };
                    fs.Write(bom, 0, bom.Length);
                    using (StreamWriter sw = new StreamWriter(fs, new UTF8Encoding(false)))
                    {

                        // 6. 写入表头
                        List<string> headerList = new List<string>();
                        for (int i = 0; i < colCount; i++)
                        {
                            string colName = GetColumnNameMapping(tmpDataTable.Columns[i].ColumnName);
                            headerList.Add(EscapeCsvValue(colName));
                        }
                        sw.WriteLine(string.Join(",", headerList));

                        // 7. 分页循环导出
                        for (int page = 0; page < pageCount; page++)
                        {
                            int startRow = page * pageSize;
                            int endRow = Math.Min(startRow + pageSize, totalRows);

                            // 逐行输出，内存不爆炸、不卡顿  
                            for (int rowIdx = startRow; rowIdx < endRow; rowIdx++)
                            {
                                // A new list per row is joined with commas and written with
                                // WriteLine, so no multi-row buffer is kept; the StreamWriter's
                                // own buffer and the per-page Flush decide when bytes reach disk.
                                List<string> rowData = new List<string>(colCount);
                                for (int colIdx = 0; colIdx < colCount; colIdx++)
                                {
                                    object val = tmpDataTable.Rows[rowIdx][colIdx];
                                    if (val == null || val == DBNull.Value)
                                    {
                                        rowData.Add(string.Empty);
                                        continue;
                                    }

                                    string valStr = val.ToString().Trim();
                                    string fieldName = tmpDataTable.Columns[colIdx].ColumnName;

                                    // 证件号强制字符串
                                    if (IsIdNumberField(fieldName))
                                        rowData.Add(EscapeCsvValue(IsNumeric(valStr) ? "\t" + valStr : valStr));
                                    else if (IsNumeric(valStr))
                                        rowData.Add(valStr);
                                    else
                                        rowData.Add(EscapeCsvValue(valStr));
                                }
                                sw.WriteLine(string.Join(",", rowData));

                                // 每500条主动释放UI线程，杜绝卡死
                                if (rowIdx % 500 == 0)
                                {
                                    Application.DoEvents();
                                }
                            }
                            // 每页刷新一次到磁盘
                            sw.Flush();
                        }
                    }
                }

                MessageBox.Show($"CSV导出成功！\n文件路径：{strFileName}\n总行数：{totalRows}", "成功", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return strFileName;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"导出异常：{ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return string.Empty;
            }
        }

        #region 🔥 辅助方法
        /// <summary>
        /// 路径校验+文件名修正（核心稳定性修复）
        /// </summary>
        private static bool ValidateAndFixExportPath(ref string filePath)
        {
            // Returns false only after showing a message; on true, the ref parameter holds the
            // adjusted path that the caller then writes to.
            try
            {
                // 1. 空文件名兜底
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    // A blank path becomes a file on the desktop named with the current time to
                    // the second, so two blank-path exports in the same second get the same name.
                    filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                        $"导出数据_{DateTime.Now:yyyyMMddHHmmss}.csv");
                }
                // The checks below act on the .csv file that is written.
                filePath = EnsureCsvExtension(filePath);

                // 2. 目录自动创建
                string dir = Path.GetDirectoryName(filePath);
                // GetDirectoryName gives an empty string for a bare file name, which then resolves
                // against the current directory, so no directory is created.
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // 3. 文件占用检测
                if (File.Exists(filePath))
                {
                    try
                    {
                        // Opening for write with FileShare.None fails if another process holds the
                        // file or if it cannot be written; the empty using releases the probe
                        // handle at once.
                        using (File.Open(filePath, FileMode.Open, FileAccess.Write, FileShare.None)) { }
                    }
                    catch
                    {
                        // Any failed probe is treated as the file being in use. On Yes the file is
                        // deleted and a failed delete is ignored, so true is still returned and
                        // the caller's own FileMode.Create open reports any remaining error.
                        var res = MessageBox.Show($"文件【{filePath}】已被占用，是否覆盖？", "文件占用", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (res == DialogResult.No) return false;
                        try { File.Delete(filePath); } catch { }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"路径校验失败：{ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// 确保文件名以.csv结尾
        /// </summary>
        private static string EnsureCsvExtension(string filePath)
        {
            // ToLower makes the test case-insensitive, so data.CSV is kept, while data.txt and
            // data with no extension both become data.csv.
            string ext = Path.GetExtension(filePath)?.ToLower();
            if (ext != ".csv")
            {
                return Path.ChangeExtension(filePath, ".csv");
            }
            return filePath;
        }

        /// <summary>
        /// 字段名映射（医保通用）
        /// </summary>
        private static string GetColumnNameMapping(string originalName)
        {
            // The table is rebuilt on each call and keys match exactly and case-sensitively;
            // unlisted names pass through unchanged, so Age becomes 年龄 while age stays age.
            var dict = new Dictionary<string, string>
            {
                {"Adm_Dr", "HIS就诊号"},
                {"MdtrtID", "医保住院号"},
                {"PatientName", "姓名"},
                {"Age", "年龄"},
                {"Gend", "性别"},
                {"PsnCertNO", "身份证号"},
                {"EmpName", "单位或地址"},
                {"PsnType", "医保类型"},
                {"AdmInDepName", "病人部门名称"},
                {"AdmBed", "床号"},
                {"MainDiagName", "入院诊断"},
                {"AttendDoctorNO", "床位医生"},
                {"ChiefPhyDocName", "门诊医生"},
                {"OpertName", "入院登记人姓名"},
                {"RegDate", "入院登记时间"},
                {"insuplcAdmdvs", "参保地区划"},
                {"InHospNo", "HIS住院号"},
                {"Address", "现住址"}
            };
            return dict.TryGetValue(originalName, out var cn) ? cn : originalName;
        }

        /// <summary>
        /// 识别证件号/纯数字字段
        /// </summary>
        private static bool IsIdNumberField(string columnName)
        {
            // Callers pass the original column name, not the mapped header text.
            string lowerName = columnName.ToLower();
            // The match is a substring test on the lower-cased name, so "MdtrtID" (id) and
            // "PsnCertNO" (cert) count, while "PatientName" does not.
            return lowerName.Contains("id") || lowerName.Contains("cert") ||
                   lowerName.Contains("身份证") || lowerName.Contains("电话") ||
                   lowerName.Contains("phone") || lowerName.Contains("code") ||
                   lowerName.Contains("编码");
        }

        /// <summary>
        /// 判断数字
        /// </summary>
        private static bool IsNumeric(string str)
        {
            // NumberStyles.Float accepts a sign, a decimal point, an exponent and surrounding
            // spaces, so -3.5 and 1e5 count as numbers while dates do not.
            double result;
            // A plain invariant number (no thousands separators), so text such as "1,000" is quoted.
            return double.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// CSV转义
        /// </summary>
        private static string EscapeCsvValue(string value)
        {
            // Null and empty input both give an empty field.
            if (string.IsNullOrEmpty(value)) return string.Empty;
            // A tab forces quoting along with the usual CSV specials; the ID branches rely on this
            // to get their quotes.
            bool needQuote = value.Contains(",") || value.Contains("\"") || value.Contains("\r") || value.Contains("\n") || value.Contains("\t");
            if (needQuote)
            {
                // Inner quotes are doubled before the value is wrapped, so a"b becomes "a""b".
                value = value.Replace("\"", "\"\"");
                return $"\"{value}\"";
            }
            return value;
        }
        #endregion
    }
}
