/*
 * Downloads medical insurance directories into IRIS one version at a time. AutoDownload repeatedly
 * asks for the directory's current maximum version, announces it through VerChangeEvent, then
 * calls SingleDownload for that version. SingleDownload maps the numeric directory type to a trade
 * code, downloads through hBus and imports the returned text file into IRIS. Process is not
 * supported, so callers use these two methods directly.
 */
using System;
using Sunny.UI;
using System.Windows.Forms;
using System.Management;
using Newtonsoft.Json.Linq;
using DordaVik.Forms;
using Newtonsoft.Json;
using DordaVik.Entity;
using DordaVik.Variables;
using DordaVik.Helper;

namespace DordaVik.Business
{
    internal class MedDirDownloadProcess : AbstractProcess
    {

        /// <summary>
        /// Raised with the version string before the version query's return code is checked, so
        /// listeners may see a version even when the step then fails.
        /// </summary>
        public event EventHandler<string> VerChangeEvent;
        public override CallResult Process(JObject input)
        {
            throw new NotSupportedException();
        }
        public int AutoDownload(int directoryType, UIProcessBar uiProcessBar, out String errorMessage)
        {
            int nCode = 0;
            errorMessage = "";
            try
            {
                // The loop has no other exit: it ends only when the version check or a download
                // returns a nonzero code, and that code is returned.
                while (nCode == 0)
                {
                    JObject resultVer = mIS.getDirectoryMaxVersionNO(directoryType);
                    // A response without result.MaxVersionNO throws here, and the catch turns that
                    // into -1.
                    string ver = resultVer["result"]["MaxVersionNO"].ToString();

                    //如果存在版本再触发记录
                    if (!string.IsNullOrEmpty(ver))
                    {
                        if (VerChangeEvent != null)
                            VerChangeEvent(this, ver);
                    }
                    nCode = JsonHelper.parseIrisRtnValue(resultVer, out errorMessage);
                    if (nCode != 0) break;
                    // After a successful download the next pass queries the maximum version again.
                    nCode = SingleDownload(ver, directoryType, uiProcessBar, out errorMessage);
                }
                return nCode;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return -1;
            }
        }

        public int SingleDownload(String ver, int directoryType, UIProcessBar uiProcessBar, out String errorMessage)
        {
            String err = string.Empty;
            errorMessage = "";
            // Starts at -1 so only a completed import reaches 0; a failed download returns -1 with
            // errorMessage from parseIrisRtnValue.
            int nCode = -1;
            //通过directory类型确定TradeEnum值
            TradeEnum tradeType = TradeEnum.DictionaryDownload;
            // Example: directoryType 3 selects DiseaseDiagDirectory. Type 8 and any unlisted value
            // keep the DictionaryDownload default.
            switch (directoryType)
            {
                case 0:
                    tradeType = TradeEnum.CMDirectory;
                    break;
                case 1:
                    tradeType = TradeEnum.MedicalServiceDirectory;
                    break;
                case 2:
                    tradeType = TradeEnum.MaterialDirectory;
                    break;
                case 3:
                    tradeType = TradeEnum.DiseaseDiagDirectory;
                    break;
                case 4:
                    tradeType = TradeEnum.OperationDirectory;
                    break;
                case 5:
                    tradeType = TradeEnum.OPSDiseaseDirectory;
                    break;
                case 6:
                    tradeType = TradeEnum.DRGDiseaseDirectory;
                    break;
                case 7:
                    tradeType = TradeEnum.DayOperationDiseaseDirectory;
                    break;
                case 8://民族
                    break;
                case 9://中药饮片
                    tradeType = TradeEnum.CMPiecesDirectory;
                    break;
                case 10://医疗机构自建药品数据下载
                    tradeType = TradeEnum.MedOrgSelfDrug;
                    break;
                case 11://肿瘤词库
                    tradeType = TradeEnum.TumorDirectory;
                    break;
                case 12://中医病名
                    tradeType = TradeEnum.CMDiseaseDirectory;
                    break;
                case 13://中医证候
                    tradeType = TradeEnum.CMSyndromeDirectory;
                    break;
                default:
                    break;
            }
            try
            {

                JObject result1 = hBus.DownloadDirectory(tradeType, ver);
                if (JsonHelper.parseIrisRtnValue(result1, out errorMessage) == 0)
                {
                    //将合并的txt全部读入到IRIS
                    string filePath = result1["filePath"].ToString();
                    DataImoport import = new DataImoport();
                    // The import receives directoryType + 1, so type 0 is passed as 1 and type 13
                    // as 14.
                    JObject result2 = import.importDataToIrisByTxt(filePath, 30, directoryType + 1, uiProcessBar);
                    if (JsonHelper.parseIrisRtnValue(result2, out errorMessage) == 0)
                    {
                        nCode = 0;
                    }
                    else
                    {
                        // The full import result goes to the log, and the caller gets only a
                        // generic message.
                        Global.writeLog(result2.ToString());
                        errorMessage = "导入数据出现错误，请查看日志！";
                    }
                }
                return nCode;
            }
            catch (Exception ex)
            {
                errorMessage = "SingleDownload提示:" + ex.Message;
                return -1;
            }
        }
    }
}
