/*
 * Lets the form update medical-insurance directory entries one at a time or in bulk, export mapped
 * or unmapped directory data, and pre-fill search boxes from the selected row. Each update queries
 * the center through GetInput and cBus.InvokeMedicalInsuranceInquiry, keeps the one row that is
 * current today, and sends its values through mIS.UpdateDirectoryBySelf. updateMappedInsuInfo
 * reads the saved mapping rows and runs one of three wrapper methods on each row. The wrappers let
 * the out-string update methods fit a single delegate type. The export handlers read dtExport
 * after the query methods return zero.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DordaVik.Business;
using DordaVik.Common;
using DordaVik.Entity;
using DordaVik.Variables;
using DordaVik.Helper;
namespace DordaVik.Forms
{
    public partial class BasicData : Form
    {
        /// <summary>
        /// Returns 0 on success and -1 on any failure, with err holding the message either way. It
        /// writes the item's code into tbDirectoryCode before the query input is built, so the text
        /// box is left showing the last code processed.
        /// </summary>
        private int updateAuxInfo(JObject jo,out string err)
        {
            err = "";
            tbDirectoryCode.Text = JsonHelper.getDestValue(jo, "code");
            //查询目录
            dynamic memInf;
            TradeEnum trdEnum;

            // The TradeEnum comes back through the out parameter and is passed with memInf to the
            // inquiry call.
            memInf = GetInput(15, out trdEnum);
            JObject jo_result = cBus.InvokeMedicalInsuranceInquiry(trdEnum, memInf);
            // Only an infcode of "0" counts as a good reply; anything else skips row handling and
            // returns the query-error message.
            if (jo_result["infcode"].ToString() == "0")
            {
                // Converts the reply's output.data array into a DataTable so each returned record
                // can be checked for its date range.
                System.Data.DataTable dt = (System.Data.DataTable)jo_result["output"]["data"].ToObject(typeof(System.Data.DataTable));
                // DateTime.Today is midnight, so a begin date of today counts as started, while an
                // end date of today is already past because the end bound is exclusive.
                System.DateTime dt_dtp = DateTime.Today;
                string chrgitm_lv = "";
                string begndate = "";
                string enddate = "";
                string med_chrgitm_type = "";
                string list_type = "";
                int count = 0;
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                     // A row is current when it has begun by today and ends after today; a blank
                     // begin date counts as 2000-01-01 and a blank end date as 2099-01-01, so a
                     // row with neither date is always current.
                     System.DateTime begndate_dtp = getDataRowValue(dr, "begndate") == "" ? System.Convert.ToDateTime("2000-01-01 00:00:00") : System.Convert.ToDateTime(getDataRowValue(dr, "begndate"));
                     System.DateTime enddate_dtp = getDataRowValue(dr, "enddate") == "" ? System.Convert.ToDateTime("2099-01-01 00:00:00") : System.Convert.ToDateTime(getDataRowValue(dr, "enddate"));
                    if (begndate_dtp <= dt_dtp && dt_dtp < enddate_dtp)
                    {
                        // Each current row overwrites the saved fields, so if several rows match,
                        // the last one's values are held, but the count check below then rejects
                        // them.
                        count++;
                        chrgitm_lv = dr["chrgitm_lv"].ToString();
                        begndate = dr["begndate"].ToString();
                        enddate = dr["enddate"].ToString();
                        list_type = dr["list_type"].ToString();
                        med_chrgitm_type = dr["med_chrgitm_type"].ToString();

                    }
                }

                // Exactly one current row is needed; zero rows, or two or more overlapping rows,
                // both give the "not unique or empty" message and -1.
                if (count == 1)
                {
                    // Sends the code and HisType from the caller's JObject, together with the
                    // chosen row's dates, charge level, list type and item type, as a single
                    // update request.
                    JObject jo_req = new JObject();
                    jo_req.Add("Code", JsonHelper.getDestValue(jo, "code"));
                    jo_req.Add("HisType", JsonHelper.getDestValue(jo, "HisType"));
                    jo_req.Add("StartDate", begndate);
                    jo_req.Add("EndDate", enddate);
                    jo_req.Add("ChargeItemLevel", chrgitm_lv);
                    jo_req.Add("ListType", list_type);
                    jo_req.Add("ChargeItemType", med_chrgitm_type);

                    JObject jo_ret = mIS.UpdateDirectoryBySelf(jo_req);
                    string err_Msg = "";
                    // parseIrisRtnValue returning any non-zero value is treated as a failed
                    // update, and its message is appended after "修改失败：".
                    if (JsonHelper.parseIrisRtnValue(jo_ret, out err_Msg) != 0)
                    {
                        err = "修改失败：" + err_Msg;
                        return -1;
                    }
                    else
                    {
                        err = "修改成功";
                        return 0;
                    }
                }
                else
                {
                    err = "中心返回符合条数的记录不唯一或者为空,请检查！";
                    return -1;
                }
            }
            else
            {
                err = "查询中心数据出错,请检查！";
                return -1;
            }
        }

        /// <summary>
        /// Uses the same query-filter-update steps as updateAuxInfo, but with the other GetInput
        /// selector, and sends only the dates and the ceiling price taken from
        /// hilist_pric_uplmt_amt. It also returns 0 or -1 with the message in err.
        /// </summary>
        private int updateCellingPrice(JObject jo, out string err)
        {
            err = "";

            tbDirectoryCode.Text = JsonHelper.getDestValue(jo, "code");
            //查询目录
            dynamic memInf;
            TradeEnum trdEnum;

            memInf = GetInput(18, out trdEnum);
            JObject jo_result = cBus.InvokeMedicalInsuranceInquiry(trdEnum, memInf);
            if (jo_result["infcode"].ToString() == "0")
            {
                System.Data.DataTable dt = (System.Data.DataTable)jo_result["output"]["data"].ToObject(typeof(System.Data.DataTable));
                System.DateTime dt_dtp = DateTime.Today;
                string hilist_pric_uplmt_amt = "";
                string begndate = "";
                string enddate = "";
                int count = 0;
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    // Same current-row rule as updateAuxInfo: begun by today and ending after
                    // today, with blanks widened to 2000-01-01 and 2099-01-01.
                    System.DateTime begndate_dtp = getDataRowValue(dr, "begndate") == "" ? System.Convert.ToDateTime("2000-01-01 00:00:00") : System.Convert.ToDateTime(getDataRowValue(dr, "begndate"));
                    System.DateTime enddate_dtp = getDataRowValue(dr, "enddate") == "" ? System.Convert.ToDateTime("2099-01-01 00:00:00") : System.Convert.ToDateTime(getDataRowValue(dr, "enddate"));
                    if (begndate_dtp <= dt_dtp && dt_dtp < enddate_dtp)
                    {
                        count++;
                        // The price is sent as the row's string form with no parsing, so an empty
                        // cell is sent as an empty CeilingPrice.
                        hilist_pric_uplmt_amt = dr["hilist_pric_uplmt_amt"].ToString();
                        begndate = dr["begndate"].ToString();
                        enddate = dr["enddate"].ToString();
                    }
                }

                if (count == 1)
                {
                    JObject jo_req = new JObject();
                    jo_req.Add("Code", JsonHelper.getDestValue(jo, "code"));
                    jo_req.Add("HisType", JsonHelper.getDestValue(jo, "HisType"));
                    jo_req.Add("StartDate", begndate);
                    jo_req.Add("EndDate", enddate);
                    jo_req.Add("CeilingPrice", hilist_pric_uplmt_amt);
                    JObject jo_ret = mIS.UpdateDirectoryBySelf(jo_req);
                    string err_Msg = "";
                    if (JsonHelper.parseIrisRtnValue(jo_ret, out err_Msg) != 0)
                    {
                        err = "修改失败：" + err_Msg;
                        return -1;
                    }
                    else
                    {
                        err = "修改成功";
                        return 0;
                    }
                }
                else
                {
                    err = "中心返回符合条数的记录不唯一或者为空,请检查！";
                    return -1;
                }
            }
            else
            {
                err = "查询中心数据出错,请检查！";
                return -1;
            }

        }

        /// <summary>
        /// Updates the ceiling price of the center-directory row selected in dgvDirectoy and shows
        /// the resulting message, whether it succeeded or failed.
        /// </summary>
        private void tsmiUpdateCellingPrice_Click(object sender, EventArgs e)
        {
            string retMsgModify = "";
            if (dgvDirectoy.CurrentRow == null)
            {
                MessageBox.Show("请查询中心目录");
                return;
            }
            int rowIndex = this.dgvDirectoy.CurrentRow.Index;
            JObject jo = new JObject();
            jo.Add("code", this.dgvDirectoy.Rows[rowIndex].Cells["code"].Value.ToString());
            // HisType is the selected radio index plus one, so the first option sends 1, the
            // second 2, and so on.
            jo.Add("HisType", rbgDirecType.SelectedIndex + 1);

            if (updateCellingPrice(jo, out retMsgModify) != 0)
            {
                MessageBox.Show(retMsgModify);
            }
            else
            {
                MessageBox.Show(retMsgModify);
            }
        }

        private void btTripMenu_Click(object sender, EventArgs e)
        {
            // Puts the selected directory type's caption into the export menu item texts before
            // the context menu is shown under the button.
            tsmExportMappedDataByLeft.Text = "导出【" + rbgDirecType_C.Items[rbgDirecType_C.SelectedIndex].ToString() + "】已对照数据";
            uiContextMenuStrip1.Show(((Sunny.UI.UIButton)sender), new Point(0, this.btTripMenu.Height));
            tsmExportNoMappDataByLeft.Text = "导出【" + rbgDirecType_C.Items[rbgDirecType_C.SelectedIndex].ToString() + "】未对照数据";
            uiContextMenuStrip1.Show(((Sunny.UI.UIButton)sender), new Point(0, this.btTripMenu.Height));
        }

        /// <summary>
        /// Exports the mapped data of the type selected in rbgDirecType_C to a file, then opens
        /// that file.
        /// </summary>
        private void tsmExportAllMappedData_Click(object sender, EventArgs e)
        {
            string err;
            if (queryMapeDirectory(1, 1000, out err) != 0)
            {
                MessageBox.Show(err);
            }
            else
            {
                // An empty dtExport produces no file and no message.
                if (dtExport.Rows.Count > 0)
                {
                    string DirectoryType = string.Empty;
                    string Directory_status = "已对照";
                    // DirectoryType stays empty for any index other than 0, 1 or 2, so the file
                    // name then holds "()".
                    switch (rbgDirecType_C.SelectedIndex)
                    {
                        case 0:
                            DirectoryType = "药品";
                            break;
                        case 1:
                            DirectoryType = "诊疗";
                            break;
                        case 2:
                            DirectoryType = "材料";
                            break;
                    }
                    MessageBox.Show(dtExport.Rows.Count.ToString());
                    string date = System.DateTime.Now.ToString("yyyy-MM-dd");
                    // The file name joins the yyyy-MM-dd date, the type in parentheses and the
                    // status text, for example "D:\<date>(诊疗)医保目录已对照信息.xls".
                    string outPath = "D:\\" + date + "(" + DirectoryType + ")医保目录" + Directory_status + "信息.xls";
                    string savedPath = Common.ExportToExcel.DataTabletoCSV(dtExport, outPath);
                    if (savedPath != "")
                    {
                        MessageBox.Show("导出成功,文件保存路径：【" + savedPath + "】");
                        // savedPath is the saved path on success and is opened with its associated
                        // program; an empty savedPath means the export failed.
                        System.Diagnostics.Process.Start(savedPath);
                    }
                    else
                    {
                        MessageBox.Show("导出失败!");
                    }
                }
            }
        }

        private void tsmUploadAllMappedData_Click(object sender, EventArgs e)
        {
            AllUpLoad();
        }

        private void tsmCancelAllUploadedData_Click(object sender, EventArgs e)
        {
            AllCancelUpload();
        }

        /// <summary>
        /// 批量修改所有已对照的项目限价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmUpdateCellPriceOfAllMapped_Click(object sender, EventArgs e)
        {
            // Runs the price-only update over every mapped row.
            updateMappedInsuInfo(updateCellPriceWrapper);
        }

        /// <summary>
        /// 批量修改所有已对照项目的限价与等级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmUpdateAllMapped_Click(object sender, EventArgs e)
        {
            // Runs both the aux-info update and the price update over every mapped row.
            updateMappedInsuInfo(updateAuxAndCellPriceWrapper);
        }
        /// <summary>
        /// Loads every mapping row for the current interface and hospital, calls action once per
        /// row, logs each failure message and shows one summary at the end. A failing row does not
        /// stop the loop; for example, with 10 rows of which 2 fail, the summary reports 10 in
        /// total and 2 errors.
        /// </summary>
        private void updateMappedInsuInfo(Func<JObject, OutParamWrapper, int> action)
        {
            // Both ids are passed through escapeSqlValue before being put inside quotes in the SQL
            // text.
            string strSql = $"select * from HB_MedInsuMapRelation where Interface_Dr='{escapeSqlValue(Global.inf.interfaceDr)}' and Hospital_Dr ='{escapeSqlValue(Global.inf.hospitalDr)}'";
            JObject jo = new JObject();
            jo.Add("sqlStr", strSql);
            JObject jo_result = mIS.QueryMappedData(jo, "查询所有已对照数据");
            // The rows are read from result.data of the reply, which is a different path from the
            // output.data used by the center inquiry.
            DataTable dt = (DataTable)jo_result["result"]["data"].ToObject(typeof(DataTable));
            int errCount = 0;
            int total = 0;
            foreach (DataRow dr in dt.Rows)
            {
                total++;
                JObject jo1 = new JObject();
                jo1.Add("code", dr["InsuCode"].ToString());
                // HisType is passed on as the stored string, while the click handlers pass an int;
                // both are read back through JsonHelper.getDestValue.
                jo1.Add("HisType", dr["HisType"].ToString());
                // A fresh wrapper is made for each row, so a message logged for one row never
                // comes from another row.
                OutParamWrapper outParamWrapper = new OutParamWrapper();
                if (action(jo1, outParamWrapper) != 0)
                {
                    errCount++;
                    Global.writeLog(outParamWrapper.Value);
                }
            }

            if (errCount != 0)
            {
                MessageBox.Show($"总共{total}条数据更新完成，但有{errCount}条更新发生错误！");
            }
            else
            {
                MessageBox.Show("全部数据更新完成");
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal, for example
        /// a'b becomes a''b. Convert.ToString turns a null object into an empty string.
        /// </summary>
        private static string escapeSqlValue(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 更新项目辅助信息和限价的包装方法
        /// </summary>
        /// <param name="jo"></param>
        /// <param name="outParamWrapper"></param>
        /// <returns></returns>
        private int updateAuxAndCellPriceWrapper(JObject jo, OutParamWrapper outParamWrapper)
        {
            // Func cannot declare an out parameter, so each wrapper moves the out string into
            // OutParamWrapper.Value for updateMappedInsuInfo to log.
            string err;
            int ret = updateAuxAndCellPrice(jo, out err);
            outParamWrapper.Value = err;
            return ret;
        }

        /// <summary>
        /// 更新项目限价的签名包装方法
        /// </summary>
        /// <param name="jo"></param>
        /// <param name="outParamWrapper"></param>
        /// <returns></returns>
        private int updateCellPriceWrapper(JObject jo, OutParamWrapper outParamWrapper)
        {
            // Same adaptation as above, for the price-only update.
            string err;
            int ret = updateCellingPrice(jo, out err);
            outParamWrapper.Value = err;
            return ret;
        }

        /// <summary>
        /// 更新项目辅助信息的签名包装
        /// </summary>
        /// <param name="jo"></param>
        /// <param name="outParamWrapper"></param>
        /// <returns></returns>
        private int updateAuxInfoWrapper(JObject jo, OutParamWrapper outParamWrapper)
        {
            // Same adaptation as above, for the aux-info update.
            string err;
            int ret = updateAuxInfo(jo, out err);
            outParamWrapper.Value = err;
            return ret;
        }

        /// <summary>
        /// 同时更新辅助信息与限价
        /// </summary>
        /// <param name="jo"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        private int updateAuxAndCellPrice(JObject jo, out string error)
        {
            // Returns 0, -1 or -2, one step lower for each of the two updates that fails. The
            // price update runs even when the aux update has failed.
            string err = "";
            int ret = 0;
            error = "";
            if (updateAuxInfo(jo, out err) != 0)
            {
                // The aux failure text goes first; if only the price update fails, error starts
                // with ";" because it is appended to an empty string.
                error = "更新目录信息失败" + err;
                ret--;
            }

            // err is reset so the price step's message does not carry over any text from the aux
            // step.
            err = "";
            if (updateCellingPrice(jo, out err) != 0)
            {
                error = error + ";更新限价信息失败" + err;
                ret--;

            }
            return ret;
        }


        /// <summary>
        /// 批量修改所有已对照项目的等级与类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmUpdateLevelTypeOfAllMappedData_Click(object sender, EventArgs e)
        {
            updateMappedInsuInfo(updateAuxInfoWrapper);

        }

        /// <summary>
        /// 单条修改目录信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmSingleUpdateInsuInfo_Click(object sender, EventArgs e)
        {
            // Works only on the HIS grid while the mapped filter is selected, since only mapped
            // rows carry an insurance code.
            if(dgvHISDirectory.CurrentRow == null || !rbMaped.Checked)
            {
                MessageBox.Show("请查询HIS目录对照关系,注意选择已对照！");
                return;
            }

            int rowIndex = this.dgvHISDirectory.CurrentRow.Index;
            // An empty insuCode cell means the HIS item has no linked insurance entry, so there is
            // nothing to update.
            var insuCode = this.dgvHISDirectory.Rows[rowIndex].Cells["insuCode"].Value.ToString();

            if (String.IsNullOrEmpty(insuCode))
            {
                MessageBox.Show("未检测到对应的医保目录，请检查该目录是否已对照！");
                return;
            }

            JObject jo = new JObject();
            jo.Add("code", this.dgvHISDirectory.Rows[rowIndex].Cells["insuCode"].Value.ToString());
            // Here the type comes from rbgDirecType_C, the selector used by the mapping view, not
            // from rbgDirecType used by the center-directory grid.
            jo.Add("HisType", rbgDirecType_C.SelectedIndex + 1);


            
            // err holds both step messages joined, as built by updateAuxAndCellPrice.
            string err;
            //两个都调用
            if (updateAuxAndCellPrice(jo,out err) != 0)
            {
                MessageBox.Show("更新失败" + err);
                return;
            }
            MessageBox.Show("更新成功！");

        }

        /// <summary>
        /// When the selected HIS row already has an insurance code, that code is shown and the name
        /// and approval filters are cleared. Otherwise the filters are built from the row according
        /// to the matching mode.
        /// </summary>
        private void dgvHISDirectory_SelectionChanged(object sender, EventArgs e)
        {
            if (this.dgvHISDirectory.CurrentRow == null)
            {
                return;
            }
            int rowIndex = this.dgvHISDirectory.CurrentRow.Index;
            // A non-empty code takes priority over every matching mode.
            if (this.dgvHISDirectory.Rows[rowIndex].Cells["insuCode"].Value.ToString() != "")
            {
                tbInsuCode.Text = this.dgvHISDirectory.Rows[rowIndex].Cells["insuCode"].Value.ToString();
                tbCenterDirectoryFilter.Text = "";
                tbApprovalNO.Text = "";
            }
            else
            {
                tbInsuCode.Text = "";
                // Name-only mode wraps the item description in %, for example "%Aspirin%".
                if (rbOnlyName.Checked)
                {
                    tbInsuCode.Text = "";
                    tbApprovalNO.Text = "";
                    tbCenterDirectoryFilter.Text = "%" + this.dgvHISDirectory.Rows[rowIndex].Cells["itemDesc"].Value.ToString() + "%";
                }

                // Approval-number-only mode wraps the pprovalNo cell in % and clears the name
                // filter.
                if (rbOnlyApprNO.Checked)
                {
                    tbCenterDirectoryFilter.Text = "";
                    tbInsuCode.Text = "";
                    tbApprovalNO.Text = "%" + this.dgvHISDirectory.Rows[rowIndex].Cells["pprovalNo"].Value.ToString() + "%";
                }

                // Both mode sets both % patterns at once. If no mode is checked, only tbInsuCode
                // is cleared and the other boxes keep their old text.
                if (rbBoth.Checked)
                {
                    tbInsuCode.Text = "";
                    tbCenterDirectoryFilter.Text = "%" + this.dgvHISDirectory.Rows[rowIndex].Cells["itemDesc"].Value.ToString() + "%";
                    tbApprovalNO.Text = "%" + this.dgvHISDirectory.Rows[rowIndex].Cells["pprovalNo"].Value.ToString() + "%";
                }
            }
        }

        private void uiButton2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void tsmExportAllData_Click(object sender, EventArgs e)
        {

        }

        private void dgvHISDirectory_CellClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Writes the mapped rows of the selected type to a file without opening it and without a
        /// message box. The page arguments here differ from those used by the all-mapped export.
        /// </summary>
        private void tsmExportMappedDataByLeft_Click(object sender, EventArgs e)
        {
            string err;
            if (queryMapeDirectory(1, 3000, out err) != 0)
            {
                MessageBox.Show(err);
            }
            else
            {
                if (dtExport.Rows.Count > 0)
                {
                    string DirectoryType = string.Empty;

                    switch (rbgDirecType_C.SelectedIndex)
                    {
                        case 0:
                            DirectoryType = "药品";
                            break;
                        case 1:
                            DirectoryType = "诊疗";
                            break;
                        case 2:
                            DirectoryType = "材料";
                            break;
                    }
                    string date = System.DateTime.Now.ToString("yyyy-MM-dd");
                    string outPath = "D:\\" + date + "(" + DirectoryType + ")医保目录已对照信息.xls";
                    // The returned path is not used here, so success and failure look the same to
                    // the user.
                    Common.ExportToExcel.DataTabletoCSV(dtExport, outPath);
                }
            }
        }

        /// <summary>
        /// 导出未对照数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmExportNoMappDataByLeft_Click(object sender, EventArgs e)
        {
            // Same steps as the mapped export above, but it fills dtExport through
            // queryNoMappDirectory and puts the unmapped label in the file name.
            string err;
            if (queryNoMappDirectory(1, 3000, out err) != 0)
            {
                MessageBox.Show(err);
            }
            else
            {
                if (dtExport.Rows.Count > 0)
                {
                    string DirectoryType = string.Empty;

                    switch (rbgDirecType_C.SelectedIndex)
                    {
                        case 0:
                            DirectoryType = "药品";
                            break;
                        case 1:
                            DirectoryType = "诊疗";
                            break;
                        case 2:
                            DirectoryType = "材料";
                            break;
                    }
                    string date = System.DateTime.Now.ToString("yyyy-MM-dd");
                    string outPath = "D:\\" + date + "(" + DirectoryType + ")医保目录未对照信息.xls";
                    Common.ExportToExcel.DataTabletoCSV(dtExport, outPath);
                }
            }
        }

        /// <summary>
        /// Releases the designer's components container only when called from Dispose, not from a
        /// finalizer, and always passes the call on to the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
