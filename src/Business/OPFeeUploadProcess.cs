/*
 * Fetches the outpatient fee details from HIS and uploads them to the center, after setting the
 * admission type to 1 for this patient.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Entity;
using DordaVik.Variables;
using DordaVik.Helper;
using DordaVik.Common;

namespace DordaVik.Business
{
    internal class OPFeeUploadProcess : AbstractProcess
    {
        public override CallResult Process(JObject input)
        {
            string errorMsg = "";
            Global.pat.admType = 1;
            CallResult rs = hBus.getFeeDetail();
            // Only a negative code is treated as failure; zero or positive codes go on to parse
            // rs.Data.
            if (rs.Code < 0)
            {
                return Exception("费用上传", rs.Data);
            }
            // rs.Data must be a JSON array text, otherwise JArray.Parse throws.
            JArray joFee = JArray.Parse(rs.Data);
            if(hBus.uploadFeeToCenter(TradeEnum.OutpatientFeeUpload, 50, joFee, out errorMsg) != 0)
            {
                return Exception("费用上传", errorMsg);
            }
            return Success();
        }
    }

}
