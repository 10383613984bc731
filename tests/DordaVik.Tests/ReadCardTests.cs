/*
 * Checks card reading on every medium, the Z0, CheckPass and IdentityVerify requests, and the raw
 * reader wrappers. Each test picks a card through CARD_FILE, either a sample via UseCard or a
 * temporary file. It pre-answers ChooseCard, whose cbCardType index selects the medium, before
 * TestRequests.Invoke sends the request. Assertions look at the reply, at Global.pat and
 * Global.curEvt, and at inputs found in the day's log through TestRequests.Logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DordaVik.CardReaders;
using DordaVik.Forms;
using DordaVik.Variables;
using Xunit;

namespace DordaVik.Tests
{
    public class ReadCardTests
    {
        [Theory]
        [InlineData(0, "")]                    // 01 electronic voucher
        [InlineData(1, "321202198503150011")]  // 02 ID number typed in
        [InlineData(1, "")]                    // 02 ID card read
        [InlineData(2, "")]                    // 03 social security card
        [InlineData(3, "")]                    // 04 face scan
        public void EachMediumEndsInThePersonsPatientInfo(int medium, string typedId)
        {
            // The patient before was someone else: nothing of theirs goes into this query.
            Global.pat = new Patients { certNO = "320102199201080033", name = "王五" };
            TestRequests.UseCard("zhangsan");
            // tbID carries a typed ID number only in the case that types one; the other cases
            // leave it empty.
            Cashier.Answers<ChooseCard>(f => { f.cbCardType.SelectedIndex = medium; f.tbID.Text = typedId; });
            JObject reply = TestRequests.Invoke(TestRequests.Load("ReadCard"));
            Assert.Equal("32120000000001", (string)reply.SelectToken("baseinfo.psn_no"));
            Assert.Equal("32120000000001", Global.pat.psn_no);
            // Whatever the medium, the last logged 1101 query asks for the card holder's certno.
            Assert.Equal("321202198503150011", (string)TestRequests.Logged("invokeCenterService(1101)").Last().SelectToken("input.data.certno"));
            if (medium == 3)
            {
                // The face check names the business of the face authentication.
                List<JObject> ec = TestRequests.Logged("ReadECToken(" + Global.inf.ecURL + ")");
                // The last two face-check calls must carry the same outBizNo, compared as compact
                // JSON text.
                Assert.Equal(ec[ec.Count - 2].SelectToken("data.outBizNo").ToString(Formatting.None), ec.Last().SelectToken("data.outBizNo").ToString(Formatting.None));
            }
        }

        [Fact]
        public void VoucherWhoseCodeIsNotZeroIsRefused()
        {
            // A temporary card file whose ec.query reply has a non-zero code replaces the sample
            // card, and the refusal must pass on the centre's message.
            string card = Path.GetTempFileName();
            File.WriteAllText(card, "ec.query={\"code\":\"1001\",\"message\":\"电子凭证已过期\"}\n");
            Environment.SetEnvironmentVariable("CARD_FILE", card);
            Cashier.Answers<ChooseCard>(f => f.cbCardType.SelectedIndex = 0);
            JObject reply = TestRequests.Invoke(TestRequests.Load("ReadCard"));
            Assert.Equal(-1, (int)reply["errorCode"]);
            Assert.Contains("电子凭证已过期", (string)reply["errorMessage"]);
        }

        [Fact]
        public void CancelledCardDialogReadsNothing()
        {
            // confirm: false cancels the dialog, so ReadCard ends with -1 and a cancel message.
            Cashier.Answers<ChooseCard>(confirm: false);
            JObject reply = TestRequests.Invoke(TestRequests.Load("ReadCard"));
            Assert.Equal(-1, (int)reply["errorCode"]);
            Assert.Contains("取消读卡", (string)reply["errorMessage"]);
        }

        [Fact]
        public void Z0GivesTheChosenInsuranceRecordAndTheChronicFiling()
        {
            TestRequests.UseCard("lisi");
            Cashier.Answers<ChooseCard>(f => f.cbCardType.SelectedIndex = 2);
            Cashier.Answers<PatientInsuInfo>();
            JObject request = TestRequests.Load("Z0");
            request["params"][0]["admID"] = "1002";
            // With admID 1002 and the first insurance row, Z0 returns the chosen record under
            // selectedInsuInfo. It also leaves the chronic filing result and the disease code on
            // Global.pat.
            JObject reply = TestRequests.Invoke(request);
            Assert.Equal("310", (string)reply.SelectToken("selectedInsuInfo.insutype"));
            Assert.Equal("03", (string)reply.SelectToken("selectedInsuInfo.mdtrt_cert_type"));
            Assert.Equal("女", (string)reply.SelectToken("output.baseinfo.gend"));
            Assert.Equal(0, Global.pat.iRes_Chronic);
            Assert.Equal("M03900", Global.pat.DiseasecCode);
        }

        [Fact]
        public void Z0RefusesAHisNameThatDiffersFromTheInsuredName()
        {
            TestRequests.UseCard("zhangsan");
            Cashier.Answers<ChooseCard>(f => f.cbCardType.SelectedIndex = 2);
            Cashier.Answers<PatientInsuInfo>();
            JObject request = TestRequests.Load("Z0");
            // The HIS name for admID 1009 differs by one character from the insured name on
            // zhangsan's card, so Z0 stops with -1 and names both.
            request["params"][0]["admID"] = "1009";
            JObject reply = TestRequests.Invoke(request);
            Assert.Equal(-1, (int)reply["errorCode"]);
            Assert.Contains("患者姓名(张叁)与参保人姓名(张三)不一致", (string)reply["errorMessage"]);
        }

        [Fact]
        public void CheckPassVerifiesTheLocalCardPin()
        {
            TestRequests.UseCard("zhangsan");
            Cashier.Answers<ChooseCard>(f => f.cbCardType.SelectedIndex = 2);
            // ReadCard first leaves mdtrtcertType 03 on Global.pat, and a passed PIN check then
            // sets Global.curEvt.checkPassWord.
            TestRequests.Invoke(TestRequests.Load("ReadCard"));
            Assert.Equal("03", Global.pat.mdtrtcertType);
            JObject reply = TestRequests.Invoke(TestRequests.Load("CheckPass"));
            Assert.Equal(0, (int)reply["errorCode"]);
            Assert.True(Global.curEvt.checkPassWord);
        }

        [Fact]
        public void IdentityVerifyAuthenticatesTheCardAndChecksItAtTheCentre()
        {
            TestRequests.UseCard("zhangsan");
            Cashier.Answers<ChooseCard>(f => f.cbCardType.SelectedIndex = 2);
            // IdentityVerify reads the card, stores its number on Global.pat.card.NO and returns
            // the centre's vrf_rslt, 1 here.
            JObject reply = TestRequests.Invoke(TestRequests.Load("IdentityVerify"));
            Assert.Equal("1", (string)reply.SelectToken("output.result.vrf_rslt"));
            Assert.Equal("A32120001", Global.pat.card.NO);
        }

        [Fact]
        public void DeviceWrappersReadTheCardOnTheirReaders()
        {
            TestRequests.UseCard("zhangsan");
            string text;
            // Init with an empty JSON object returns -1 but still fills the text.
            Assert.Equal(-1, CardReader.Instance.Init("{}", out text));
            Assert.Equal("init info", text);
            Assert.Equal(0, CardReader.Instance.VerifyPIN(out text));
            // Each wrapper reads the same sample card. The SSCard driver gives pipe-separated
            // fields starting 321202 and the ID number, and HdEmb opens USB1 before reading.
            // SFZReader gives the ID, name and sex separated by carets.
            CardReaderBySSCardDriver driver = new CardReaderBySSCardDriver();
            Assert.Equal(0, driver.ReadCardUnclassifiedBas(1, out text));
            Assert.StartsWith("321202|321202198503150011", text);
            Assert.Equal(0, driver.GetQRBase(10, out text));
            Assert.Equal("QR-A32120001", text);
            CardReaderByHdEmb hdEmb = new CardReaderByHdEmb();
            Assert.Equal(0, hdEmb.ICC_Reader_Open("USB1", out text));
            Assert.Equal(0, hdEmb.ReadCardBas(1, out text));
            Assert.Contains("|A32120001|", text);
            Assert.Equal(0, new SFZReader().ReadSFZ(out text));
            Assert.StartsWith("321202198503150011^张三^男", text);

            // With wangwu's card, both PIN verification and ID card reading return -1.
            TestRequests.UseCard("wangwu");
            Assert.Equal(-1, CardReader.Instance.VerifyPIN(out text));
            Assert.Equal(-1, new SFZReader().ReadSFZ(out text));
        }
    }
}
