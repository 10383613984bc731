using System;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DordaVik.Variables;

namespace DordaVik.Helper
{
    /// <summary>
    /// JSON 读取、组装与中心/平台返回值解析
    /// </summary>
    public static class JsonHelper
    {
        private static int msgSeq = 0;

        /// <summary>
        /// 按路径（如 "output.setlinfo.setl_id"、"params[0].admID"）取值，不存在时返回 ""
        /// </summary>
        public static string getDestValue(JObject jo, string path)
        {
            if (jo == null) return "";
            JToken token = jo.SelectToken(path);
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined) return "";
            if (token is JValue value) return Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture);
            return token.ToString();
        }

        /// <summary>
        /// 组装异常返回 {errorCode, errorMessage}
        /// </summary>
        public static JObject setExceptionJson(int errorCode, string errorMessage, string param)
        {
            JObject jo = new JObject();
            jo.Add("errorCode", errorCode);
            jo.Add("errorMessage", string.IsNullOrEmpty(param) ? errorMessage : errorMessage + "：" + param);
            return jo;
        }

        /// <summary>
        /// 组装平台返回 {errorCode, errorMessage, result}
        /// </summary>
        public static JObject setIrisReturnValue(int errorCode, string errorMessage, JObject result)
        {
            JObject jo = new JObject();
            jo.Add("errorCode", errorCode);
            jo.Add("errorMessage", errorMessage);
            jo.Add("result", result);
            return jo;
        }

        /// <summary>
        /// 解析医保中心返回，返回 infcode（0 成功），errMsg 为 err_msg
        /// </summary>
        public static int parseCenterRtnValue(JObject jo, out string errMsg)
        {
            errMsg = "";
            if (jo == null || jo["infcode"] == null)
            {
                errMsg = jo == null ? "中心无返回" : (jo["errorMessage"] != null ? getDestValue(jo, "errorMessage") : jo.ToString());
                return -1;
            }
            errMsg = getDestValue(jo, "err_msg");
            int infcode;
            if (!int.TryParse(getDestValue(jo, "infcode"), out infcode)) return -1;
            return infcode;
        }

        /// <summary>
        /// 解析 HIS/医保平台返回，返回 errorCode（0 成功），errMsg 为 errorMessage
        /// </summary>
        public static int parseIrisRtnValue(JObject jo, out string errMsg)
        {
            errMsg = "";
            if (jo == null || jo["errorCode"] == null)
            {
                errMsg = jo == null ? "无返回" : jo.ToString();
                return -1;
            }
            errMsg = getDestValue(jo, "errorMessage");
            int errorCode;
            if (!int.TryParse(getDestValue(jo, "errorCode"), out errorCode)) return -1;
            return errorCode;
        }

        public static T toObject<T>(JObject jo)
        {
            return jo.ToObject<T>();
        }

        /// <summary>
        /// 取中心返回的 output 节点转换为对象
        /// </summary>
        public static T getOutput<T>(JObject jo)
        {
            JToken output = jo["output"];
            if (output == null || output.Type != JTokenType.Object) return Activator.CreateInstance<T>();
            return output.ToObject<T>();
        }

        public static string toJsonString(JObject jo)
        {
            return jo.ToString(Formatting.None);
        }

        public static string Compress(JObject jo)
        {
            return jo == null ? "" : jo.ToString(Formatting.None);
        }

        /// <summary>
        /// 组装医保中心交易报文
        /// </summary>
        public static string setCenterInpar(string infno, JObject input)
        {
            string now = DateTime.Now.ToString("yyyyMMddHHmmss");
            int seq = Interlocked.Increment(ref msgSeq) % 10000;
            JObject jo = new JObject();
            jo.Add("infno", infno);
            jo.Add("msgid", Global.inf.hospitalNO + now + seq.ToString().PadLeft(4, '0'));
            jo.Add("mdtrtarea_admvs", Global.inf.areaCode);
            jo.Add("insuplc_admdvs", Global.pat.insuplc_admdvs);
            jo.Add("recer_sys_code", Global.inf.recivedSystem);
            jo.Add("dev_no", Global.inf.dev_no);
            jo.Add("dev_safe_info", Global.inf.dev_safe_info);
            jo.Add("cainfo", Global.inf.cainfo);
            jo.Add("signtype", Global.inf.signatureType);
            jo.Add("infver", Global.inf.version);
            jo.Add("opter_type", Global.user.type);
            jo.Add("opter", Global.user.ID);
            jo.Add("opter_name", Global.user.name);
            jo.Add("inf_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            jo.Add("fixmedins_code", Global.inf.hospitalNO);
            jo.Add("fixmedins_name", Global.inf.hospitalName);
            jo.Add("sign_no", Global.curEvt.signno);
            jo.Add("input", input);
            return jo.ToString(Formatting.None);
        }
    }
}
