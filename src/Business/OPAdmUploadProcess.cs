/*
 * Uploads outpatient admission information to the center and can then run a pre-analysis. The
 * request is a copy of the input with data, settlement and patInfo removed.
 */
namespace DordaVik.Business
{
    using System.Data.SqlClient;
    using System.Windows.Forms;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using DordaVik.Entity;
    using DordaVik.Forms;
    using DordaVik.Helper;
    using DordaVik.Variables;

    internal class OPAdmUploadProcess : AbstractProcess
    {
        public override CallResult Process(JObject joInput)
        {
            // A deep clone keeps the caller's JObject intact while keys are removed.
            JObject joIn = (JObject)joInput.DeepClone();
            joIn.Remove("data");
            joIn.Remove("settlement");
            joIn.Remove("patInfo");
            JObject joOut = invoker.invokeCenterService(TradeEnum.OutpatientAdmUploadA, joIn);
            if (JsonHelper.parseCenterRtnValue(joOut, out outParam) != 0)
            {
                // Error embeds the center's failure detail, which parseCenterRtnValue left in
                // outParam.
                return Error("门诊就诊信息上传失败");
            }

            if (Global.curEvt.ext.isOpenAnalysis)
            {
                string analysisMsg;
                // A pre-analysis failure is reported as an error even though the upload has
                // already succeeded; the upload is not reversed here.
                if (hBus.PreAnalysis("2", "", out analysisMsg) != 0)
                {
                    return Error("门诊就诊信息上传成功后调用3101事前服务失败：" + analysisMsg);
                }
            }

            return Success();
        }
    }
}
