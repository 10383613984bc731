/*
 * Carries the outcome of a business call: a numeric code, an error message, a string payload and
 * an untyped payload. Code 0 counts as success.
 */
using System;
using Newtonsoft.Json;//必须要添加的数据解析类引用
using Newtonsoft.Json.Linq;
using DordaVik;
using DordaVik.Variables;

namespace DordaVik.Business
{
    public class CallResult
    {
        public int Code { get; set; }
        public string ErrMsg { get; set; }
        public string Data { get; set; }

        public object PureData { get; set; }

        public CallResult(int code, string errMsg, string data)
        {
            this.Code = code;
            this.ErrMsg = errMsg;
            this.Data = data;
            // With no separate object given, the string payload doubles as the untyped one.
            this.PureData = data; 
        }

        public CallResult(int code, string errMsg, string data, Object pure)
        {
            this.Code = code;
            this.ErrMsg = errMsg;
            this.Data = data;
            this.PureData = pure;
        }

        public bool Success => Code == 0; 
    }

}
