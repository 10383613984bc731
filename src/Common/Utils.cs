/*
 * Static helpers that format times and dates, read insurance identifiers from the current patient
 * in Global.pat, store extra patient data and hash text.
 */
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;
using DordaVik.Variables;

namespace DordaVik.Common
{
    /// <summary>
    /// 通用转换方法
    /// </summary>
    public static class Utils
    {
        public static string GetShortDateTimeNow()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 就诊凭证编号：社保卡（03）的凭证为 "卡号|卡业务信息"，withBusiInfo 为 false 时只取卡号
        /// </summary>
        public static string ConvertMdtrtcertNo(bool withBusiInfo)
        {
            // Only type 03 with withBusiInfo false is cut: "123|abc" gives "123". A number with no
            // bar comes back whole.
            if (Global.pat.mdtrtcertType == "03" && !withBusiInfo)
                return Global.pat.mdtrtcertNO.Split('|')[0];
            return Global.pat.mdtrtcertNO;
        }

        /// <summary>
        /// 参保地医保区划，未取得时为就医地区划
        /// </summary>
        public static string GetInsuCode()
        {
            return string.IsNullOrEmpty(Global.pat.insuplc_admdvs) ? Global.inf.areaCode : Global.pat.insuplc_admdvs;
        }

        /// <summary>
        /// 参保地所属统筹区（市级）编码
        /// </summary>
        public static string GetInsuOrgCode()
        {
            string insuCode = GetInsuCode();
            // Keeps the first four characters and appends 00, so 410105 becomes 410100. Codes
            // shorter than four characters come back unchanged.
            return insuCode.Length < 4 ? insuCode : insuCode.Substring(0, 4) + "00";
        }

        /// <summary>
        /// HIS 就诊号中的 "||" 转为 "-"
        /// </summary>
        public static string convertAdmDr(string admDr)
        {
            return (admDr ?? "").Replace("||", "-");
        }

        /// <summary>
        /// 毫秒时间戳转 yyyy-MM-dd HH:mm:ss，非时间戳原样返回
        /// </summary>
        public static string ConvertLongToDate(string timestamp)
        {
            long ms;
            // The text is read as milliseconds since the Unix epoch and shown in local time, so a
            // 10-digit seconds value is still treated as milliseconds. Non-numeric input comes
            // back unchanged, with null as empty. Values outside the DateTimeOffset range throw.
            if (!long.TryParse(timestamp, out ms)) return timestamp ?? "";
            return DateTimeOffset.FromUnixTimeMilliseconds(ms).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 日期转 yyyy-MM-dd，无法识别时原样返回
        /// </summary>
        public static string ConvertShortDate(string dateTime)
        {
            DateTime dt;
            // Parsing uses the invariant culture, so the accepted formats do not depend on machine
            // settings. Unparsable or null input comes back as given.
            if (!DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return dateTime;
            return dt.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 去掉日期中的分隔符
        /// </summary>
        public static string ConvertNoSplitDate(string dateTime)
        {
            // A yyyy-MM-dd HH:mm:ss value becomes yyyyMMddHHmmss. Null input throws.
            return dateTime.Replace("-", "").Replace("/", "").Replace(":", "").Replace(" ", "");
        }

        /// <summary>
        /// 保存到患者扩展信息
        /// </summary>
        public static void ExpandData(string key, object value)
        {
            // An existing key is overwritten, and null is stored as an explicit JSON null rather
            // than removing the key.
            Global.pat.joExpContent[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }
    }

    public static class TimeStamp
    {
        /// <summary>
        /// 10 位（秒）时间戳
        /// </summary>
        public static long get10()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }

    public static class Encrypt
    {
        /// <summary>
        /// SHA256 小写十六进制
        /// </summary>
        public static string SHA256EncryptStr(string str)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str));
                // The result is the lowercase hex of the hash of the UTF-8 bytes, with no dashes
                // and always 64 characters.
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
