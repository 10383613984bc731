using System;
using Newtonsoft.Json.Linq;

namespace DordaVik.Business
{
    /// <summary>
    /// 门诊结算（2207）
    /// </summary>
    class OPSettlementProcess : AbstractProcess
    {
        public override CallResult Process(JObject input)
        {
            throw new NotImplementedException();
        }
    }
}
