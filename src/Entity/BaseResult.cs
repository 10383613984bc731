/*
 * Holds a center reply: result code, error message and raw output JSON.
 */
using Newtonsoft.Json.Linq;

namespace DordaVik.Entity
{
    /// <summary>
    /// 医保中心标准返回
    /// </summary>
    public class BaseResult
    {
        public int infcode;
        public string err_msg;
        public JToken output;
    }
}
