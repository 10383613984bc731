/*
 * Tests the medical directory download and the BasicData maintenance form against the platform,
 * reading the platform tables back with raw SQL through QueryMappedData. Download signs in on
 * every call but fetches the three directory types only once per run, guarded by a static flag,
 * after deleting the YBDLOAD extraction folder. The form test clicks through query, filter,
 * price-cap and level updates, CSV export, and upload and cancel of mappings. Each confirmation
 * box is answered by Cashier before the click that opens it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Forms;
using DordaVik.Variables;
using Xunit;

namespace DordaVik.Tests
{
    public class DirectoryTests
    {
        static bool downloaded;

        /// <summary>Signs in (for the environment) and downloads the three directory types once.</summary>
        static void Download()
        {
            // Sign-in comes before the flag check so that every test has a session even when the
            // download is skipped.
            TestRequests.Invoke(TestRequests.Load("SignIn"));
            if (downloaded) return;
            string extracted = Path.Combine(Environment.CurrentDirectory, "YBDLOAD");
            if (Directory.Exists(extracted)) Directory.Delete(extracted, true);
            foreach (int type in new[] { 0, 1, 2 })
            {
                string err;
                // AutoDownload returns -1 with "已是最新版本" once no newer version is served. Here -1
                // therefore means every served version was imported and the loop ended, not that
                // the download failed.
                Assert.Equal(-1, new MedDirDownloadProcess().AutoDownload(type, new Sunny.UI.UIProcessBar(), out err));
                Assert.Contains("已是最新版本", err);
            }
            downloaded = true;
        }

        static JToken Platform(string sql)
        {
            // Sends the SQL as sqlStr and returns the rows found under result.data in the reply.
            return new MIIrisServices().QueryMappedData(new JObject { ["sqlStr"] = sql }, "test").SelectToken("result.data");
        }

        [Fact]
        public void AutoDownloadImportsEveryServedVersionThenEnds()
        {
            Download();
            // After the download the highest version for type 0 is V20260601001, and the drug row
            // for this code carries that version.
            Assert.Equal("V20260601001", (string)new MIIrisServices().getDirectoryMaxVersionNO(0).SelectToken("result.MaxVersionNO"));
            JToken drugs = Platform("SELECT Code, CeilingPrice, VersionNO FROM HB_CenterDirectory WHERE HisType = 1 ORDER BY Code");
            Assert.Equal(4, drugs.Count());
            Assert.Equal("V20260601001", (string)drugs.First(r => (string)r["Code"] == "XC05XYZ000A001010100009")["VersionNO"]);
        }

        [Fact]
        public void BasicDataOpensAndItsCloseButtonEndsIt()
        {
            // The close button is pressed as soon as the form is visible, and errorCode 0 shows
            // that closing the form ends the request normally.
            Cashier.Operates<BasicData>(f => f.uiButton2.PerformClick());
            JObject reply = TestRequests.Invoke(TestRequests.Load("BasicData"));
            Assert.Equal(0, (int)reply["errorCode"]);
        }

        [Theory]
        [InlineData("XC01EXPIRED000000000001", -1, "不唯一或者为空")]   // no current row
        [InlineData("XC08CAC122A001010101234", 0, "修改成功")]          // exactly one
        [InlineData("XC10BAA056A001010100001", -1, "不唯一或者为空")]   // several
        public void AuxInfoUpdateNeedsExactlyOneCurrentCentreRow(string code, int expected, string message)
        {
            Download();
            using (BasicData form = new BasicData())
            {
                object[] args = { new JObject { ["code"] = code, ["HisType"] = 1 }, null };
                // updateAuxInfo is private, so it is called through reflection. args[1] is its out
                // parameter and holds the message after the call.
                Assert.Equal(expected, (int)typeof(BasicData).GetMethod("updateAuxInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args));
                Assert.Contains(message, (string)args[1]);
            }
        }

        [Fact]
        public void FormQueriesFiltersUpdatesExportsAndUploads()
        {
            Download();
            using (BasicData form = new BasicData())
            {
                form.Show();
                form.btnQueryHis.PerformClick();
                // With no filter, the HIS query lists exactly these two codes in this order.
                Assert.Equal(new[] { "H-XY001", "H-XY009" }, form.dgvHISDirectory.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["code"].Value.ToString()).ToArray());

                form.rbNoMaped.Checked = true;
                form.btnQueryHis.PerformClick();
                // Choosing unmapped items and querying fills the centre filter with a %-wrapped
                // LIKE pattern built from the listed item.
                Assert.Equal("%盐酸二甲双胍片%", form.tbCenterDirectoryFilter.Text);
                form.btnQueryCenter.PerformClick();
                Assert.Equal(2, form.dgvDirectoy.Rows.Count);

                // Price cap of the selected centre row (1318) into the platform directory.
                form.tbInsuCode.Text = "XC05XYZ000A001010100009";
                form.tbCenterDirectoryFilter.Text = "";
                form.btnQueryCenter.PerformClick();
                // The message box is answered before the click because the click does not return
                // until the box is closed.
                Cashier.AnswersMessageBox(DialogResult.OK);
                form.tsmiUpdateCellingPrice.PerformClick();
                // CeilingPrice reads 3.0 for this code after the update.
                Assert.Equal(3.0, (double)Platform("SELECT CeilingPrice FROM HB_CenterDirectory WHERE Code = 'XC05XYZ000A001010100009'")[0]["CeilingPrice"]);

                // Batch update of every mapped item's level and type (1312).
                Cashier.AnswersMessageBox(DialogResult.OK);
                form.tsmUpdateLevelTypeOfAllMappedData.PerformClick();
                Assert.Equal("02", (string)Platform("SELECT ChargeItemLevel FROM HB_CenterDirectory WHERE Code = '001109000010000-110900001'")[0]["ChargeItemLevel"]);

                // Export of the mapped drugs (under MONO_IOMAP "D:\\" is a folder "D:" here).
                form.rbMaped.Checked = true;
                // The file name carries today's date. It is deleted first so that a file left by
                // an earlier run cannot pass the check.
                string csv = Path.Combine(Environment.CurrentDirectory, "D:", DateTime.Now.ToString("yyyy-MM-dd") + "(药品)医保目录已对照信息.csv");
                File.Delete(csv);
                // The box that appears during the export is answered No, and the CSV must exist
                // regardless.
                Cashier.AnswersMessageBox(DialogResult.No);
                form.tsmExportMappedDataByLeft.PerformClick();
                string text = File.ReadAllText(csv);
                Assert.Contains("H-XY001", text);
                Assert.Contains("XC05XYZ000A001010100009", text);

                // Upload (3301) and cancel (3302) of every mapping.
                Cashier.AnswersMessageBox(DialogResult.OK);
                form.tsmUploadAllMappedData.PerformClick();
                // Five mappings carry UploadFlag 1 after the upload, and none do after the cancel.
                Assert.Equal(5, (long)Platform("SELECT COUNT(*) AS n FROM HB_MedInsuMapRelation WHERE UploadFlag = 1")[0]["n"]);
                Cashier.AnswersMessageBox(DialogResult.OK);
                form.tsmCancelAllUploadedData.PerformClick();
                Assert.Equal(0, (long)Platform("SELECT COUNT(*) AS n FROM HB_MedInsuMapRelation WHERE UploadFlag = 1")[0]["n"]);

                // The menu item is checked for its drug-type label even though mapped items are
                // now selected.
                form.btTripMenu.PerformClick();
                Assert.Equal("导出【药品】未对照数据", form.tsmExportNoMappDataByLeft.Text);
            }
        }
    }
}
