/*
 * Inpatient settlement tests on admission 1001, each starting from a fresh registration. PreSettle
 * uploads fees (Z3) and runs pre-settlement (Z4) with the discharge and settlement dialogs
 * confirmed. Settle copies the DischargeRegister and Settlement from the Z4 reply into a Z5
 * request and answers the card choice. The tests cover the settled amounts, the settlement query,
 * cancel and forced HIS refund, a centre refusal when the Z5 total differs from the uploaded fees,
 * and Z4C voiding; the first two tests end with the registration cancelled.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Forms;
using DordaVik.Variables;
using Xunit;

namespace DordaVik.Tests
{
    public class InpatientSettlementTests
    {
        /// <summary>
        /// Z4 and Z5 requests carry the same discharge time in insuAdmObj.
        /// </summary>
        static JObject Settlement(JObject adm)
        {
            JObject request = TestRequests.For("Z5", adm);
            request["insuAdmObj"]["disDateTime"] = "2026-12-08 10:00:00";
            return request;
        }

        /// <summary>Z3 then Z4 (discharge and settlement dialogs confirmed); returns the Z4 reply.</summary>
        static JObject PreSettle(JObject adm)
        {
            Assert.Equal(0, (int)TestRequests.Invoke(TestRequests.For("Z3", adm))["errorCode"]);
            // Two dialogs appear during Z4, so both answers are registered before the call.
            Cashier.Answers<InpatientRegistration>();
            Cashier.Answers<SettlementForm>();
            JObject request = TestRequests.For("Z4", adm);
            request["insuAdmObj"]["disDateTime"] = "2026-12-08 10:00:00";
            JObject pre = TestRequests.Invoke(request);
            // 670 is the total of the fees uploaded for this admission, and later checks compare
            // against it.
            Assert.Equal("670", (string)pre.SelectToken("Settlement.medfee_sumamt"));
            return pre;
        }

        static JObject Settle(JObject adm, JObject pre)
        {
            JObject request = Settlement(adm);
            request["insuAdmObj"]["DischargeRegister"] = pre["DischargeRegister"];
            request["insuAdmObj"]["Settlement"] = pre["Settlement"];
            // Card type index 0 is chosen in the ChooseCard dialog that Z5 opens.
            Cashier.Answers<ChooseCard>(f => f.cbCardType.SelectedIndex = 0);
            return TestRequests.Invoke(request);
        }

        [Fact]
        public void SettlementAddsUpToTheFeesAndItsCancelUndoesIt()
        {
            JObject adm = TestRequests.AdmitInpatient("zhangsan", "1001");
            JObject settled = Settle(adm, PreSettle(adm));
            Assert.Equal("结算成功", (string)settled["errorMessage"]);
            JObject setlinfo = (JObject)settled.SelectToken("result.output.setlinfo");
            Assert.Equal(670.0, (double)setlinfo["medfee_sumamt"]);
            // The fund, account and cash parts must add up to the 670 total to two decimal places.
            Assert.Equal(670.0, (double)setlinfo["fund_pay_sumamt"] + (double)setlinfo["acct_pay"] + (double)setlinfo["psn_cash_pay"], 2);
            Assert.StartsWith("FP", (string)settled.SelectToken("result.hisInsuInfo.invoiceNo"));

            // settlID is cleared first so that the assertion proves IPQuerySettlement set it.
            Global.pat.settlID = "";
            TestRequests.Invoke(TestRequests.For("IPQuerySettlement", adm));
            Assert.Equal((string)setlinfo["setl_id"], Global.pat.settlID);

            JObject cancel = TestRequests.For("Z5C", adm);
            // Z5C needs the setl_id taken from the settlement reply.
            cancel["insuAdmObj"]["setl_id"] = setlinfo["setl_id"];
            Assert.Equal("取消结算成功", (string)TestRequests.Invoke(cancel)["errorMessage"]);

            // Cancelled at the centre already, with exactly one refund record on the platform:
            // the cashier may force the HIS refund.
            Cashier.AnswersMessageBox(System.Windows.Forms.DialogResult.Yes);
            // The Yes answer is registered before the same cancel is sent again, and errorCode 0
            // with this message shows the forced path was taken.
            JObject forced = TestRequests.Invoke(cancel);
            Assert.Equal(0, (int)forced["errorCode"]);
            Assert.Contains("收款员选择强制退HIS费用", (string)forced["errorMessage"]);

            // Discharge and fees were cancelled with the settlement, so the registration can go.
            Assert.Equal("取消医保登记成功", (string)TestRequests.Invoke(TestRequests.For("Z2C", adm))["errorMessage"]);
        }

        [Fact]
        public void A2304RefusalCancelsTheDischarge()
        {
            JObject adm = TestRequests.AdmitInpatient("zhangsan", "1001");
            Cashier.Answers<InpatientRegistration>();
            JObject early = TestRequests.For("Z4", adm);
            early["insuAdmObj"]["disDateTime"] = "2026-12-08 10:00:00";
            // Z4 before any fee upload is refused with a prompt to upload the fees first.
            Assert.Contains("请先右击选择【医保费用上传】", (string)TestRequests.Invoke(early)["errorMessage"]);

            JObject pre = PreSettle(adm);
            // The total is changed to 600 against the 670 uploaded, so the centre refuses the
            // settlement.
            pre["Settlement"]["medfee_sumamt"] = "600";
            JObject refused = Settle(adm, pre);
            Assert.Contains("与上传明细合计(670)不符", (string)refused["errorMessage"]);

            // The discharge was cancelled, so it can be registered (Z6) and cancelled (Z6C) again.
            JObject exit = Settlement(adm);
            exit["businessType"] = "Z6";
            exit["insuAdmObj"]["DischargeRegister"] = pre["DischargeRegister"];
            JObject exited = TestRequests.Invoke(exit);
            // Z6 replies with DischargeRegister and no errorCode field, so Null is the success
            // check here.
            Assert.Null(exited["errorCode"]);
            Assert.Equal((string)adm["mdtrt_id"], (string)exited.SelectToken("DischargeRegister.dscginfo.mdtrt_id"));
            Assert.Equal("取消出院登记成功", (string)TestRequests.Invoke(TestRequests.For("Z6C", adm))["errorMessage"]);

            TestRequests.Invoke(TestRequests.For("Z3C", adm));
            Assert.Equal(0, (int)TestRequests.Invoke(TestRequests.For("Z2C", adm))["errorCode"]);
        }

        [Fact]
        public void Z4CVoidsThePlatformAndHisSettlement()
        {
            JObject adm = TestRequests.AdmitInpatient("zhangsan", "1001");
            JObject settled = Settle(adm, PreSettle(adm));
            JObject z4c = TestRequests.For("Z4C", adm);
            // Z4C takes the settlement output and setl_id from the Z5 reply.
            z4c["insuAdmObj"]["output"] = settled.SelectToken("result.output");
            z4c["insuAdmObj"]["setl_id"] = settled.SelectToken("result.output.setlinfo.setl_id");
            JObject reply = TestRequests.Invoke(z4c);
            Assert.Equal(0, (int)reply["errorCode"]);

            // Rows for this settlement id, ordered by ID: the original row is now marked invalid
            // (ValidFlag 0), and a second row with BillType -1 has been added.
            JObject query = new JObject { ["sqlStr"] = "SELECT BillType, ValidFlag FROM BS_MedInsuSettlement WHERE SettlementID = '" + settled.SelectToken("result.output.setlinfo.setl_id") + "' ORDER BY ID" };
            JArray rows = (JArray)new MIIrisServices().QuerySettlementInfo(query).SelectToken("result.data");
            Assert.Equal(2, rows.Count);
            Assert.Equal(0, (int)rows[0]["ValidFlag"]);
            Assert.Equal(-1, (int)rows[1]["BillType"]);

            // The centre refuses the discharge cancel of a settled visit; fees and the HIS
            // settlement are cancelled all the same, and the cashier is told to cancel by hand.
            Assert.Contains("请手工取消出院登记", (string)reply["errorMessage"]);
            // The newest HIS settlement for the admission is CANCELLED, and no fee rows for 1001
            // remain on the platform.
            query["sqlStr"] = "SELECT State FROM his_settlement WHERE AdmID = '1001' ORDER BY ID DESC LIMIT 1";
            Assert.Equal("CANCELLED", (string)new MIIrisServices().QuerySettlementInfo(query).SelectToken("result.data[0].State"));
            query["sqlStr"] = "SELECT COUNT(*) AS n FROM BS_MedInsuFeeDetail WHERE Adm_Dr = '1001'";
            Assert.Equal(0, (long)new MIIrisServices().QuerySettlementInfo(query).SelectToken("result.data[0].n"));
        }
    }
}
