/*
 * Wraps the native social-security card driver and the national electronic-voucher service behind
 * one lazily created shared instance. Each driver method fills StringBuilder buffers through the
 * matching native entry point, copies them to out strings and returns the driver's code. An
 * exception becomes error text, and ret stays -1 when the native call itself threw. Most methods
 * log in a finally block. The token and query paths call the voucher service instead, and
 * parseECTokenOutput copies a token reply into the global patient record.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Variables; 
using System;
using System.Runtime.InteropServices;
using System.Text;
using static System.Net.Mime.MediaTypeNames;


namespace DordaVik.CardReaders
{
    class CardReader: MarshalByRefObject
    { 
        /// <summary>
        /// Lazy&lt;T&gt; builds the single instance on first access to Instance, and its default
        /// mode is thread-safe, so concurrent first callers share one object.
        /// </summary>
        private static readonly Lazy<CardReader> _lazyInstance= new Lazy<CardReader>(() => new CardReader());

        // 提供全局访问点
        public static CardReader Instance => _lazyInstance.Value;

        private CardReader()
        {
        }

        /// <summary>
        /// Stores the service address and user only while both are still empty. Once either is set,
        /// later calls leave the values as they are, and the shared lock guards the check.
        /// </summary>
        public void Initialize(string url, string user)
        {
            lock (_lock)
             {
                if (string.IsNullOrEmpty(URL) && string.IsNullOrEmpty(User))
                {
                    URL = url;
                    User = user;
                }
                else
                {
                    // 如果因为某种原因 url 或 user 已经被设置，不再更新它们
                }
             }
           
        }
        private CardReader(string URL, string User)
        {
            this.URL = URL;
            this.User = User;
        }
 
        private const string DllPath = "HeaSecReadInfo.dll";

        [DllImport(DllPath, EntryPoint = "Init", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int Init(StringBuilder pInitInfo, StringBuilder pErrMsg);

        [DllImport(DllPath, EntryPoint = "ReadCardBas", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int ReadCardBas(StringBuilder pCardInfo, StringBuilder pBusiCardInfo);

        [DllImport(DllPath, EntryPoint = "VerifyPIN", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int VerifyPIN(StringBuilder pOutBuff);

        [DllImport(DllPath, EntryPoint = "ChangePIN", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int ChangePIN(StringBuilder pOutBuff, int nOutBuffLen);

        [DllImport(DllPath, EntryPoint = "ReadSFZ", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int ReadSFZ(StringBuilder pOutBuff, int nOutBuffLen, StringBuilder pSignBuff, int nSignBuffLen);

        [DllImport(DllPath, EntryPoint = "GetQRBase", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetQRBase(int nTimeout, StringBuilder pOutBuff, int nOutBuffLen, StringBuilder pSignBuff, int nSignBuffLen);

        [DllImport("NationECCode.dll", EntryPoint = "NationEcTrans", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr NationEcTrans(StringBuilder strUrl, StringBuilder InData, StringBuilder OutData);

        /// <summary>
        /// Static, so the one lock guards Initialize across the whole process.
        /// </summary>
        private static readonly object _lock= new object();

        public static int count = 0;
        public static int countA = 0;
        public static int countinit = 0;

        private string URL,User;

        private bool initilaized = false;
        //初始化获取控件
        public int Init(string pInitInfo, out string pErrMsg)
        {
            // Returns the driver's code. If the native call throws, for example because the DLL
            // cannot be loaded, ret stays -1 and the exception text becomes pErrMsg.
            pErrMsg = "";
            int ret = -1;
            try
            {
               
                StringBuilder pInitInfo1 = new StringBuilder(pInitInfo);
                // The driver writes its error text into this buffer, so it is allocated with
                // capacity before the call.
                StringBuilder pErrMsg1 = new StringBuilder(2048);
                ret = Init(pInitInfo1, pErrMsg1);
                pErrMsg = pErrMsg1.ToString();
                return ret;
            }
            catch (Exception e)
            {
                pErrMsg= e.Message;
                return ret;
            }
            finally
            {
                  // Runs on both the return and the exception path, so the log line shows the
                  // final code and message.
                  Global.writeLog("初始化",pInitInfo,ret.ToString()+":"+pErrMsg);
            }

        }

        //社保卡读卡
        public int ReadCardBas(out string pCardInfo, out string pBusiCardInfo) //社保卡读卡
        {
            pCardInfo = "";
            pBusiCardInfo = "";
            int ret = -1;
            try
            {

                // The native side gets these buffers with no length argument, so its output has to
                // fit in 2048 characters for the basic card data and 8192 for the business data.
                StringBuilder pCardInfo1 = new StringBuilder(2048) ;
                StringBuilder pBusiCardInfo1 = new StringBuilder(8192);
                ret = ReadCardBas(pCardInfo1, pBusiCardInfo1); 
                pCardInfo = pCardInfo1.ToString();
                pBusiCardInfo= pBusiCardInfo1.ToString();
                return ret;

            }
            catch (Exception e)
            {
                  
                    // Only pCardInfo carries the exception text, and pBusiCardInfo stays empty.
                    pCardInfo = "ReadCardBas异常:" + e.Message;
                 



                return ret;

            }
            finally
            {

                Global.writeLog("读社保卡(ReadCardBas)","无", "返回结果：" + ret.ToString() + "|pCardInfo：" + pCardInfo+ "|pBusiCardInfo：" + pBusiCardInfo);
            }
               
        }


        //验证社保卡PIN码
        public int VerifyPIN(out string sOutInfo)
        {
            sOutInfo = "";
            int ret = -1;
            try
            {
                // A 1024-character buffer receives whatever the PIN check writes back.
                StringBuilder pOutBuff = new StringBuilder(1024);
                ret = VerifyPIN(pOutBuff);
                sOutInfo = pOutBuff.ToString();
                return ret;

            }
            catch (Exception e)
            {
                     
                sOutInfo = "iVerifyPIN异常:" + e.Message;
                return ret;

            }
            finally
            {
                 Global.writeLog("调用社保卡iVerifyPIN函数：","入参传空", sOutInfo);
            }
        }

        //读取电子社保卡身份码
        public int ReadSFZ(out string OutBuff)
        {
            OutBuff = "";
            int ret = -1;
            try
            {
                StringBuilder pOutBuff = new StringBuilder(1024);
                StringBuilder pSignBuff = new StringBuilder(1024);
 

                // Unlike the other calls, this entry point receives each buffer's length, 1024 for
                // both.
                ret = ReadSFZ(pOutBuff, 1024, pSignBuff, 1024);
                OutBuff= pOutBuff.ToString();
                // The signature buffer is not returned to the caller. It is stored on the global
                // patient's card as its business code.
                Global.pat.card.BusinessCode = pSignBuff.ToString();
                return ret;

            }
            catch (Exception e)
            {
              
                    OutBuff = "ReadSFZ 异常:" + e.Message;
             






                return ret;

            }
           
        }

        //获取电子社保卡动态二维码
        public int ReadECToken(string URL, string inputParam, out string sOutPar)
        {
            // Posts inputParam to the given URL through the voucher library. It returns 0 only
            // when the reply parses as JSON with code "0", and any other code gives -1. A reply
            // that is not JSON throws and is reported as an exception.
            sOutPar = "";
            try
            {
                  
                    StringBuilder osURL1 = new StringBuilder(URL);
                    StringBuilder InData1 = new StringBuilder(inputParam);
                    // The reply buffer holds 40960 characters (1024 × 10 × 4).
                    StringBuilder OutData1 = new StringBuilder(1024*10 * 4);

                    NationEcTrans(osURL1, InData1, OutData1);

                    sOutPar = OutData1.ToString();
                    if (JsonHelper.getDestValue(JObject.Parse(sOutPar), "code") != "0")
                    {
                        return -1;
                    }

                return 0;

                  

            }
            catch (Exception e)
            {
                 sOutPar = "ReadECToken 异常:" + e.Message;

                return -1;
            }
            finally
            {
                // Logs the URL, the request and either the reply or the exception text for every
                // outcome.
                Global.writeLog("ReadECToken(" + URL + ")", inputParam, sOutPar);
            }
           

        }
        //电子凭证查询
        public int ECQuery(out string OutBuff)
        {
            OutBuff = "";

            try
            {
                // Builds an ec.query request from the hospital, operator, office and business type
                // held in global state, and returns whatever the voucher API wrapper returns. Only
                // a thrown exception maps to -1 here.
                var businessData = new EcQueryData();  
                businessData.orgId = Global.inf.hospitalNO;
                businessData.operatorId = Global.user.ID;
                businessData.operatorName = Global.user.name;
                businessData.officeId = Global.user.officeID;
                businessData.officeName = Global.user.officeName;
                businessData.businessType = Global.businessType;


                NationECInput param = new NationECInput();
                param.data = businessData;
                param.orgId = Global.inf.hospitalNO;
                param.transType = "ec.query";
                param.extra = "";

                // The wrapper is created per call with the configured voucher address.
                NationECCodeAPI api = new NationECCodeAPI(Global.inf.ecURL);
                return api.NationEcTrans(param, out OutBuff);
                
            }
            catch (Exception e)
            {
                 
                    OutBuff = "ECQuery 异常:" + e.Message;

                return -1;
            }
           
        }

        /// <summary>
        /// Copies the token, ID number, name, ID type and insured area from the reply's data object
        /// into the global patient. It reuses the token as the treatment certificate number and
        /// returns the input unchanged. Invalid JSON throws to the caller.
        /// </summary>
        public static string parseECTokenOutput(string data)
        {
            var outobj = JObject.Parse(data);
            Global.pat.ecToken = JsonHelper.getDestValue(outobj, "data.ecToken");
            Global.pat.certNO = JsonHelper.getDestValue(outobj, "data.idNo");
            Global.pat.name = JsonHelper.getDestValue(outobj, "data.userName");
            Global.pat.certType = JsonHelper.getDestValue(outobj, "data.idType");
            Global.pat.insuplc_admdvs = JsonHelper.getDestValue(outobj, "data.insuOrg");
            Global.pat.mdtrtcertNO = Global.pat.ecToken;
            return data;
        }

    }
}
