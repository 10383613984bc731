/*
 * Settles outpatient visits of admission 1003 and calls SettleBillPrint. The test checks that a
 * single settlement prints straight away and that two settlements open the SettlementBillPrint
 * dialog instead. The printed output is read back from the PDF that cups-pdf writes under
 * $HOME/PDF, converted with pdftotext, and searched for the settlement id and amounts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using DordaVik.Forms;
using Xunit;

namespace DordaVik.Tests
{
    public class BillPrintTests
    {
        /// <summary>Settles an outpatient visit of admission 1003 (M2 to M5); returns the setlinfo.</summary>
        static JObject SettleOutpatient()
        {
            // The M5 request takes the pre-settlement reply as its insuAdmObj, so registration,
            // fees and pre-settlement must run first.
            JObject pre = OutpatientTests.FeesAndPreSettlement(OutpatientTests.Register("wangwu", "1003"));
            JObject request = TestRequests.Load("M5");
            request["params"][0]["admID"] = "1003";
            request["insuAdmObj"] = pre;
            return (JObject)TestRequests.Invoke(request).SelectToken("result.output.setlinfo");
        }

        static JObject Print()
        {
            JObject request = TestRequests.Load("SettleBillPrint");
            request["insuAdmObj"]["admID"] = "1003";
            return TestRequests.Invoke(request);
        }

        /// <summary>The text of the first PDF that cups-pdf writes after the given time.</summary>
        static string PrintedText(DateTime after)
        {
            string dir = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "/root", "PDF");
            for (int i = 0; i < 100; i++)
            {
                // Only PDFs newer than the given time count, and the earliest of those is taken,
                // so files from earlier runs are ignored. The loop polls 100 times at 200 ms,
                // about 20 seconds, and gives an empty string if no PDF appears.
                FileInfo pdf = Directory.Exists(dir) ? new DirectoryInfo(dir).GetFiles("*.pdf").Where(f => f.LastWriteTime > after).OrderBy(f => f.LastWriteTime).FirstOrDefault() : null;
                if (pdf != null && pdf.Length > 0)
                {
                    // A file that is already non-empty may still be being written, so the code
                    // waits half a second before converting it.
                    Thread.Sleep(500);
                    Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf.FullName + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
                    string text = pdftotext.StandardOutput.ReadToEnd();
                    pdftotext.WaitForExit();
                    return text;
                }
                Thread.Sleep(200);
            }
            return "";
        }

        [Fact]
        public void OneSettlementPrintsAtOnceAndSeveralOpenTheDialog()
        {
            JObject setlinfo = SettleOutpatient();
            // One second is subtracted so that a PDF written within a second of this moment still
            // counts as newer.
            DateTime before = DateTime.Now.AddSeconds(-1);
            Assert.Equal(0, (int)Print()["errorCode"]);
            string text = PrintedText(before);
            Assert.Contains((string)setlinfo["setl_id"], text);
            // Amounts are matched in two-decimal form, so 670 is looked for as 670.00.
            Assert.Contains(((double)setlinfo["medfee_sumamt"]).ToString("0.00"), text);
            Assert.Contains(((double)setlinfo["fund_pay_sumamt"]).ToString("0.00"), text);

            SettleOutpatient();
            int rows = 0;
            // With a second settlement on the same admission the dialog opens instead. Its grid
            // row count is read and the dialog is cancelled, and the call still returns errorCode
            // 0.
            Cashier.Answers<SettlementBillPrint>(f => rows = f.dgvSettlRecord.Rows.Count, confirm: false);
            Assert.Equal(0, (int)Print()["errorCode"]);
            Assert.Equal(2, rows);
        }
    }
}
