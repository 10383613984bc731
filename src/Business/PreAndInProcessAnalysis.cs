using System;
using Newtonsoft.Json.Linq;
using DordaVik.Variables;

namespace DordaVik.Business
{
    /// <summary>
    /// 事前事中分析入参组装
    /// </summary>
    class PreAndInProcessAnalysis
    {
        private readonly string hisData;

        public PreAndInProcessAnalysis(string hisData)
        {
            this.hisData = hisData;
        }

        public int setPatientByHisBaseInfo(out string outParam)
        {
            throw new NotImplementedException();
        }

        public JObject Get3101Inpar(string trig_scen, Patients pat)
        {
            throw new NotImplementedException();
        }
    }
}
