/*
 * Sends PreAndInProcessAnalysis requests through TestRequests while Cashier answers the analysis
 * dialog. The tests check four cases: a confirmed warning carries the cashier's disposal back and
 * is then spent, a refusal or an empty result stops the analysis, and an admission with no
 * warnings passes. The last test switches isOpenAnalysis on in INSUConfigure.ini so that an
 * inpatient fee upload (Z3) shows the same dialog, and a finally block puts the file back before
 * the fees and the registration are cancelled.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Forms;
using DordaVik.Variables;
using Xunit;

namespace DordaVik.Tests
{
    public class AnalysisTests
    {
        /// <summary>
        /// Loads the saved request and overwrites only the admission and trig_scen. The tests pass
        /// "2" for the checked case and "" for the in-process case, whose reply is only checked for
        /// errorCode 0.
        /// </summary>
        static JObject Analysis(string admID, string trigScen)
        {
            JObject request = TestRequests.Load("PreAndInProcessAnalysis");
            request["insuAdmObj"]["admID"] = admID;
            request["params"][0]["trig_scen"] = trigScen;
            return request;
        }

        [Fact]
        public void ConfirmedWarningIsFedBackWithItsId()
        {
            PreAndInProcessAnalysisForm shown = null;
            // The answer is registered before Invoke because Invoke does not return until the
            // dialog is closed. The callback keeps the form so that its JrID can be read after the
            // call.
            Cashier.Answers<PreAndInProcessAnalysisForm>(f => { shown = f; f.tbDspoWayRea.Text = "病情需要"; });
            JObject reply = TestRequests.Invoke(Analysis("1001", "2"));
            Assert.Equal(0, (int)reply["errorCode"]);
            Assert.StartsWith("JR", shown.JrID);
            // After the dialog is confirmed, the disposal way "1" and the typed reason are left in
            // the shared Global.Set.
            Assert.Equal("1", Global.Set.dspoWay);
            Assert.Equal("病情需要", Global.Set.dspoWayRea);
            // 3103 has marked it handled, so it cannot be fed back again.
            string msg;
            // Feeding back the same JrID a second time returns -1, and msg says no pending warning
            // was found.
            Assert.Equal(-1, new HisMainBusiness().PreAnalysisFeedBack("3101", shown.JrID, out msg));
            Assert.Contains("未查询到待处理的警示信息", msg);

            // The in-process check only reports its warnings.
            Assert.Equal(0, (int)TestRequests.Invoke(Analysis("1001", ""))["errorCode"]);
        }

        [Fact]
        public void WarningTheCashierRefusesStopsTheAnalysis()
        {
            Cashier.Answers<PreAndInProcessAnalysisForm>(confirm: false);
            JObject reply = TestRequests.Invoke(Analysis("1001", "2"));
            Assert.Equal(-1, (int)reply["errorCode"]);
            Assert.Contains("操作员取消", (string)reply["errorMessage"]);
        }

        [Fact]
        public void EmptyResultIsRefusedAndNoWarningPasses()
        {
            // Admission 1009 gives an empty analysis result, which is refused. Admission 1002
            // gives no warnings, so no dialog answer is registered and the call passes.
            JObject empty = TestRequests.Invoke(Analysis("1009", "2"));
            Assert.Contains("事前事中审核不通过", (string)empty["errorMessage"]);
            Assert.Equal("事前事中分析通过", (string)TestRequests.Invoke(Analysis("1002", "2"))["errorMessage"]);
        }

        [Fact]
        public void WithAnalysisOnTheInpatientFeeUploadGoesOnOnceTheWarningIsConfirmed()
        {
            string ini = Path.Combine(Global.curEvt.path ?? "", "INSUConfigure.ini");
            JObject adm = TestRequests.AdmitInpatient("zhangsan", "1001");
            // The original text is kept so that the finally block can restore the switch even when
            // an assertion fails, which keeps analysis off for other tests.
            string original = File.ReadAllText(ini);
            File.WriteAllText(ini, original.Replace("isOpenAnalysis=0", "isOpenAnalysis=1"));
            try
            {
                bool shown = false;
                // Only whether the dialog appeared is checked. The default confirm closes it so
                // the upload can go on.
                Cashier.Answers<PreAndInProcessAnalysisForm>(f => shown = true);
                JObject uploaded = TestRequests.Invoke(TestRequests.For("Z3", adm));
                Assert.True(shown);
                Assert.Equal("住院费用上传成功", (string)uploaded["errorMessage"]);
            }
            finally
            {
                File.WriteAllText(ini, original);
            }
            // Z3C is not asserted. Z2C is refused while fees remain uploaded, so its errorCode 0
            // shows that both cancels went through.
            TestRequests.Invoke(TestRequests.For("Z3C", adm));
            Assert.Equal(0, (int)TestRequests.Invoke(TestRequests.For("Z2C", adm))["errorCode"]);
        }
    }
}
