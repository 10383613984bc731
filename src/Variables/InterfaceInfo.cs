/*
 * Carries one set of insurance-interface settings as public fields and has no behaviour of its
 * own. Every string starts as an empty string, and both nested groups are built with the object,
 * so a new instance gives no null until a caller assigns one.
 */
namespace DordaVik.Variables
{
    /// <summary>
    /// 医保接口信息（HIS 业务字典 interfaceinfo 与 CenterURL2 解析所得）
    /// </summary>
    public class InterfaceInfo
    {
        /// <summary>
        /// These int fields start at 0 until they are filled in.
        /// </summary>
        public int hospitalDr;
        public int hisHospitalDr;
        public int interfaceDr;
        public int InsuCurrencyCataLogue;
        public string hospitalName = "";
        public string hospitalNO = "";
        public string hospitalLevel = "";
        public string interfaceID = "";
        public string centerURL = "";
        public string centerURL2 = "";
        public string areaCode = "";
        public string dllName = "";
        public string version = "";
        public string signatureType = "";
        public string recivedSystem = "";
        public string dev_no = "";
        public string dev_safe_info = "";
        public string cainfo = "";
        public string AK = "";
        public string SK = "";
        public string apiName = "";
        public string apiSecretKey = "";
        public string appId = "";
        public string ecURL = "";
        public string cardURL = "";
        public string fixedPointType = "";
        public string CreditID = "";
        public string BusinessID = "";
        /// <summary>
        /// Each InterfaceInfo gets its own MobilePayInfo and PresCirInfo instances, so changing one
        /// object's settings does not touch another's.
        /// </summary>
        public MobilePayInfo MobilePay = new MobilePayInfo();
        public PresCirInfo PresCir = new PresCirInfo();

        /// <summary>
        /// Like the outer class, each nested group only holds strings that default to empty.
        /// </summary>
        public class MobilePayInfo
        {
            public string url = "";
            public string appId = "";
            public string secretKey = "";
            public string privateKey = "";
            public string publicKey = "";
            public string devSafeInfo = "";
        }

        public class PresCirInfo
        {
            public string ak = "";
            public string sk = "";
            public string url = "";
            public string appId = "";
            public string secretKey = "";
            public string privateKey = "";
            public string publicKey = "";
        }
    }
}
