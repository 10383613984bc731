/*
 * Looks up the newest billType 1 settlement row for the current hospital, admission and mdtrtID,
 * and copies its insurance area and settlement ID into Global.pat. It always returns Success, even
 * when no row matches.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik.Business
{
    class IPQuerySettlementProcess : AbstractProcess
    {
        public override CallResult Process(JObject input)
        {
      

            // Single quotes in adm_Dr and mdtrtID are doubled so they stay inside the SQL
            // literals, and a null mdtrtID becomes empty. Ordering by ID DESC makes data[0] the
            // latest row.
            string sqlStr = "SELECT * FROM  BS_MedInsuSettlement WHERE billType = 1 and Hospital_Dr=" + Global.inf.hospitalDr + " and Adm_Dr='" + Global.pat.adm_Dr.ToString().Replace("'", "''") + "' and MdtrtID='" + (Global.pat.mdtrtID ?? "").Replace("'", "''") + "' Order By ID DESC ";

            JObject para = new JObject();
            para.Add("sqlStr", sqlStr);
                      
            JObject output = mIS.QuerySettlementInfo(para);
            Global.pat.insuplc_admdvs = JsonHelper.getDestValue(output, "result.data[0].insuplc_admdvs");
            Global.pat.SettID_YBJSB = JsonHelper.getDestValue(output, "result.data[0].SettlementID");
            // settlID is replaced only when a settlement ID was found, so an empty lookup keeps
            // the earlier value.
            if (!string.IsNullOrEmpty(Global.pat.SettID_YBJSB)) {
                Global.pat.settlID = Global.pat.SettID_YBJSB;
            }
         

            return Success();
        }
    }
}
