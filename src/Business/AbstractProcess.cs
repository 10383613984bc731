/*
 * Base class for the business flows below: each subclass implements Process and ends it through
 * one of the protected helpers, which build a CallResult. The helpers share the mutable outParam
 * string with subclasses. Subclasses usually fill it through a service call's out parameter, and
 * then Success returns it or Error folds it into exception JSON. Success and Exception also write
 * a log entry named after the concrete subclass. Each instance creates its own service and invoker
 * objects, so a flow's calls go through those instances.
 */
using System;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Variables;
using DordaVik.Entity;

namespace DordaVik.Business
{
    /// <summary>
    /// 医保通用业务流程抽象类
    /// </summary>
    abstract internal class AbstractProcess
    {

        public JObject OrginalInput { get; set; }

        public bool UseOrginal { get; set; }

        public bool MergeOrginal { get; set; }
        public abstract CallResult Process(JObject input);

        #region 一些常用的方法封装

        /// <summary>
        /// 业务调用成功
        /// </summary>
        /// <returns></returns>
        protected CallResult Success()
        {
            return Success("成功");
        }

        /// <summary>
        /// 业务调用成功
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        protected CallResult Success(string msg)
        {
            // Success returns whatever outParam holds at this moment, so a subclass must set
            // outParam before calling it; with no prior assignment the caller gets the initial
            // empty string.
            Global.writeLog(GetType().Name, msg, outParam);
            return new CallResult(0, msg, outParam);
        }

        /// <summary>
        /// 业务调用异常
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        protected CallResult Exception(int code, string errMsg, string param)
        {
            // outParam is replaced here by the exception JSON, so the earlier detail survives only
            // as param, which is also passed as the fourth CallResult argument.
            outParam = JsonHelper.setExceptionJson(code, errMsg, param).ToString();
            Global.writeLog(GetType().Name, errMsg, outParam);
            return new CallResult(code, errMsg, outParam, param);
        }

        /// <summary>
        /// 处理错误
        /// </summary>
        /// <param name="outData"></param>
        /// <returns></returns>
        protected CallResult Parse(String outData)
        {
            //从字符串中解析标准的医保反馈对象
            BaseResult result = JsonHelper.toObject<BaseResult>(JObject.Parse(outData));
            // Maps the standard response fields: infcode becomes the result code, err_msg the
            // message and output the data string, with the raw text kept alongside.
            return new CallResult(result.infcode, result.err_msg, result.output.ToString(), outData);
        }

        /// <summary>
        /// 处理错误
        /// </summary>
        /// <param name="outData"></param>
        /// <returns></returns>
        protected CallResult Parse(JObject outData)
        {
            return Parse(outData.ToString());
        }

        /// <summary>
        /// 业务调用异常
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        protected CallResult Error(int code, string errMsg)
        {
            // Passes the current outParam as param, so the detail left by the last failed service
            // call is embedded in the exception JSON before outParam is overwritten.
            return Exception(code, errMsg, outParam);
        }

        /// <summary>
        /// 业务调用异常
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        protected CallResult Exception(string errMsg, string param)
        {
            return Exception(-1, errMsg, param);
        }

        /// <summary>
        /// 业务调用异常
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        protected CallResult Exception(string errMsg)
        {
            return Exception(-1, errMsg, outParam);
        }

        /// <summary>
        /// 业务调用异常
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected CallResult Exception()
        {
            // Same as Exception(string) but with an empty message.
            return Exception(-1, "", outParam);
        }
        protected CallResult IrisReturn(string msg)
        {
            return IrisReturn(msg, null);
        }
        protected CallResult IrisReturn(string msg, JObject obj)
        {
            // IrisReturn always reports code 0 whatever the message says; obj may be null, as in
            // the one-argument overload.
            outParam = JsonHelper.setIrisReturnValue(0, msg, obj).ToString();
            return new CallResult(0, msg, outParam, obj);
        }
        /// <summary>
        /// 处理错误
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        protected CallResult Error(string errMsg)
        {
            return Error(-1, errMsg);
        }

        #endregion

        /// <summary>
        /// Service helpers are created per process instance, so each flow object holds its own set.
        /// </summary>
        protected CenterBusiness cBus = new CenterBusiness();
        protected HisMainBusiness hBus = new HisMainBusiness();
        protected HisIrisServices hIS = new HisIrisServices();
        protected MIIrisServices mIS = new MIIrisServices();
        protected InvokeHelper invoker = new InvokeHelper();

        /// <summary>
        /// Initialised to an empty string so Success never returns null even when no call filled
        /// it.
        /// </summary>
        protected String outParam = "";
        protected String errMsg = "";
    }

    internal class IrisServices
    {
    }
}
