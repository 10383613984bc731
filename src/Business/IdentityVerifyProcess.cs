/*
 * Verifies identity by passing params[0].funNo from the input to the HIS verification call; a
 * nonzero code becomes an exception carrying its output, otherwise that output is returned as
 * success.
 */
using DordaVik.Helper;

namespace DordaVik.Business
{
    class IdentityVerifyProcess : AbstractProcess
    {


        public override CallResult Process(Newtonsoft.Json.Linq.JObject input)
        {
            if (hBus.IdentityVerify(JsonHelper.getDestValue(input, "params[0].funNo"), out outParam) != 0)
            {
                return Exception("身份核验", outParam);
            }
            return Success();
        }
    }
}
