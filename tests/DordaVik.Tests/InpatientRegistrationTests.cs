/*
 * Inpatient registration tests. Each test admits a patient through TestRequests.AdmitInpatient and
 * cancels what it made at the end, so the same admissions can be registered again by other tests.
 * They check that the fee cancel (Z3C) must come before the registration cancel (Z2C), that a
 * centre refusal of a second registration leaves the platform record untouched, and that fee
 * upload splits its items into batches.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Entity;
using DordaVik.Variables;
using Xunit;

namespace DordaVik.Tests
{
    public class InpatientRegistrationTests
    {
        [Fact]
        public void RegistrationAndFeeUploadAreUndoneByTheirCancels()
        {
            JObject adm = TestRequests.AdmitInpatient("zhangsan", "1001");
            Assert.StartsWith("ZY", (string)adm["mdtrt_id"]);
            string reg;
            // queryRegisterInfo(1, ...) returns 0 and the registration JSON while the admission is
            // registered, and a non-zero code after Z2C.
            Assert.Equal(0, new MIIrisServices().queryRegisterInfo(1, out reg));
            Assert.Equal((string)adm["mdtrt_id"], (string)JObject.Parse(reg).SelectToken("data.MdtrtID"));

            JObject uploaded = TestRequests.Invoke(TestRequests.For("Z3", adm));
            Assert.Equal("住院费用上传成功", (string)uploaded["errorMessage"]);
            // Z2C is refused while uploaded fees remain, which fixes the order as Z3C first, then
            // Z2C.
            JObject refused = TestRequests.Invoke(TestRequests.For("Z2C", adm));
            Assert.Contains("请先撤销费用明细", (string)refused["errorMessage"]);

            Assert.Equal(0, (int)TestRequests.Invoke(TestRequests.For("Z3C", adm))["errorCode"]);
            JObject cancelled = TestRequests.Invoke(TestRequests.For("Z2C", adm));
            Assert.Equal("取消医保登记成功", (string)cancelled["errorMessage"]);
            Assert.NotEqual(0, new MIIrisServices().queryRegisterInfo(1, out reg));
        }

        [Fact]
        public void CentreRefusalOf2401ReturnsBeforeThePlatformIsWritten()
        {
            JObject adm = TestRequests.AdmitInpatient("lisi", "1002");
            // The dialog of the second Z2 is confirmed so that the request reaches the centre,
            // which then refuses it.
            Cashier.Answers<DordaVik.Forms.InpatientRegistration>();
            JObject again = TestRequests.Load("Z2");
            again["params"][0]["admID"] = "1002";
            // LastPatient reuses the patient info from the earlier admission, so the second
            // registration is for the same person.
            again["params"][0]["patientInfo"] = TestRequests.LastPatient;
            JObject refused = TestRequests.Invoke(again);
            Assert.Equal(-1, (int)refused["errorCode"]);
            Assert.Contains("已有在院登记", (string)refused["errorMessage"]);
            string reg;
            // The platform still holds the first registration's mdtrt_id.
            Assert.Equal(0, new MIIrisServices().queryRegisterInfo(1, out reg));
            Assert.Equal((string)adm["mdtrt_id"], (string)JObject.Parse(reg).SelectToken("data.MdtrtID"));
            TestRequests.Invoke(TestRequests.For("Z2C", adm));
        }

        [Fact]
        public void FeesGoInBatchesOfFiftyWithoutInvalidRows()
        {
            JObject adm = TestRequests.AdmitInpatient("wangwu", "1003");
            JArray fees = new JArray();
            // There are 121 items and the last one has validFlag N. The 120 valid items go in
            // batches of 50, giving 50, 50 and 20.
            for (int i = 1; i <= 121; i++)
            {
                fees.Add(new JObject
                {
                    ["feedetl_sn"] = "1003||" + i, ["mdtrt_id"] = adm["mdtrt_id"], ["psn_no"] = adm["psn_no"], ["fee_ocur_time"] = "2026-12-10 10:00:00",
                    ["med_list_codg"] = "001109000010000-110900001", ["medins_list_codg"] = "H-ZL002", ["det_item_fee_sumamt"] = 10, ["cnt"] = 1, ["pric"] = 10,
                    ["hosp_appr_flag"] = "0", ["validFlag"] = i == 121 ? "N" : "Y", ["exp_content"] = new JObject(),
                });
            }
            // The 2301 log entries already present are counted so that only the entries from this
            // upload are read.
            int before = TestRequests.Logged("invokeCenterService(2301)").Count;
            // uploadFeeToCenter is called directly, so Global.pat.admType is set by hand before
            // the call.
            Global.pat.admType = 2;
            string msg;
            Assert.Equal(0, new HisMainBusiness().uploadFeeToCenter(TradeEnum.InpatientFeeUpload, 50, fees, out msg));

            int[] batches = TestRequests.Logged("invokeCenterService(2301)").Skip(before)
                .Select(entry => ((JArray)entry.SelectToken("input.feedetail")).Count).ToArray();
            Assert.Equal(new[] { 50, 50, 20 }, batches);

            Assert.Equal(0, (int)TestRequests.Invoke(TestRequests.For("Z3C", adm))["errorCode"]);
            Assert.Equal(0, (int)TestRequests.Invoke(TestRequests.For("Z2C", adm))["errorCode"]);
        }
    }
}
