/*
 * Lets a user list local HIS directory items by category and mapping state, query and download the
 * insurance center's directory, and push or withdraw all mappings. HIS items come from mIS into
 * dtExport, which the left grid shows. Center calls go through cBus with a JObject wrapping a data
 * object and are checked by JsonHelper.parseCenterRtnValue, where 0 means success.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Entity;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik.Forms
{
    /// <summary>
    /// 医保目录下载、查询与对照维护
    /// </summary>
    public partial class BasicData
    {
        /// <summary>
        /// 右侧目录类别（rbgDirecType）对应的目录类别编码：药品、诊疗、材料
        /// </summary>
        private static readonly string[] listTypes = { "101", "201", "301" };

        /// <summary>
        /// cBus sends center transactions, mIS reads and updates the local HIS directory, and
        /// dtExport holds the latest HIS query result.
        /// </summary>
        private CenterBusiness cBus = new CenterBusiness();
        private MIIrisServices mIS = new MIIrisServices();
        private DataTable dtExport = new DataTable();

        public BasicData()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 中心目录查询入参：15 目录信息查询（1312），18 限价查询（1318）；编码取自 tbDirectoryCode，编码为空时按名称过滤
        /// </summary>
        private dynamic GetInput(int funType, out TradeEnum trade)
        {
            // funType 18 selects the price cap query 1318, and every other value selects the
            // directory query 1312.
            trade = funType == 18 ? TradeEnum.PriceCapQuery : TradeEnum.DirectoryInfoQuery;
            JObject data = new JObject();
            data.Add("query_date", DateTime.Now.ToString("yyyy-MM-dd"));
            data.Add("fixmedins_code", Global.inf.hospitalNO);
            data.Add("hilist_code", tbDirectoryCode.Text.Trim());
            data.Add("hilist_name", tbCenterDirectoryFilter.Text.Trim());
            // Math.Max maps an unselected group (-1) to index 0, so the list type falls back to
            // 101.
            data.Add("list_type", listTypes[Math.Max(rbgDirecType.SelectedIndex, 0)]);
            data.Add("insuplc_admdvs", Global.inf.areaCode);
            data.Add("page_num", 1);
            data.Add("page_size", 100);
            JObject input = new JObject();
            input.Add("data", data);
            return input;
        }

        /// <summary>
        /// 左侧所选类别的已对照 HIS 项目
        /// </summary>
        private int queryMapeDirectory(int page, int pageSize, out string err)
        {
            return queryHisDirectory(true, page, pageSize, out err);
        }

        /// <summary>
        /// 左侧所选类别的未对照 HIS 项目
        /// </summary>
        private int queryNoMappDirectory(int page, int pageSize, out string err)
        {
            return queryHisDirectory(false, page, pageSize, out err);
        }

        private int queryHisDirectory(bool mapped, int page, int pageSize, out string err)
        {
            err = "";
            try
            {
                // The left radio group's index 0..2 becomes HIS type 1..3. On an exception,
                // dtExport keeps its previous table and the message is returned with -1.
                dtExport = mIS.queryHisDirectory(rbgDirecType_C.SelectedIndex + 1, mapped, page, pageSize);
                return 0;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// 上传全部未上传的对照关系（3301）
        /// </summary>
        private void AllUpLoad()
        {
            transferMappings(TradeEnum.MappingUpload, "0", 1, "上传");
        }

        /// <summary>
        /// 撤销全部已上传的对照关系（3302）
        /// </summary>
        private void AllCancelUpload()
        {
            transferMappings(TradeEnum.MappingCancel, "1", 0, "撤销");
        }

        private void transferMappings(TradeEnum trade, string fromFlag, int toFlag, string action)
        {
            int done = 0, failed = 0;
            // This read passes type 0 with a single page of up to 10000 mapped rows, so rows
            // beyond that page are not visited.
            foreach (DataRow dr in mIS.queryHisDirectory(0, true, 1, 10000).Rows)
            {
                // Upload takes rows flagged "0" and sets them to 1, while cancel takes rows
                // flagged "1" and sets them to 0. Running either twice therefore does not resend
                // rows already moved.
                if (getDataRowValue(dr, "UploadFlag") != fromFlag) continue;
                JObject data = new JObject();
                data.Add("fixmedins_code", Global.inf.hospitalNO);
                data.Add("fixmedins_hilist_id", getDataRowValue(dr, "code"));
                data.Add("fixmedins_hilist_name", getDataRowValue(dr, "itemDesc"));
                // HisType 1, 2 or 3 picks 101, 201 or 301. An empty or other value throws and ends
                // the whole loop before the summary message.
                data.Add("list_type", listTypes[int.Parse(getDataRowValue(dr, "HisType")) - 1]);
                data.Add("med_list_codg", getDataRowValue(dr, "insuCode"));
                data.Add("begndate", DateTime.Today.ToString("yyyy-MM-dd"));
                data.Add("enddate", "2099-12-31");
                data.Add("aprvno", getDataRowValue(dr, "pprovalNo"));
                JObject input = new JObject();
                input.Add("data", data);
                string err;
                // Because of &&, the local flag changes only after the center returns success. If
                // the flag update then fails, the row counts as failed and err carries the local
                // error.
                if (JsonHelper.parseCenterRtnValue(cBus.InvokeMedicalInsuranceInquiry(trade, input), out err) == 0
                    && mIS.setMapUploadFlag(getDataRowValue(dr, "ID"), toFlag, out err) == 0)
                {
                    done++;
                }
                else
                {
                    failed++;
                    Global.writeLog("对照" + action + "失败：" + getDataRowValue(dr, "code") + " " + err);
                }
            }
            MessageBox.Show("对照" + action + "完成：成功" + done + "条，失败" + failed + "条");
        }

        private string getDataRowValue(DataRow dr, string columnName)
        {
            if (!dr.Table.Columns.Contains(columnName) || dr[columnName] == DBNull.Value) return "";
            return dr[columnName].ToString();
        }

        private void btnQueryHis_Click(object sender, EventArgs e)
        {
            string err;
            if ((rbMaped.Checked ? queryMapeDirectory(1, 3000, out err) : queryNoMappDirectory(1, 3000, out err)) != 0)
            {
                MessageBox.Show(err);
                return;
            }
            dgvHISDirectory.DataSource = dtExport;
        }

        private void btnQueryCenter_Click(object sender, EventArgs e)
        {
            // GetInput reads the code from the read-only tbDirectoryCode, so the typed code is
            // copied there first.
            tbDirectoryCode.Text = tbInsuCode.Text;
            TradeEnum trade;
            dynamic input = GetInput(15, out trade);
            JObject result = cBus.InvokeMedicalInsuranceInquiry(trade, input);
            string err;
            if (JsonHelper.parseCenterRtnValue(result, out err) != 0)
            {
                MessageBox.Show("查询中心目录失败：" + err);
                return;
            }
            // output.data becomes a DataTable. The grid does not auto-generate columns, so only
            // the fields bound to its seven designer columns appear.
            dgvDirectoy.DataSource = (DataTable)result["output"]["data"].ToObject(typeof(DataTable));
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            string err;
            new MedDirDownloadProcess().AutoDownload(rbgDirecType.SelectedIndex, uiProcessBar1, out err);
            // The message is shown whether or not the download reported an error.
            MessageBox.Show("目录下载结束：" + err);
        }
    }
}
