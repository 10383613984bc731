/*
 * Drives outpatient visits end to end through TestRequests. Register reads a sample card, answers
 * the card, insurance-record and registration dialogs, and sends M2. FeesAndPreSettlement uploads
 * fees with M3 and then sends M4, carrying the M2 reply as insuAdmObj. The facts chain these with
 * M5 or M3C and compare replies with rows read back from platform tables through PlatformRows.
 * Dialog answers are set up before each Invoke, because every Invoke ends with Cashier.CallEnded.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Forms;
using DordaVik.Variables;
using Xunit;

namespace DordaVik.Tests
{
    public class OutpatientTests
    {
        /// <summary>M2 with the person's social security card, choosing insurance record insuRow.</summary>
        internal static JObject Register(string card, string admID, string hospitalDr = "1", int insuRow = 0)
        {
            TestRequests.UseCard(card);
            // Index 2 of cbCardType is the social security card, matching the summary; the
            // ReadCardTests theory maps indexes 0 to 3 to media 01 to 04.
            Cashier.Answers<ChooseCard>(f => f.cbCardType.SelectedIndex = 2);
            // insuRow picks the insurance grid row made current, so a person with several records
            // can be registered under the second one (insuRow 1), as one theory case does.
            Cashier.Answers<PatientInsuInfo>(f => f.dgvInsuInfo.CurrentCell = f.dgvInsuInfo.Rows[insuRow].Cells[0]);
            Cashier.Answers<OutpatientRegistration>();
            JObject request = TestRequests.Load("M2");
            // The loaded M2 template is patched with the HIS admission ID and the hospital code,
            // which the med_type theory varies.
            request["params"][0]["admID"] = admID;
            request["interfaceinfo"]["HospitalDr"] = hospitalDr;
            return TestRequests.Invoke(request);
        }

        /// <summary>
        /// Uploads fees with M3, which must return errorCode 0, then pre-settles with M4.
        /// registered must be the M2 reply, since M4 takes it as insuAdmObj, and the M4 reply is
        /// returned for M5 or TestProcess.
        /// </summary>
        internal static JObject FeesAndPreSettlement(JObject registered)
        {
            Assert.Equal(0, (int)TestRequests.Invoke(TestRequests.Load("M3"))["errorCode"]);
            Cashier.Answers<SettlementForm>();
            JObject request = TestRequests.Load("M4");
            request["insuAdmObj"] = registered;
            return TestRequests.Invoke(request);
        }

        /// <summary>
        /// Gets every row of a platform table for one visit by sending a SQL string to
        /// QuerySettlementInfo and taking result.data as an array.
        /// </summary>
        static JArray PlatformRows(string table, string mdtrtId)
        {
            JObject query = new JObject { ["sqlStr"] = "SELECT * FROM " + table + " WHERE MdtrtID = '" + mdtrtId + "'" };
            return (JArray)new MIIrisServices().QuerySettlementInfo(query).SelectToken("result.data");
        }

        [Fact]
        public void OutpatientVisitIsRegisteredChargedAndSettled()
        {
            JObject registered = Register("lisi", "1002");
            // The mdtrt_id from the M2 reply keys every later platform lookup in this test.
            string mdtrtId = (string)registered.SelectToken("mdtrtinfo.mdtrt_id");
            Assert.StartsWith("MZ", mdtrtId);
            Assert.Equal("M03900", (string)registered.SelectToken("mdtrtinfo.dise_codg"));

            JObject pre = FeesAndPreSettlement(registered);
            Assert.Equal(108.0, (double)pre.SelectToken("setlinfo.medfee_sumamt"));

            JObject request = TestRequests.Load("M5");
            request["insuAdmObj"] = pre;
            JObject settled = TestRequests.Invoke(request);
            Assert.Equal("结算成功", (string)settled["errorMessage"]);
            JObject setlinfo = (JObject)settled.SelectToken("result.output.setlinfo");
            // The fund, account and cash parts must add up to the 108.0 total within two decimal
            // places.
            Assert.Equal(108.0, (double)setlinfo["fund_pay_sumamt"] + (double)setlinfo["acct_pay"] + (double)setlinfo["psn_cash_pay"], 2);
            // The settlement ID returned by the centre must equal the one stored in
            // BS_MedInsuSettlement for this visit.
            Assert.Equal((string)setlinfo["setl_id"], (string)PlatformRows("BS_MedInsuSettlement", mdtrtId)[0]["SettlementID"]);
        }

        [Fact]
        public void M3CRemovesTheUploadedFeesAtCentreAndPlatform()
        {
            JObject registered = Register("lisi", "1002");
            string mdtrtId = (string)registered.SelectToken("mdtrtinfo.mdtrt_id");
            Assert.Equal(0, (int)TestRequests.Invoke(TestRequests.Load("M3"))["errorCode"]);
            // After M3 the platform holds two fee detail rows for this visit.
            Assert.Equal(2, PlatformRows("BS_MedInsuFeeDetail", mdtrtId).Count);
            // A successful M3C reply has no errorCode at all, so the test checks that it is null.
            Assert.Null(TestRequests.Invoke(TestRequests.Load("M3C"))["errorCode"]);
            Assert.Empty(PlatformRows("BS_MedInsuFeeDetail", mdtrtId));
            // The centre took the same rows again, so it held none of them any more.
            Assert.Equal(0, (int)TestRequests.Invoke(TestRequests.Load("M3"))["errorCode"]);
        }

        [Fact]
        public void TestProcessSettlesThroughTheOutpatientSettlement()
        {
            JObject pre = FeesAndPreSettlement(Register("lisi", "1002"));
            new TestProcess().test(pre);
            // TestProcess.test takes the M4 reply and must leave exactly one settlement row,
            // looked up by the reply's top-level mdtrt_id.
            Assert.Equal(1, PlatformRows("BS_MedInsuSettlement", (string)pre["mdtrt_id"]).Count);
        }

        [Theory]
        [InlineData("zhangsan", "1001", "1", 0, "110104")]   // no rule applies
        [InlineData("wangwu", "1003", "1", 0, "11")]         // insured outside 3212
        [InlineData("lisi", "1002", "1", 0, "140104")]       // chronic filing
        [InlineData("zhangsan", "1001", "53", 1, "11")]      // hospital 53, insurance type 390
        public void MedicalTypeFollowsTheReadPatientRules(string card, string admID, string hospitalDr, int insuRow, string medType)
        {
            // A fresh Patients keeps the previous case's patient state from shaping the medical
            // type.
            Global.pat = new Patients();
            JObject registered = Register(card, admID, hospitalDr, insuRow);
            Assert.Equal(medType, (string)registered.SelectToken("mdtrtinfo.med_type"));
        }

        [Fact]
        public void SettlementPartsMustAddUpToTheTotal()
        {
            JObject joSumFee;
            string msg;
            // 89.59 + 18.41 + 0.0 = 108.0, so the parts match medfee_sumamt and
            // sumInsuRtnSettlInfo returns 0.
            JObject setlinfo = JObject.Parse("{\"medfee_sumamt\":108.0,\"fund_pay_sumamt\":89.59,\"acct_pay\":18.41,\"psn_cash_pay\":0.0,\"hosp_part_amt\":0}");
            Assert.Equal(0, new HisIrisServices().sumInsuRtnSettlInfo(setlinfo, out joSumFee, out msg));
            // With psn_cash_pay at 1.0 the parts reach 109.0 against 108.0, so the call returns -1
            // and its message reports the mismatch.
            setlinfo["psn_cash_pay"] = 1.0;
            Assert.Equal(-1, new HisIrisServices().sumInsuRtnSettlInfo(setlinfo, out joSumFee, out msg));
            Assert.Contains("不一致", msg);
        }
    }
}
