using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using DordaVik.Entity;
using DordaVik.Variables;

namespace DordaVik.Helper
{
    /// <summary>
    /// 调用医保中心、医保平台与 HIS 服务
    /// </summary>
    class InvokeHelper
    {
        private IInvokeCenter center = new InvokeDllCenter();

        /// <summary>
        /// 调用医保中心交易
        /// </summary>
        public JObject invokeCenterService(TradeEnum trade, JObject input)
        {
            string infno = trade.GetCode();
            Global.curEvt.funNo = infno;
            string inpar = JsonHelper.setCenterInpar(infno, input);
            string outpar = "";
            center.Business(inpar, ref outpar);
            Global.writeLog("invokeCenterService(" + infno + ")", inpar, outpar);
            JObject joRtn = JObject.Parse(outpar);
            if (joRtn["infcode"] == null)
            {
                //未到达中心时的异常返回转为中心返回格式
                JObject joErr = new JObject();
                joErr.Add("infcode", -1);
                joErr.Add("err_msg", JsonHelper.getDestValue(joRtn, "errorMessage"));
                return joErr;
            }
            return joRtn;
        }

        /// <summary>
        /// 调用医保平台服务
        /// </summary>
        public JObject invokeInsuService(string json, string title)
        {
            return post(Global.insuConfig, json, title);
        }

        /// <summary>
        /// 调用 HIS 服务
        /// </summary>
        public JObject invokeHISService(string json, string title)
        {
            return post(Global.hisConfig, json, title);
        }

        private JObject post(IrisConfigue config, string json, string title)
        {
            string outpar = "";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(config.url);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Headers.Add("Authorization", config.authorization);
                byte[] bs = Encoding.UTF8.GetBytes(json);
                request.ContentLength = bs.Length;
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    outpar = sr.ReadToEnd();
                }
                return JObject.Parse(outpar);
            }
            catch (Exception ex)
            {
                JObject joErr = JsonHelper.setExceptionJson(-1, title + "调用异常", ex.Message);
                outpar = joErr.ToString();
                return joErr;
            }
            finally
            {
                Global.writeLog(title + "(" + config.url + ")", json, outpar);
            }
        }
    }
}
