/*
 * Covers shared helpers outside the visit flow. These are the grid layouts and width adaptation of
 * GridViewSetter, the three CSV exporters, ExpressionEvaluator's converters and global variables,
 * the DLL invoke centre, batched self-pay fee upload, the HIS-info parsers of HisMainBusiness, and
 * trade 1161. Tests that touch the card library first pick a sample card with
 * TestRequests.UseCard. Several read back state the library leaves in Global, such as Global.pat,
 * Global.ssmp, Global.Set and Global.operationType.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Common;
using DordaVik.Entity;
using DordaVik.Forms;
using DordaVik.Forms.Setters.ToPutOnRecord;
using DordaVik.Helper;
using DordaVik.Variables;
using Xunit;

namespace DordaVik.Tests
{
    public class PublicCallTests
    {
        [Fact]
        public void GridLayoutsAddTheirBoundColumnsAndWidthsAdapt()
        {
            GridViewSetter setter = new GridViewSetter();
            using (Form form = new Form { Width = 800 })
            {
                DataGridView dgv = new DataGridView { Dock = DockStyle.Fill };
                form.Controls.Add(dgv);
                // After each layout call the grid holds that layout's columns: 23 for the first,
                // with certno third, and 17 for the trauma layout, where AgnterCertNo is found by
                // name.
                setter.SetHeaderTextOfResult1(dgv);
                Assert.Equal(23, dgv.Columns.Count);
                Assert.Equal("certno", dgv.Columns[2].DataPropertyName);
                setter.SetHeaderTextOfApplyResult1(dgv);
                Assert.Equal("PersonnelNO", dgv.Columns[0].DataPropertyName);
                setter.SetHeaderTextOfTraumaApplyResult(dgv);
                Assert.Equal(17, dgv.Columns.Count);
                Assert.Equal("证件号码", dgv.Columns["AgnterCertNo"].HeaderText);

                // The form is shown so the docked grid has a real width before the widths are
                // adapted.
                form.Show();
                DataTable dt = new DataTable();
                // One table column per DataPropertyName and one row of the same text, so every
                // grid column binds to data.
                foreach (DataGridViewColumn column in dgv.Columns) dt.Columns.Add(column.DataPropertyName);
                dt.Rows.Add(dt.Columns.Cast<DataColumn>().Select(c => (object)"值").ToArray());
                dgv.DataSource = dt;
                setter.DatagridviewColumnWidthAdaptation(dgv);
                Assert.Equal(17, dgv.Columns.Count);
                int width = dgv.Columns.Cast<DataGridViewColumn>().Sum(c => c.Width);
                // Adaptation must keep all 17 columns. The expected mode is DisplayedCells when
                // the summed column widths exceed the grid's width, and Fill otherwise.
                Assert.Equal(width > dgv.Width ? DataGridViewAutoSizeColumnsMode.DisplayedCells : DataGridViewAutoSizeColumnsMode.Fill, dgv.AutoSizeColumnsMode);
            }
        }

        [Theory]
        [InlineData("Batch")]
        [InlineData("BatchOptimized")]
        [InlineData("BatchAsync")]
        public async Task BatchExportsWriteOneBomMappedHeadersAndQuotedValues(string exporter)
        {
            // The rows cover a value with a comma and quotes, an 18-digit ID number, an empty ID
            // and a number with a thousands comma.
            DataTable dt = new DataTable();
            dt.Columns.Add("PatientName");
            dt.Columns.Add("PsnCertNO");
            dt.Columns.Add("Sumamt");
            dt.Columns.Add("Memo");
            dt.Rows.Add("张三", "321202198503150011", "670.5", "复查, 带\"药\"");
            dt.Rows.Add("李四", "321203196006200022", "108", "");
            dt.Rows.Add("钱七", "", "1,000", "");
            string file = Path.Combine(Path.GetTempPath(), "export-" + exporter + ".xls");
            // The message box is pre-answered No. CallEnded is called by hand afterwards, because
            // the export does not go through TestRequests.Invoke.
            Cashier.AnswersMessageBox(DialogResult.No);
            // Each exporter is given an .xls path but must return a .csv path.
            string written = exporter == "Batch" ? ExportToExcel.DataTabletoCSV_Batch(dt, file, 1)
                : exporter == "BatchOptimized" ? ExportToExcel.DataTabletoCSV_BatchOptimized(dt, file, 1)
                : await ExportToExcel.DataTabletoCSV_BatchAsync(dt, file, 1);
            Cashier.CallEnded();

            Assert.EndsWith(".csv", written);
            byte[] bytes = File.ReadAllBytes(written);
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, bytes.Take(3).ToArray());
            // The file must start with exactly one UTF-8 byte order mark, so the fourth byte must
            // not start a second one.
            Assert.NotEqual(0xEF, bytes[3]);
            string[] lines = Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            // PatientName and PsnCertNO come out under mapped Chinese headers, while unmapped
            // columns keep their names.
            Assert.Equal("姓名,身份证号,Sumamt,Memo", lines[0]);
            // A non-empty ID number is quoted with a leading tab. A value containing a comma or
            // quote is quoted with inner quotes doubled, so 带"药" becomes 带""药"". Empty values stay
            // bare.
            Assert.Equal("张三,\"\t321202198503150011\",670.5,\"复查, 带\"\"药\"\"\"", lines[1]);
            Assert.Equal("李四,\"\t321203196006200022\",108,", lines[2]);
            Assert.Equal("钱七,,\"1,000\",", lines[3]);
        }

        [Fact]
        public void ExpressionConvertersAndGlobalVariables()
        {
            // A null converts to an empty string, and LongToDate reads Unix-epoch milliseconds in
            // local time. ShortDate keeps the date part, and NoSplitDate turns yyyy-MM-dd HH:mm:ss
            // into yyyyMMddHHmmss.
            Assert.Equal("", ExpressionEvaluator.ConvertToString(null));
            Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(1765700000000).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"), ExpressionEvaluator.LongToDate(1765700000000));
            Assert.Equal("2026-12-14", ExpressionEvaluator.ShortDate("2026-12-14 10:11:12"));
            Assert.Equal("20261214101112", ExpressionEvaluator.NoSplitDate("2026-12-14 10:11:12"));

            Global.pat = new Patients { name = "张三", adm_Dr = 1001, insuplc_admdvs = "321202" };
            // SaveToExpand stores the key in Global.pat.joExpContent. The call with a null key
            // adds nothing, so exactly one entry remains.
            ExpressionEvaluator.SaveToExpand("trum_flag", 1);
            ExpressionEvaluator.SaveToExpand(null, 2);
            Assert.Equal(1, (int)Global.pat.joExpContent["trum_flag"]);
            Assert.Single(Global.pat.joExpContent);

            // Global_ names read patient fields. Global_insuorg is derived from insuplc_admdvs,
            // here 321202 giving 321200. Unknown names and names without the Global_ prefix give
            // an empty string.
            Assert.Equal("张三", ExpressionEvaluator.GlobaVariables("Global_name"));
            Assert.Equal("1001", ExpressionEvaluator.GlobaVariables("Global_admid"));
            Assert.Equal("321202", ExpressionEvaluator.GlobaVariables("Global_insuplc"));
            Assert.Equal("321200", ExpressionEvaluator.GlobaVariables("Global_insuorg"));
            Assert.Equal("", ExpressionEvaluator.GlobaVariables("Global_unknown"));
            Assert.Equal("", ExpressionEvaluator.GlobaVariables("name"));
        }

        [Fact]
        public void DllCenterCallsTheCardLibrary()
        {
            TestRequests.UseCard("zhangsan");
            // InvokeDllCenter answers from whatever sample card CARD_FILE names. After Init
            // returns 0, trade 1101 gives the person on zhangsan's card but -1 on wangwu's.
            IInvokeCenter center = new InvokeDllCenter();
            string msg = "", output = "";
            Assert.Equal(0, center.Init(ref msg));
            Assert.Equal(0, center.BusinessExt("{\"infno\":\"1101\"}", ref output));
            Assert.Equal("张三", (string)JObject.Parse(output).SelectToken("output.psn_name"));
            TestRequests.UseCard("wangwu");
            Assert.Equal(-1, center.BusinessExt("{\"infno\":\"1101\"}", ref output));
        }

        [Fact]
        public void SelfPayFeesGoInBatchesAndARefusalStops()
        {
            TestRequests.Invoke(TestRequests.Load("SignIn"));
            // Ticks make the visit ID new on each run, so the first upload's serial numbers are
            // unknown to the centre.
            string run = DateTime.Now.Ticks.ToString();
            JArray fees = new JArray(Enumerable.Range(1, 25).Select(i => new JObject { ["fixmedins_mdtrt_id"] = run, ["feedetl_sn"] = i.ToString(), ["det_item_fee_sumamt"] = 1 }));
            string msg;
            Assert.Equal(0, new HisMainBusiness().uploadFeeToCenterSelfPay(TradeEnum.SelfPayFeeUpload, 10, fees, out msg));
            // Sending the same serial numbers again makes the centre refuse with a
            // duplicate-serial message, and the upload returns -1.
            Assert.Equal(-1, new HisMainBusiness().uploadFeeToCenterSelfPay(TradeEnum.SelfPayFeeUpload, 10, fees, out msg));
            Assert.Contains("流水号重复", msg);
        }

        [Fact]
        public void HisInfoCasesFillThePatientAndTheSettings()
        {
            // One request feeds every case: params give admission, bill and card type, and
            // insuAdmObj gives visit, stay and identity fields.
            JObject request = JObject.Parse("{\"operationType\":\"SSM\",\"params\":[{\"admID\":\"1002\",\"recordID\":\"R1\",\"billID\":\"B1\",\"cardType\":\"03\"}],\"insuAdmObj\":{\"psn_no\":\"P1\",\"mdtrt_id\":\"M1\",\"inDays\":\"7\",\"admDateTime\":\"2026-12-01 09:00:00\",\"disDateTime\":\"\",\"certno\":\"321202198503150011\",\"psn_name\":\"张三\"}}");
            HisMainBusiness hBus = new HisMainBusiness();
            Patients pat;
            // OPReg fills adm_Dr and billID from params and sets Global.ssmp.cardType and
            // Global.operationType.
            hBus.GetSelfServiceMachineInfo("OPReg", request, out pat);
            Assert.Equal(1002, pat.adm_Dr);
            Assert.Equal("B1", pat.billID);
            Assert.Equal("03", Global.ssmp.cardType);
            Assert.Equal("SSM", Global.operationType);
            // IPSettl takes mdtrtID from insuAdmObj and puts inDays, admission time and an empty
            // discharge time into Global.Set.
            hBus.GetSelfServiceMachineInfo("IPSettl", request, out pat);
            Assert.Equal("M1", pat.mdtrtID);
            Assert.Equal(7, Global.Set.hospitalizationsDays);
            Assert.Equal("2026-12-01 09:00:00", Global.Set.hisAdmTime);
            Assert.Equal("", Global.Set.hisDischargeTime);
            hBus.GetSelfServiceMachineInfo("GetPatientInfo", request, out pat);
            Assert.Equal("SSM-GetPatientInfo", Global.operationType);

            // For HistoryPrescription, GetAgentFunHisInfo fills certNO and name from insuAdmObj.
            hBus.GetAgentFunHisInfo("HistoryPrescription", request, out pat);
            Assert.Equal("321202198503150011", pat.certNO);
            Assert.Equal("张三", pat.name);
        }

        [Fact]
        public void Trade1161ReadsTheCardLastIdentifiedAtThisTerminal()
        {
            TestRequests.UseCard("zhangsan");
            Cashier.Answers<ChooseCard>(f => f.cbCardType.SelectedIndex = 2);
            TestRequests.Invoke(TestRequests.Load("ReadCard"));
            // The stored card number is blanked, so trade1161 must both return the person and
            // refill Global.pat.card.NO.
            Global.pat.card.NO = "";
            string output;
            Assert.Equal(0, new ReadCardProcess().trade1161(out output));
            Assert.Equal("32120000000001", (string)JObject.Parse(output).SelectToken("output.baseinfo.psn_no"));
            Assert.Equal("A32120001", Global.pat.card.NO);
        }
    }
}
