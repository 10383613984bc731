/*
 * Talks to the medical-insurance center in two ways: by signed JSON posts over HTTP, and through
 * the native HeaSecReadInfo.dll library. Business builds the request headers and a SHA256
 * signature from the shared Global settings, posts the input, and returns the body as text.
 * DownloadFile checks the target path and clears any old copy, then sends its request through
 * Business and wraps the reply with a file path. Init passes a JSON configuration built from
 * Global.inf to the native library, and BusinessExt forwards raw input to the native Busi entry
 * point. Each public method reports 0 or -1 and logs its inputs and outputs through
 * Global.writeLog.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Common;
using DordaVik.Variables;
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json;

namespace DordaVik.Helper
{
    /// <summary>
    /// Each public method resets its output first and turns failures into a -1 return with an error
    /// text, so callers always read outputData and never see a thrown exception.
    /// </summary>
    class InvokeDllCenter : IInvokeCenter
    {

        /// <summary>
        /// These declarations use ANSI strings and the StdCall convention; every StringBuilder is
        /// an in/out buffer, so the caller must size its capacity before the call or the native
        /// side has no room to write.
        /// </summary>
        [DllImport("HeaSecReadInfo.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Init(StringBuilder pInitInfo, StringBuilder pErrMsg);

        [DllImport("HeaSecReadInfo.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int ReadCardBas(StringBuilder pInitInfo, StringBuilder pBusiCardInfo);

        [DllImport("HeaSecReadInfo.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int VerifyPIN(StringBuilder pOutBuff);

        [DllImport("HeaSecReadInfo.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int ChangePIN(StringBuilder pOutBuff);

        [DllImport("HeaSecReadInfo.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int ReadSFZ(StringBuilder pPath, StringBuilder pOutBuff, StringBuilder pOutBusiBuff);

        [DllImport("HeaSecReadInfo.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int EcQuery(StringBuilder InData, StringBuilder OutData);

        [DllImport("HeaSecReadInfo.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int EcCardQuery(StringBuilder OutData);

        [DllImport("HeaSecReadInfo.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int GetPersonInfo(StringBuilder OutData);

        [DllImport("HeaSecReadInfo.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int DailySinIn(StringBuilder pInData, StringBuilder pOutData);

        [DllImport("HeaSecReadInfo.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Busi(StringBuilder pInData, StringBuilder pOutData);

        /// <summary>
        /// 医保统一业务函数调用
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="outputData"></param>
        /// <returns>-1:中心服务请求异常</returns>
        public int Business(string inputData, ref string outputData)
        {
            outputData = "";
            JObject joErr = new JObject();//组装返回错误信息
            try
            {
                // The endpoint URL, API name and access key come from shared Global state, so it
                // must be loaded before any call.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Global.curEvt.URL);
                request.Method = "POST";
                string timestamp = DordaVik.Common.TimeStamp.get10().ToString();
                string apiName = Global.inf.apiName;
                string apiVersion = "1.0.0";
                string accessKey = Global.inf.AK;
                // The signed string lists the four header parameters in alphabetical key order,
                // and the same timestamp goes into both the signature and its header, so the two
                // always match.
                string strlist = "_api_access_key=" + accessKey + "&_api_name=" + apiName + "&_api_timestamp=" + timestamp + "&_api_version=" + apiVersion;
                string SignatureStr = DordaVik.Common.Encrypt.SHA256EncryptStr(strlist);
                request.ContentType = "application/json";
                request.Headers.Add("_api_timestamp", timestamp);
                request.Headers.Add("_api_name", apiName);
                request.Headers.Add("_api_version", apiVersion);
                request.Headers.Add("_api_access_key", accessKey);
                request.Headers.Add("_api_signature", SignatureStr);

                byte[] bs = Encoding.UTF8.GetBytes(inputData);
                request.ContentLength = bs.Length;
                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                HttpWebResponse response = null;
                try
                {
                    // GetResponse throws WebException for non-success HTTP status codes, so an
                    // error body from the server arrives through the catch below.
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException webEx)
                {
                    // If the exception carries no response, as on a timeout, reading it throws,
                    // and the outer catch reports the error instead.
                    HttpWebResponse errResponse = (HttpWebResponse)webEx.Response;
                    Stream errStream = errResponse.GetResponseStream();
                    StreamReader errSr = new StreamReader(errStream, Encoding.UTF8);
                    string error = errSr.ReadToEnd();

                    //组装返回错误信息
                    outputData = JsonHelper.setExceptionJson(-99, "异常返回", error).ToString();
                    return -1;
                }
                outputData = getResponseData(response);
                // Parsing acts only as a check: a body that is not valid JSON throws, and the
                // outer catch overwrites outputData with an infcode -1 error, even though the HTTP
                // call itself succeeded.
                joErr = JObject.Parse(outputData);//转换如果异常就进入catch
                return 0;
            }
            catch (Exception ex)
            {
                // joErr is still empty here because Parse is the last step that assigns it, so
                // these Add calls cannot collide with existing keys.
                joErr.Add("infcode", -1);
                joErr.Add("err_msg", "调用中心服务异常invokeCenterService(1):" + ex.Message);
                outputData = JsonHelper.toJsonString(joErr);
                return -1;
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="outputData"></param>
        /// <returns>-1:下载异常</returns>
        public int DownloadFile(string inputData, ref string outputData)
        {
            outputData = "";
            string srErr = String.Empty;
            int errorCode = 0;//errorCode：通过errorCode+ errorMessage返回错误信息
            try
            {
                JObject jo = JObject.Parse(inputData);
                // A missing input, fsDownloadIn or filename node throws here and is reported as
                // error -100.
                string filename = (string)jo["input"]["fsDownloadIn"]["filename"];
                // The local named Path hides System.IO.Path, which is why the lines below write
                // the class with its full namespace.
                string Path = Global.curEvt.path + "\\YBDLOAD\\" + filename;
                string downloadDir = System.IO.Path.GetFullPath(Global.curEvt.path + "\\YBDLOAD").TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
                string fullFilePath = System.IO.Path.GetFullPath(Path);
                // GetFullPath resolves relative segments, so a filename such as "..\a.txt" becomes
                // a path outside YBDLOAD, fails this prefix test and is rejected; the trailing
                // separator added above stops a sibling folder such as YBDLOAD2 from passing.
                if (!fullFilePath.StartsWith(downloadDir, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("文件名无效:" + filename);
                }
                if (!System.IO.Directory.Exists(Global.curEvt.path + "\\YBDLOAD"))
                {
                    System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(Global.curEvt.path + "\\YBDLOAD");
                }
                // An older file with the same name is removed before the request, so a stale copy
                // never stays behind under the returned path.
                if (File.Exists(Path))
                    File.Delete(Path);

                // The download request goes through the same signed HTTP call as other business
                // requests, with the unchanged input JSON.
                int rtn = this.Business(inputData, ref outputData);
                Global.writeLog("DLL下载文件返回:[" + rtn + "]", inputData, outputData);
                if (0 == rtn)
                {
                    dynamic joReturn = new JObject();
                    joReturn.errorCode = errorCode;
                    // On success errorMessage holds the raw center response text, and filePath
                    // gives the caller the local target path.
                    joReturn.errorMessage = outputData;
                    joReturn.filePath = Path; //新增返回文件路径和文件名
                    outputData = joReturn.ToString();
                }
                else
                {
                    errorCode = -100;
                    dynamic joReturn = new JObject();
                    joReturn.errorCode = errorCode;//-100：下载异常
                    joReturn.errorMessage = outputData;
                    outputData = joReturn.ToString();
                    // This early return and the catch below both still run the finally block, so
                    // every outcome is logged once more with the center URL.
                    return -1;
                }
            }
            catch (Exception ex)
            {
                errorCode = -100;
                srErr = ex.Message;
                dynamic joErr = new JObject();
                joErr.errorCode = errorCode;
                joErr.errorMessage = srErr;
                outputData = joErr.ToString();
                return -1;
            }
            finally
            {
                Global.writeLog("DownloadCenterFile(" + Global.curEvt.URL + ")", inputData, outputData);
            }
            return 0;
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="outputData"></param>
        /// <param name="pErrMsg"></param>
        /// <returns>-1:上传异常</returns>
        public int UploadFile(string inputData, ref string outputData, ref string pErrMsg)
        {
            pErrMsg = "";
            outputData = "";
            JObject joErr = new JObject();
            try
            {
                // Line breaks and tabs are removed from the input, including any inside JSON
                // string values.
                inputData = inputData.Replace("\n", "").Replace("\t", "").Replace("\r", "");

                StringBuilder pErrMsg1 = new StringBuilder(4096);
                StringBuilder pOutBuff = new StringBuilder(40960);

                int rtn = 0;

                if (rtn != 0)
                {
                    outputData = pOutBuff.ToString();
                    pErrMsg = pErrMsg1.ToString();
                    return -1;
                }
                outputData = pOutBuff.ToString();
                return 0;
            }
            catch (Exception ex)
            {
                // On an exception outputData stays empty and the reason goes only to pErrMsg.
                pErrMsg = "invokeUploadFileByDLL.UploadFile 异常:" + ex.Message;
                return -1;
            }
            finally
            {
                Global.writeLog("invokeUploadFileByDLL.UploadFile医保动态库上传业务函数", inputData, outputData);
            }
        }
        /// <summary>
        /// 外挂DLL初始化
        /// </summary>
        /// <param name="pErrMsg"></param>
        /// <returns></returns>
        public int Init(ref string pErrMsg)
        {
            int result = -1;
            pErrMsg = "";
            JObject joInitInfo = new JObject();
            try
            {
                // These keys form the configuration JSON that the native Init reads; the access
                // key, secret key, org id and area code come from Global.inf, so it must be filled
                // before this call.
                joInitInfo.Add("IP", "203.0.113.20");
                joInitInfo.Add("PORT", "8086");
                joInitInfo.Add("TIMEOUT", "120");   //默认2分钟
                joInitInfo.Add("LOG_PATH", @"D:\log\");
                joInitInfo.Add("EC_URL", "http://203.0.113.207:10086/localcfc/api/hsecfc/localQrCodeQuery");
                joInitInfo.Add("CARD_PASSTYPE", "1");
                joInitInfo.Add("API_NAME", "hssServives");
                joInitInfo.Add("API_VERSION", "1.0.0");
                joInitInfo.Add("ACCESS_KEY", Global.inf.AK);
                joInitInfo.Add("SECRETKEY", Global.inf.SK);
                joInitInfo.Add("ORG_ID", Global.inf.hospitalNO);
                joInitInfo.Add("EXT", "");
                joInitInfo.Add("AREA_CODE", Global.inf.areaCode);

                StringBuilder pInitInfo = new StringBuilder(joInitInfo.ToString());
                StringBuilder pErrMsg1 = new StringBuilder(2048);
                // Overload resolution picks the extern Init(StringBuilder, StringBuilder) here,
                // not this method, because the arguments are StringBuilders.
                result = Init(pInitInfo, pErrMsg1);
                // The native error buffer holds 2048 characters, so a longer message cannot fit
                // into it.
                pErrMsg = pErrMsg1.ToString();
                return result;
            }
            catch (Exception ex)
            {
                pErrMsg = "Init 异常:" + ex.Message;
                return -1;
            }
            finally
            {
                // The log uses a deep copy with the secret key masked, so joInitInfo keeps its
                // real values; if an exception came before SECRETKEY was added, the key is absent
                // and the mask step is skipped.
                JObject joLogInfo = (JObject)joInitInfo.DeepClone();
                if (joLogInfo["SECRETKEY"] != null)
                    joLogInfo["SECRETKEY"] = "******";
                // result stays -1 when an exception was thrown, so the log shows -1 followed by
                // the error text.
                Global.writeLog("Init(" + Global.inf.centerURL + ")", joLogInfo.ToString(), result.ToString() + pErrMsg);
            }
        }

        /// <summary>
        /// 其他社保动态库调用
        /// </summary>
        /// <returns></returns>
        public int BusinessExt(string inputData, ref string outputData)
        {
            outputData = "";
            string funNo = Global.curEvt.funNo;      //业务功能编号
            try
            {
                // The inner try handles the native call and logs the credit and business ids with
                // the return code; the outer try then logs the function number with the input and
                // output, so a call writes those two entries in that order.
                int rtn = -1;
                JObject joErr = new JObject();
                try
                {
                    StringBuilder pInData = new StringBuilder(inputData);
                    StringBuilder pOutData = new StringBuilder(40960);
                    // The native return code is passed back to the caller as it is, so any nonzero
                    // value the library uses for an error reaches the caller unchanged.
                    rtn = Busi(pInData, pOutData);
                    outputData = pOutData.ToString();
                    Global.writeLog("DLL返回:" + outputData);
                    return rtn;
                }
                catch (Exception ex)
                {
                    // The inner catch handles every exception from the native call, so the outer
                    // catch is reached only when the logging in the inner finally throws.
                    outputData = "Busi 异常:" + ex.Message;
                    return -1;
                }
                finally
                {
                    Global.writeLog("Busi(" + Global.inf.centerURL + ")", Global.inf.CreditID + ":" + Global.inf.BusinessID, rtn.ToString());
                }
            }
            catch (Exception ex)
            {
                outputData = "业务函数[" + funNo + "]异常:" + ex.Message;
                return -1;
            }
            finally
            {
                Global.writeLog("业务函数[" + funNo + "]", inputData, outputData);
            }
        }
        /// <summary>
        /// 获取http返回结果
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private string getResponseData(HttpWebResponse response)
        {
            string ContentsReceives = "";
            // A null response yields an empty string; otherwise the whole body is read as UTF-8,
            // and both the reader and the response are closed so the connection is released.
            if (response != null)
            {
                Stream rspStream = response.GetResponseStream();
                StreamReader sr = new StreamReader(rspStream, Encoding.GetEncoding("UTF-8"));
                ContentsReceives = sr.ReadToEnd();
                sr.Close();
                response.Close();
            }
            return ContentsReceives;
        }
    }
}
