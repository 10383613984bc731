using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace DordaVik.Variables
{
    /// <summary>
    /// 全局变量：当前患者、接口信息、运行环境、操作员与结算参数
    /// </summary>
    public static class Global
    {
        public static Patients pat = new Patients();
        public static InterfaceInfo inf = new InterfaceInfo();
        public static CurEvt curEvt = new CurEvt();
        public static User user = new User();
        public static Settlement Set = new Settlement();
        public static SelfServiceMachine ssmp = new SelfServiceMachine();
        public static string businessType = "";
        public static string operationType = "";
        public static IrisConfigue hisConfig;
        public static IrisConfigue insuConfig;

        private static readonly object logLock = new object();

        public static void writeLog(string msg)
        {
            try
            {
                string dir = Path.Combine(string.IsNullOrEmpty(curEvt.path) ? AppDomain.CurrentDomain.BaseDirectory : curEvt.path, "Log");
                lock (logLock)
                {
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + msg + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
                //日志写入失败不影响业务
            }
        }

        public static void writeLog(string title, string inParam, string outParam)
        {
            writeLog("【" + title + "】" + Environment.NewLine + "入参：" + inParam + Environment.NewLine + "出参：" + outParam);
        }
    }

    public class CurEvt
    {
        public string path = "";
        public string mac = "";
        public string URL = "";
        public string funNo = "";
        public string signno = "";
        public JArray jaSession = new JArray();
        public bool enabledDebug;
        public bool showJson;
        public bool testMode;
        public bool checkPassWord;
        public Ext ext = new Ext();

        public class Ext
        {
            public bool isOpenAnalysis;
            public string centerMode = "";
            public bool BaseLineMode;
        }
    }

    public class User
    {
        public string ID = "";
        public string name = "";
        public string type = "";
        public string officeID = "";
        public string officeName = "";
        public string hosCode = "";
    }

    public class SelfServiceMachine
    {
        public string cardType = "";
    }

    public class Settlement
    {
        public string settlementWay = "";
        public string clearingWay = "";
        public string minpacunt_drug_trac_cnt = "";
        public string mcs_trac_cnt = "";
        public int hospitalizationsDays;
        public int hospitalizationsTimes;
        public string hisAdmTime = "";
        public string hisDischargeTime = "";
        public string dspoWay = "";
        public string dspoWayRea = "";
    }

    public struct IrisConfigue
    {
        public string ip;
        public string url;
        public string authorization;
    }
}
