/*
 * Static helpers turn values into strings for expressions: a plain conversion, three date helpers
 * that pass text on to Utils, a save of a key and value through Utils.ExpandData, and a lookup
 * that maps Global_-prefixed names to values from Global.pat, Global.Set, Global.businessType and
 * Utils. The helpers keep no state of their own, and the lookup reads whatever Global holds at the
 * moment of the call.
 */
using DordaVik.Variables;

namespace DordaVik.Common
{
    // 表达式处理函数类
    internal class ExpressionEvaluator
    {
        /// <summary>
        /// 转为字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ConvertToString(object value)
        {
            // String interpolation turns null into an empty string instead of throwing.
            return $"{value}";
        }
        /// <summary>
        /// 长时间戳转日期格式(yyyy-MM-dd HH:mm:ss)
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static string LongToDate(object timestamp)
        {
            // Unlike the two helpers below, a null timestamp is passed on as null rather than as
            // an empty string.
            string value = timestamp?.ToString();
            return Utils.ConvertLongToDate(value);
        }
        /// <summary>
        /// 日期格式转短日期格式(yyyy-MM-dd)
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string ShortDate(object dateTime)
        {
            // Null becomes an empty string before Utils sees the value.
            string value= (dateTime??"").ToString();
            return Utils.ConvertShortDate(value);
        }
        /// <summary>
        /// 去掉日期格式分隔符显示
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string NoSplitDate(object dateTime)
        {
            string value = (dateTime ?? "").ToString();
            return Utils.ConvertNoSplitDate(value);
        }
        /// <summary>
        /// 保存到扩展表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SaveToExpand(string key,object value)
        {
            // A null key is ignored, while a null value is still passed through.
            if (key == null) return;
            Utils.ExpandData(key, value);
        }
        /// <summary>
        /// 获取全局变量值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GlobaVariables(object value)
        {
            string globalName = value?.ToString();
            // Input without the Global_ prefix, including null, yields an empty string.
            if (globalName != null && globalName.StartsWith("Global_"))
            {
                // Replace removes every occurrence of Global_, not only the prefix, and the
                // remainder must match a case label exactly, so Global_name returns
                // Global.pat.name while Global_Name falls to the default.
                globalName = globalName.Replace("Global_","");
                switch (globalName)
                {
                    case "mdtrtid":
                        return Global.pat.mdtrtID;
                    case "admid":
                        // This is the one case that calls ToString on its field before returning
                        // it.
                        return Global.pat.adm_Dr.ToString();
                    case "gender":
                        return Global.pat.gend;
                    case "name":
                        return Global.pat.name;
                    case "psn":
                        return Global.pat.psn_no;
                    case "birthday":
                        return Global.pat.brdy;
                    case "age":
                        return Global.pat.age;
                    case "insutype":
                        return Global.pat.insuType;
                    case "medtype":
                        return Global.pat.medType;
                    case "certtype":
                        return Global.pat.mdtrtcertType;
                    case "certno":
                        return Global.pat.mdtrtcertNO;
                    case "clearway":
                        return Global.Set.clearingWay;
                    case "insuplc":
                        // These two values come from Utils calls rather than from fields on
                        // Global.
                        return Utils.GetInsuCode();
                    case "insuorg":
                        return Utils.GetInsuOrgCode();
                    case "mdtrtarea":
                        return Global.pat.mdtrtarea_admvs;
                    case "ectoken":
                        return Global.pat.ecToken;
                    case "eccardno":
                        return Global.pat.ecCardNo;
                    case "cardsn":
                        return Global.pat.card.SN;
                    case "settlid":
                        return Global.pat.settlID;
                    case "biztype":
                        return Global.businessType;
                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }
        public object Run(string data,string expression)
        {
            return null;
        }
    }
}
