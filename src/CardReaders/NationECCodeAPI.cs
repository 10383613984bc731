/*
 * Wraps the native NationECCode.dll call for electronic insurance vouchers. A NationECInput is
 * serialized to JSON with Newtonsoft and passed along with the service URL given to the
 * constructor. The library's reply is read back from a preallocated buffer as a string.
 * EcQueryData is one payload shape for the data field.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json;

namespace DordaVik.CardReaders
{
    /// <summary>
    /// 国家医保电子凭证动态库 NationECCode.dll
    /// </summary>
    class NationECCodeAPI
    {
        [DllImport("NationECCode.dll", EntryPoint = "NationEcTrans", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr NationEcTrans(StringBuilder strUrl, StringBuilder InData, StringBuilder OutData);

        private readonly string url;

        public NationECCodeAPI(string url)
        {
            this.url = url;
        }

        /// <summary>
        /// 调用电子凭证交易，outData 为动态库返回的 JSON
        /// </summary>
        public int NationEcTrans(NationECInput input, out string outData)
        {
            // The capacity sets the size of the buffer marshaled to the library, 40960 characters,
            // which bounds the reply text.
            StringBuilder outBuff = new StringBuilder(40960);
            NationEcTrans(new StringBuilder(url), new StringBuilder(JsonConvert.SerializeObject(input)), outBuff);
            outData = outBuff.ToString();
            return 0;
        }
    }

    class NationECInput
    {
        public string orgId;
        public string transType;
        public object data;
        public string extra;
    }

    class EcQueryData
    {
        public string orgId;
        public string operatorId;
        public string operatorName;
        public string officeId;
        public string officeName;
        public string businessType;
    }
}
