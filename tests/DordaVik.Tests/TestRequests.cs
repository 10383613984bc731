using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using DordaVik.Variables;
using Xunit;

// The library keeps one patient and one environment per process, as the HIS's loaded DLL does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DordaVik.Tests
{
    /// <summary>
    /// The example requests under examples/requests, and calls through InsuService.Invoke.
    /// </summary>
    static class TestRequests
    {
        static readonly string dir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "examples", "requests"));

        /// <summary>Puts the sample card examples/cards/NAME.txt on the readers.</summary>
        public static void UseCard(string name)
        {
            Environment.SetEnvironmentVariable("CARD_FILE", Path.Combine(dir, "..", "cards", name + ".txt"));
        }

        public static JObject Load(string name)
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(dir, name + ".json"), Encoding.UTF8));
        }

        /// <summary>
        /// Z0 with the person's social security card, then Z2 for the admission; the cashier
        /// confirms every dialog. Returns the insuAdmObj the HIS would pass back afterwards.
        /// </summary>
        public static JObject AdmitInpatient(string card, string admID)
        {
            UseCard(card);
            Cashier.Answers<DordaVik.Forms.ChooseCard>(f => f.cbCardType.SelectedIndex = 2);
            Cashier.Answers<DordaVik.Forms.PatientInsuInfo>();
            JObject z0 = Load("Z0");
            z0["params"][0]["admID"] = admID;
            JObject patient = LastPatient = Invoke(z0);
            Cashier.Answers<DordaVik.Forms.InpatientRegistration>();
            JObject z2 = Load("Z2");
            z2["params"][0]["admID"] = admID;
            z2["params"][0]["patientInfo"] = patient;
            JObject registered = Invoke(z2);
            Assert.Equal(0, (int)registered["errorCode"]);
            return new JObject
            {
                ["admID"] = admID,
                ["psn_no"] = patient.SelectToken("output.baseinfo.psn_no"),
                ["mdtrt_id"] = registered.SelectToken("result.output.result.mdtrt_id"),
                ["insuplc_admdvs"] = patient.SelectToken("selectedInsuInfo.insuplc_admdvs"),
                ["psn_name"] = patient.SelectToken("output.baseinfo.psn_name"),
            };
        }

        /// <summary>The Z0 reply of the last AdmitInpatient.</summary>
        public static JObject LastPatient;

        /// <summary>A request of the given type for the admitted patient.</summary>
        public static JObject For(string name, JObject insuAdmObj)
        {
            JObject request = Load(name);
            request["insuAdmObj"] = insuAdmObj.DeepClone();
            foreach (JProperty p in ((JObject)request["params"][0]).Properties())
                if (insuAdmObj[p.Name] != null) p.Value = insuAdmObj[p.Name].DeepClone();
            return request;
        }

        /// <summary>The inputs the library has logged today under that title, oldest first.</summary>
        public static List<JObject> Logged(string title)
        {
            string log = File.ReadAllText(Path.Combine(Global.curEvt.path, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log"), Encoding.UTF8);
            return log.Split(new[] { "【" + title + "】" }, StringSplitOptions.None).Skip(1)
                .Select(entry => entry.Substring(entry.IndexOf("入参：") + 3))
                .Select(entry => JObject.Parse(entry.Substring(0, entry.IndexOf("出参：")))).ToList();
        }

        public static JObject Invoke(JObject request)
        {
            try
            {
                return JObject.Parse(new InsuService().Invoke(request.ToString()));
            }
            finally
            {
                Cashier.CallEnded();
            }
        }
    }
}
