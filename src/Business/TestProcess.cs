/*
 * Runs the outpatient settlement process on the given JSON, ignores its result, then logs the
 * input.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DordaVik.Entity;
using DordaVik.Helper;
using DordaVik.Variables;
using System.Windows.Forms;

namespace DordaVik.Business
{
    public class TestProcess 
    {
        public void test(JObject joInput)
        {
            OPSettlementProcess o = new OPSettlementProcess();
            o.Process(joInput);
            Global.writeLog(joInput.ToString());
        }
    }
}
