/*
 * Runs the insurance side of hospital visits. It sits between the hospital information system
 * (HIS) and the medical insurance center, and keeps its working data in the shared Global members.
 * initEnvironment must run first: it reads INSUConfigure.ini, fills Global.inf from the caller's
 * interfaceinfo JSON, and fills Global.user from the session. Later steps read and write
 * Global.pat: identity checks and the patient-info dialog fill it, the registration dialogs turn
 * it and the HIS diagnoses into request JSON, and the fee upload and settlement methods send or
 * show the results. The Get*Info methods copy fields from the caller's JSON into a fresh Patients
 * object, chosen by a business-type code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DordaVik.Common;
using DordaVik.Entity;
using DordaVik.Forms;
using DordaVik.Helper;
using DordaVik.Variables;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static DordaVik.Variables.Patients;

namespace DordaVik.Business
{
    /// <summary>
    /// Holds no patient data in its own fields. Apart from the four helper instances below, most
    /// methods read or write the static Global members. Calls made out of order therefore see empty
    /// values or values left from earlier calls, for example a registration form shown before
    /// Global.pat was filled.
    /// </summary>
    class HisMainBusiness
    {
        /// <summary>
        /// Each HisMainBusiness gets its own instances of these four helpers. invoker carries every
        /// call to the center and to the insurance service made below. Each call is a JObject
        /// request followed by a check through JsonHelper.parseCenterRtnValue.
        /// </summary>
        private InvokeHelper invoker = new InvokeHelper();
        /// <summary>
        /// This HisIrisServices instance supplies the HIS-side data: patient base info for the name
        /// check, diagnoses for the three registration forms, fees for getFeeDetail, and the input
        /// for the pre- and in-process analysis.
        /// </summary>
        private HisIrisServices hIS = new HisIrisServices();
        /// <summary>
        /// This MIIrisServices instance is used for the catalogue lookup, for converting HIS fees
        /// to insurance codes, for storing and updating uploaded fee rows, and for storing the
        /// selected insurance and identity entries.
        /// </summary>
        private MIIrisServices mIS = new MIIrisServices();
        /// <summary>
        /// This CenterBusiness instance handles card authentication in IdentityVerify, and the
        /// download and save of catalogue files in DownloadDirectory.
        /// </summary>
        private CenterBusiness cBus = new CenterBusiness();
        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <param name="con">out</param>
        public void getHisConfingue(out IrisConfigue con)
        {
            // Each config reader opens INSUConfigure.ini again under Global.curEvt.path. The HIS
            // section supplies the ip, url and authorization values. The code sets the fields of
            // the out parameter without creating it first, which compiles only because
            // IrisConfigue is a struct, so every field it has must be set here.
            IniFile insuFile = new IniFile(Global.curEvt.path + @"\INSUConfigure.ini");
            con.ip = insuFile.ReadValue("HIS", "ip");
            con.url = insuFile.ReadValue("HIS", "url");
            con.authorization = insuFile.ReadValue("HIS", "authorization");
        }
        public void getInsuConfingue(out IrisConfigue con)
        {
            // Reads the same three keys from the INSU section instead of HIS. initEnvironment
            // stores the result in Global.insuConfig, next to the HIS values in Global.hisConfig.
            IniFile insuFile = new IniFile(Global.curEvt.path + @"\INSUConfigure.ini");
            con.ip = insuFile.ReadValue("INSU", "ip");
            con.url = insuFile.ReadValue("INSU", "url");
            con.authorization = insuFile.ReadValue("INSU", "authorization");
        }
        public void getLocalConfingue()
        {
            // Sets the process-wide switches in Global.curEvt from the PreAndInProcessAnalysis and
            // YB sections. Each switch is true only when its value is exactly "1". A missing key,
            // "0", " 1" or "true" all leave the switch off.
            IniFile insuFile = new IniFile(Global.curEvt.path + @"\INSUConfigure.ini");
            // 读取本地参数
            Global.curEvt.ext.isOpenAnalysis = "1".Equals(insuFile.ReadValue("PreAndInProcessAnalysis", "isOpenAnalysis"));//开启事前分析 1=开启 其它为关闭
            // centerMode is kept as the raw string, not as a flag, so any text in YB/mode passes
            // through unchanged, including an empty value when the key is absent.
            Global.curEvt.ext.centerMode = insuFile.ReadValue("YB", "mode");
            Global.curEvt.ext.BaseLineMode = "1".Equals(insuFile.ReadValue("YB", "base"));
            Global.curEvt.enabledDebug = "1".Equals(insuFile.ReadValue("YB", "debug"));
            Global.curEvt.showJson = "1".Equals(insuFile.ReadValue("YB", "mock"));
            Global.curEvt.testMode = "1".Equals(insuFile.ReadValue("YB", "test"));
            Global.curEvt.checkPassWord = "1".Equals(insuFile.ReadValue("YB", "checkPassWord"));
        }
        /// <summary>
        /// 提取session信息
        /// </summary>
        public void getSessionInfo(JObject joSession)
        {
            // The user code from the session is taken only when Global.user.ID is still empty, so
            // an ID set earlier survives a repeated initialisation. The name, office and hospital
            // fields below are overwritten on every call.
            if (string.IsNullOrEmpty(Global.user.ID))
            {
                Global.user.ID = JsonHelper.getDestValue(joSession, "userCode");
            }
            Global.user.name = JsonHelper.getDestValue(joSession, "userName");
            // The user type is fixed to "1", whatever the session holds.
            Global.user.type = "1";
            Global.user.officeID = JsonHelper.getDestValue(joSession, "locID");
            Global.user.officeName = JsonHelper.getDestValue(joSession, "locDesc");
            Global.user.hosCode = JsonHelper.getDestValue(joSession, "hospCode");

        }
        /// <summary>
        ///  提取业务字典中医保接口信息
        /// </summary>
        /// <param name="joInpar">HIS 调用service.dll</param>
        /// <param name="inf">接口信息</param> 
        public void setGlobalInterface(JObject joInpar, out InterfaceInfo inf)
        {
            // Fills a new InterfaceInfo from the business dictionary's key names (HospitalDr, ID,
            // DLLName and so on). The integer fields go through Int32.Parse, so a missing or
            // non-numeric HospitalDr, hisHospitalDr or ID throws. initEnvironment catches that and
            // returns -1.
            inf = new InterfaceInfo();
            inf.hospitalDr = Int32.Parse(JsonHelper.getDestValue(joInpar, "HospitalDr"));
            inf.hisHospitalDr = Int32.Parse(JsonHelper.getDestValue(joInpar, "hisHospitalDr"));
            inf.hospitalName = JsonHelper.getDestValue(joInpar, "HospitalName");
            inf.interfaceDr = Int32.Parse(JsonHelper.getDestValue(joInpar, "ID"));
            // An empty or "0" catalogue value falls back to the interface's own ID. Example: ID 12
            // with InsuCurrencyCataLogue "0" gives 12, and with "35" it gives 35. Any other
            // non-numeric text makes Int32.Parse throw.
            inf.InsuCurrencyCataLogue = "".Equals(JsonHelper.getDestValue(joInpar, "InsuCurrencyCataLogue")) || "0".Equals(JsonHelper.getDestValue(joInpar, "InsuCurrencyCataLogue")) ? inf.interfaceDr : Int32.Parse(JsonHelper.getDestValue(joInpar, "InsuCurrencyCataLogue"));
            inf.interfaceID = JsonHelper.getDestValue(joInpar, "InterfaceID");
            inf.centerURL = JsonHelper.getDestValue(joInpar, "CenterURL");
            inf.centerURL2 = JsonHelper.getDestValue(joInpar, "CenterURL2");
            inf.areaCode = JsonHelper.getDestValue(joInpar, "AreaCode");
            inf.dllName = JsonHelper.getDestValue(joInpar, "DLLName");
            inf.hospitalNO = JsonHelper.getDestValue(joInpar, "HospitalNO");//查询不到的情况 

            // These four values are constants, not read from the dictionary. dev_no comes from the
            // machine's MAC in Global.curEvt, and dev_safe_info starts empty.
            inf.version = "v1.0";//版本号
            inf.signatureType = "SM2"; //签名算法
            inf.recivedSystem = "YBXT";
            inf.dev_safe_info = "";
            inf.dev_no = Global.curEvt.mac;
            if (string.IsNullOrEmpty(inf.InsuCurrencyCataLogue.ToString()))
            {
                var curObj = mIS.GetCommonInterface_Dr(inf.interfaceDr.ToString(), "");
                if (string.IsNullOrEmpty(curObj)) Global.inf.InsuCurrencyCataLogue = Global.inf.interfaceDr;
                else Global.inf.InsuCurrencyCataLogue = Int32.Parse(curObj);
            }
            inf.cainfo = "";
            // centerURL2 holds Base64 text whose UTF-8 decoding is a JSON object. Its core,
            // mobilePay and presCir sections supply the keys and URLs read below. An empty or
            // malformed centerURL2 makes the decode or JObject.Parse throw, and then the whole
            // initialisation fails.
            byte[] fileBytes = Org.BouncyCastle.Utilities.Encoders.Base64.Decode(inf.centerURL2);
            String decodedStr = System.Text.Encoding.UTF8.GetString(fileBytes);
            JObject t_joInpar = JObject.Parse(decodedStr);
            // Paths such as core.ak are dotted lookups into the decoded object. apiSecretKey is
            // read from the same core.sk entry as SK, so the two always hold one value. ecURL and
            // cardURL are read twice with the same result.
            inf.hospitalLevel = JsonHelper.getDestValue(t_joInpar, "core.hospitalLevel");//医院等级
            inf.AK = JsonHelper.getDestValue(t_joInpar, "core.ak");
            inf.SK = JsonHelper.getDestValue(t_joInpar, "core.sk");
            inf.ecURL = JsonHelper.getDestValue(t_joInpar, "core.ecURL");
            inf.cardURL = JsonHelper.getDestValue(t_joInpar, "core.cardURL");
            inf.apiName = JsonHelper.getDestValue(t_joInpar, "core.apiName");
            inf.appId = JsonHelper.getDestValue(t_joInpar, "core.appId");
            inf.apiSecretKey = JsonHelper.getDestValue(t_joInpar, "core.sk");
            inf.ecURL = JsonHelper.getDestValue(t_joInpar, "core.ecURL");
            inf.cardURL = JsonHelper.getDestValue(t_joInpar, "core.cardURL");
            inf.cainfo = JsonHelper.getDestValue(t_joInpar, "core.cainfo");
            // MobilePay and PresCir are sub-objects of the InterfaceInfo. Their fields are set
            // here one by one, and they are never created in this method.
            inf.MobilePay.url = JsonHelper.getDestValue(t_joInpar, "mobilePay.url");
            inf.MobilePay.appId = JsonHelper.getDestValue(t_joInpar, "mobilePay.appId");
            inf.MobilePay.secretKey = JsonHelper.getDestValue(t_joInpar, "mobilePay.secretKey");
            inf.MobilePay.privateKey = JsonHelper.getDestValue(t_joInpar, "mobilePay.privateKey");
            inf.MobilePay.publicKey = JsonHelper.getDestValue(t_joInpar, "mobilePay.publicKey");
            inf.MobilePay.devSafeInfo = JsonHelper.getDestValue(t_joInpar, "mobilePay.devSafeInfo");
            inf.PresCir.ak = JsonHelper.getDestValue(t_joInpar, "presCir.ak");
            inf.PresCir.sk = JsonHelper.getDestValue(t_joInpar, "presCir.sk");
            inf.PresCir.url = JsonHelper.getDestValue(t_joInpar, "presCir.url");
            inf.PresCir.appId = JsonHelper.getDestValue(t_joInpar, "presCir.appId");
            inf.PresCir.secretKey = JsonHelper.getDestValue(t_joInpar, "presCir.secretKey");
            inf.PresCir.privateKey = JsonHelper.getDestValue(t_joInpar, "presCir.privateKey");
            inf.PresCir.publicKey = JsonHelper.getDestValue(t_joInpar, "presCir.publicKey");
            IniFile insuFile = new IniFile(Global.curEvt.path + @"\INSUConfigure.ini");
            Global.inf.fixedPointType = insuFile.ReadValue("FixedPointInfo", "TYPE");
        }

        /// <summary>
        /// 提取业务字典中医保接口信息
        /// </summary>
        /// <param name="joInpar">HIS 调用service.dll</param>
        /// <param name="inf">接口信息</param> 
        public void setGlobalInterface_Plat(JObject joInpar, out InterfaceInfo inf)
        {
            // Platform variant of setGlobalInterface. It sets the same fields and uses the same
            // catalogue fallback, but reads the platform key names: hospitalID,
            // medInsuInterfaceID, interfaceNO, lower-case centerURL, areaCode, dLLName and
            // hospitalNO. initEnvironment picks it only when Global.businessType is "P1".
            inf = new InterfaceInfo();
            inf.hospitalDr = Int32.Parse(JsonHelper.getDestValue(joInpar, "hospitalID"));
            inf.hisHospitalDr = Int32.Parse(JsonHelper.getDestValue(joInpar, "hisHospitalDr"));
            inf.hospitalName = JsonHelper.getDestValue(joInpar, "hospitalName");
            inf.interfaceDr = Int32.Parse(JsonHelper.getDestValue(joInpar, "medInsuInterfaceID"));
            // Same rule as the dictionary variant: "" or "0" takes medInsuInterfaceID. For
            // example, 7 with "0" stays 7.
            inf.InsuCurrencyCataLogue = "".Equals(JsonHelper.getDestValue(joInpar, "InsuCurrencyCataLogue")) || "0".Equals(JsonHelper.getDestValue(joInpar, "InsuCurrencyCataLogue")) ? inf.interfaceDr : Int32.Parse(JsonHelper.getDestValue(joInpar, "InsuCurrencyCataLogue"));
            inf.interfaceID = JsonHelper.getDestValue(joInpar, "interfaceNO");
            inf.centerURL = JsonHelper.getDestValue(joInpar, "centerURL");
            inf.centerURL2 = JsonHelper.getDestValue(joInpar, "centerURL2");
            inf.areaCode = JsonHelper.getDestValue(joInpar, "areaCode");
            inf.dllName = JsonHelper.getDestValue(joInpar, "dLLName");
            inf.hospitalNO = JsonHelper.getDestValue(joInpar, "hospitalNO");//查询不到的情况 

            inf.version = "v1.0";//版本号
            inf.signatureType = "SM2"; //签名算法
            inf.recivedSystem = "YBXT";
            // AK and SK are cleared here and then set again from core.ak and core.sk once
            // centerURL2 is decoded, so the decoded values win.
            inf.AK = "";
            inf.SK = "";
            inf.dev_safe_info = "";
            inf.dev_no = Global.curEvt.mac;
            inf.cainfo = "";           
           if (string.IsNullOrEmpty(inf.InsuCurrencyCataLogue.ToString()))
            {
                var curObj = mIS.GetCommonInterface_Dr(inf.interfaceDr.ToString(), "");
                if (string.IsNullOrEmpty(curObj)) Global.inf.InsuCurrencyCataLogue = Global.inf.interfaceDr;
                else Global.inf.InsuCurrencyCataLogue = Int32.Parse(curObj);
            }
            // The platform input must also supply centerURL2 as Base64 JSON. If it does not, the
            // decode or parse throws, and initEnvironment reports the exception message.
            byte[] fileBytes = Org.BouncyCastle.Utilities.Encoders.Base64.Decode(inf.centerURL2);
            String decodedStr = System.Text.Encoding.UTF8.GetString(fileBytes);
            JObject t_joInpar = JObject.Parse(decodedStr);
            inf.hospitalLevel = JsonHelper.getDestValue(t_joInpar, "core.hospitalLevel");//医院等级
            inf.AK = JsonHelper.getDestValue(t_joInpar, "core.ak");
            inf.SK = JsonHelper.getDestValue(t_joInpar, "core.sk");
            inf.ecURL = JsonHelper.getDestValue(t_joInpar, "core.ecURL");
            inf.cardURL = JsonHelper.getDestValue(t_joInpar, "core.cardURL");
            inf.apiName = JsonHelper.getDestValue(t_joInpar, "core.apiName");
            inf.appId = JsonHelper.getDestValue(t_joInpar, "core.appId");
            inf.apiSecretKey = JsonHelper.getDestValue(t_joInpar, "core.sk");
            inf.ecURL = JsonHelper.getDestValue(t_joInpar, "core.ecURL");
            inf.cardURL = JsonHelper.getDestValue(t_joInpar, "core.cardURL");
            inf.cainfo = JsonHelper.getDestValue(t_joInpar, "core.cainfo");
            inf.MobilePay.url = JsonHelper.getDestValue(t_joInpar, "mobilePay.url");
            inf.MobilePay.appId = JsonHelper.getDestValue(t_joInpar, "mobilePay.appId");
            inf.MobilePay.secretKey = JsonHelper.getDestValue(t_joInpar, "mobilePay.secretKey");
            inf.MobilePay.privateKey = JsonHelper.getDestValue(t_joInpar, "mobilePay.privateKey");
            inf.MobilePay.publicKey = JsonHelper.getDestValue(t_joInpar, "mobilePay.publicKey");
            inf.MobilePay.devSafeInfo = JsonHelper.getDestValue(t_joInpar, "mobilePay.devSafeInfo");
            inf.PresCir.ak = JsonHelper.getDestValue(t_joInpar, "presCir.ak");
            inf.PresCir.sk = JsonHelper.getDestValue(t_joInpar, "presCir.sk");
            inf.PresCir.url = JsonHelper.getDestValue(t_joInpar, "presCir.url");
            inf.PresCir.appId = JsonHelper.getDestValue(t_joInpar, "presCir.appId");
            inf.PresCir.secretKey = JsonHelper.getDestValue(t_joInpar, "presCir.secretKey");
            inf.PresCir.privateKey = JsonHelper.getDestValue(t_joInpar, "presCir.privateKey");
            inf.PresCir.publicKey = JsonHelper.getDestValue(t_joInpar, "presCir.publicKey");

            IniFile insuFile = new IniFile(Global.curEvt.path + @"\INSUConfigure.ini");
            Global.inf.fixedPointType = insuFile.ReadValue("FixedPointInfo", "TYPE");

        }
        /// <summary>
        /// 初始化环境
        /// </summary>
        /// <param name="inParam">参数</param>
        /// <param name="error">异常信息</param>
        /// <returns></returns>
        public int initEnvironment(string inParam, out string error)
        {
            // The order matters. The three config readers run before any JSON is parsed, so
            // Global.hisConfig, Global.insuConfig and the local switches are set even when the
            // input later proves invalid. Any exception, including bad JSON or a failed
            // Int32.Parse inside the interface readers, is caught and returned as -1 with its
            // message.
            error = string.Empty;
            try
            {
                getHisConfingue(out Global.hisConfig);
                getInsuConfingue(out Global.insuConfig);
                getLocalConfingue();
                JObject joInpar = JObject.Parse(inParam);
                // session is an array in the input, and only its first element is used. Its hospID
                // is copied below into the interface JSON as hisHospitalDr, and both interface
                // readers parse that field as an integer.
                JObject joSession = JObject.Parse(JsonHelper.getDestValue(joInpar, "session[0]"));

                string hisHospID = JsonHelper.getDestValue(joSession, "hospID");

                // interfaceinfo is a JSON string nested inside the input, so it is parsed a second
                // time. An empty value skips the parse and leads to the interfaceinfo failure
                // message.
                string interfaceInfo = JsonHelper.getDestValue(joInpar, "interfaceinfo");
                JObject t_joInpar = null;
                if (!string.IsNullOrEmpty(interfaceInfo))
                {
                    t_joInpar = JObject.Parse(interfaceInfo);
                    t_joInpar.Add("hisHospitalDr", hisHospID);
                }
                if (t_joInpar != null)
                {
                    // Global.businessType must already be set by the caller. Only "P1" selects the
                    // platform key names, and every other value, including empty, uses the
                    // dictionary names.
                    if (Global.businessType == "P1")
                    {
                        setGlobalInterface_Plat(t_joInpar, out Global.inf);
                    }
                    else
                    {
                        setGlobalInterface(t_joInpar, out Global.inf);
                    }
                   
                    // The session is parsed again from the same session[0] entry and copied into
                    // Global.user. The caller gets 0 only after both the interface data and the
                    // session have been read.
                    JObject jaSession = JObject.Parse(JsonHelper.getDestValue(joInpar, "session[0]"));
                    if (jaSession != null)
                    {
                        getSessionInfo(jaSession);
                        return 0;
                    }
                    else
                    {
                        error = "初始化环境失败：session获取失败！";
                        return -1;
                    }
                }
                else
                {
                    error = "初始化环境失败：interfaceinfo获取失败！";
                    return -1;
                }
            }
            catch (Exception e)
            {
                error = "初始化环境失败：" + e.Message;
                return -1;
            }
        }



       

        #region 就诊业务 

        /// <summary>
        /// Establishes who the patient is and runs the IdentityVerify trade against the center,
        /// filling Global.pat along the way. For inpatient settlement it first shows the ChooseCard
        /// dialog. For every other trade code it reuses whatever Global.pat already holds. Returns
        /// 0 with the center's JSON in outParam, or -1 with a message.
        /// </summary>
        public int IdentityVerify(string funNo, out string outParam)

        {
            outParam = "";
            string errCode;
            // The dialog is created even when it is never shown, so the finally block can dispose
            // it on every path.
            ChooseCard chooseCard = new ChooseCard();
            try
            {
                //收款员填写就诊凭证 验证就诊凭证 临床版：读取医保凭证进行认证 VetifyVoucher
                if (funNo == TradeEnum.OutpatientSettlement.GetCode() && Global.pat.mdtrtcertType == "02")
                {
                    // Outpatient settlement with certificate type "02" returns 0 at once with an
                    // empty outParam. Callers therefore get no center JSON in this case.
                    return 0;
                }
                // Only inpatient settlement shows the card dialog. The card type picked there
                // ("01", "02" or "03") sets the certificate type in Global.pat and decides which
                // branch runs below.
                if (funNo == TradeEnum.InpatientSettlement.GetCode())//读取卡信息
                {
                    if (chooseCard.ShowDialog() == DialogResult.OK)
                    {
                        //选择卡类型 

                        Global.businessType = chooseCard.businessType;
                        // Card type "01" sets only the certificate type here. The other fields
                        // come from the authentication result further down.
                        if (chooseCard.cardType == "01")
                        { Global.pat.mdtrtcertType = "01"; }
                        if (chooseCard.cardType == "02")//就诊凭证
                        {
                            // For type "02" with no ID typed in, the certificate numbers already
                            // in Global.pat are kept. When an ID is given, it becomes both the
                            // certificate number and the ID-card number, with certType "01".
                            if (chooseCard.ID == "")
                            {
                                Global.pat.certType = "01";
                                Global.pat.mdtrtcertType = "02";
                            }
                            else
                            {
                                Global.pat.mdtrtcertType = "02";
                               Global.pat.mdtrtcertNO = chooseCard.ID;
                                Global.pat.certType = "01";
                                Global.pat.certNO = chooseCard.ID;
                                Global.pat.name = chooseCard.Name;
                            }
                            Global.pat.name = "";
                            Global.pat.card.SN = "";
                        }
                        if (chooseCard.cardType == "03")
                        {
                            Global.pat.mdtrtcertType = "03";
                            // The card level is built from the combo box position: index 0 gives
                            // "01" and index 2 gives "03".
                            Global.pat.card.level = "0" + (chooseCard.cbCardLevel.SelectedIndex + 1).ToString();
                            Global.pat.certType = "01";
                        }

                    }
                    else
                    {
                        // Cancelling the dialog ends the method with -1 before any center call is
                        // made.
                        outParam = "收款员取消读卡！";
                        return -1;
                    }

                    // Types "01" and "03" go through card authentication and then fall through to
                    // the identity check. Type "02" instead looks the patient up with the
                    // PatientInfo trade and returns at once, so the IdentityVerify call at the end
                    // never runs for it.
                    if (chooseCard.cardType != "02")
                    {
                        // On success, Authenticate's out string holds the reader's JSON rather
                        // than an error, which is why errCode is parsed below. On failure it holds
                        // the message shown to the user.
                        if (cBus.Authenticate(out errCode) != 0)
                        {
                            outParam = "身份认证失败：" + errCode;
                            return -1;
                        }
                        // Type "01" takes its data from output.ecinfo. The ectoken becomes the
                        // certificate number sent to the center, and IDNO doubles as certNO.
                        if (chooseCard.cardType == "01")
                        {
                            Global.pat.IDNO = JsonHelper.getDestValue(JObject.Parse(errCode), "output.ecinfo.idno");
                            Global.pat.insuplc_admdvs = JsonHelper.getDestValue(JObject.Parse(errCode), "output.ecinfo.insuorg");
                            Global.pat.name = JsonHelper.getDestValue(JObject.Parse(errCode), "output.ecinfo.username");
                            Global.pat.certNO = Global.pat.IDNO;

                            Global.pat.certType = JsonHelper.getDestValue(JObject.Parse(errCode), "output.ecinfo.psn_cert_type");
                            Global.pat.ecToken = JsonHelper.getDestValue(JObject.Parse(errCode), "output.ecinfo.ectoken");
                            Global.pat.mdtrtcertNO = Global.pat.ecToken;
                        }
                        else
                        {
                            // For a physical card, the insured area is taken from the card only
                            // when Global.pat has none yet. The certificate number is the card's
                            // ssn_code, replaced by the card number for type "03".
                            if (Global.pat.insuplc_admdvs == "") Global.pat.insuplc_admdvs = JsonHelper.getDestValue(JObject.Parse(errCode), "output.cardinfo.insuplc_admdvs");
                            Global.pat.name = JsonHelper.getDestValue(JObject.Parse(errCode), "output.cardinfo.psn_name");
                            Global.pat.card.SN = JsonHelper.getDestValue(JObject.Parse(errCode), "output.cardinfo.card_sn");
                            Global.pat.card.Cardtoken = JsonHelper.getDestValue(JObject.Parse(errCode), "output.cardinfo.cardtoken");

                            Global.pat.certNO = JsonHelper.getDestValue(JObject.Parse(errCode), "output.cardinfo.certno");
                            Global.pat.certType = JsonHelper.getDestValue(JObject.Parse(errCode), "output.cardinfo.psn_cert_type");
                            Global.pat.mdtrtcertNO = JsonHelper.getDestValue(JObject.Parse(errCode), "output.cardinfo.ssn_code");
                            Global.pat.card.NO = JsonHelper.getDestValue(JObject.Parse(errCode), "output.cardinfo.cardno");
                            if (chooseCard.cardType == "03") Global.pat.mdtrtcertNO = Global.pat.card.NO;
                        }
                    }
                    else
                    {
                        // The patient lookup sends the current Global.pat values. The only field
                        // written back is insuplc_admdvs from the first insuinfo entry, and
                        // outParam receives the whole patient-info reply.
                        JObject t_data = new JObject();

                        t_data.Add("mdtrt_cert_type", Global.pat.mdtrtcertType);
                        t_data.Add("mdtrt_cert_no", Global.pat.mdtrtcertNO);
                        t_data.Add("card_sn", Global.pat.card.SN);
                        t_data.Add("psn_cert_type", Global.pat.certType);
                        t_data.Add("certno", Global.pat.certNO);
                        t_data.Add("psn_name", Global.pat.name);

                        JObject t_joInpar = new JObject();
                        t_joInpar.Add("data", t_data);
                        JObject t_joOutpar = invoker.invokeCenterService(TradeEnum.PatientInfo, t_joInpar);
                        if (JsonHelper.parseCenterRtnValue(t_joOutpar, out errCode)!=0)
                        {
                            outParam = "读卡失败：" + errCode;
                            return -1;
                        }
                        Global.pat.insuplc_admdvs = JsonHelper.getDestValue(t_joOutpar, "output.insuinfo[0].insuplc_admdvs");
                        outParam = t_joOutpar.ToString();
                        return 0;
                    }



                }
                // From here on the request is built only from Global.pat. cardtype is "1" only for
                // certificate type "01", and "0" for everything else, including an empty type.
                if (Global.pat.mdtrtcertType == "01")
                    Global.pat.card.type = "1";
                else
                    Global.pat.card.type = "0";
                JObject joData = new JObject();
                // funNo is echoed inside the data object as infno, while the trade sent is always
                // IdentityVerify, whatever funNo is.
                joData.Add("infno", funNo);
                joData.Add("mdtrt_cert_no", Global.pat.mdtrtcertNO);
                joData.Add("mdtrt_cert_type", Global.pat.mdtrtcertType);

                joData.Add("cardtype", Global.pat.card.type);
                joData.Add("psn_cert_type", Global.pat.certType);
                joData.Add("psn_name", Global.pat.name);
                joData.Add("certno", Global.pat.certNO);

                joData.Add("cardtoken", Global.pat.card.Cardtoken);

                JObject joInpar2 = new JObject();
                joInpar2.Add("data", joData);
                JObject joOutpar2 = invoker.invokeCenterService(TradeEnum.IdentityVerify, joInpar2);
                
                // A non-zero result from parseCenterRtnValue means the center rejected the
                // request, and errCode then carries its message.
                if(JsonHelper.parseCenterRtnValue(joOutpar2, out errCode)!=0)
                {
                    outParam = "1192身份核验失败：" + errCode;
                    return -1;
                }
                outParam = joOutpar2.ToString();
                return 0;

            }
            catch (Exception e)
            {
                outParam = "异常：" + e.Message;
                return -1;
            }
            finally
            {
                // Disposal runs on every exit, including the early returns and caught exceptions.
                chooseCard.Dispose();
            }
        }



        #endregion

        #region 业务处理

        /// <summary>
        /// 判断插入医保信息表的方式
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private DataTable CheckDtInsuInfo(DataTable dt)
        {
            //如果结果集中不存在该列时，需要添加该列
            if (!dt.Columns.Contains("paus_insu_date"))
            {
                // Adds the column, typed as string, when the center's insuinfo rows lack it, so
                // the rows serialised afterwards always carry paus_insu_date. The table is changed
                // in place and the same instance is returned.
                dt.Columns.Add("paus_insu_date", typeof(string));
            }
            return dt;
        }
        /// <summary>
        /// 患者信息获取
        /// </summary>
        /// <param name="patInfo"></param>
        /// <param name="outparam"></param> 
        public void convertPatientInfo(string patInfo, out string outparam)
        {
            // Reshapes a raw patient-info reply: it sorts the insurance entries, sends everything
            // to the insurance service for code conversion, and lets the user pick one entry. The
            // input must contain output.baseinfo and output.insuinfo. A missing one makes JObject
            // or JArray.Parse throw, and nothing in this method catches it.
            outparam = "";
            JObject joInvokePatient = JObject.Parse(patInfo);
            JObject joInvokePatient_output = JObject.Parse(JsonHelper.getDestValue(joInvokePatient, "output"));
            JObject t_joPatient = JObject.Parse(JsonHelper.getDestValue(joInvokePatient_output, "baseinfo"));
            JArray t_jaInsuinfo_1 = JArray.Parse(JsonHelper.getDestValue(joInvokePatient_output, "insuinfo"));


            // insuinfo goes through a DataTable so it can be sorted. The sort compares status and
            // then insurance type as strings, ascending. Example: rows (stas "1", type "310"),
            // (stas "0", type "390") and (stas "0", type "310") come out as (0,310), (0,390),
            // (1,310).
            DataTable dt = (DataTable)t_jaInsuinfo_1.ToObject(typeof(DataTable));
            dt = CheckDtInsuInfo(dt);
            DataView dtView = dt.DefaultView;
            dtView.Sort = "psn_insu_stas ASC,insutype ASC"; //生成表达式语句，具体见SQL语法
            dt = dtView.ToTable();
            // The sorted array replaces insuinfo in the output, so the index the user picks later
            // refers to this sorted order, not to the order the center sent.
            t_jaInsuinfo_1 = JArray.FromObject(dt);


            joInvokePatient_output["baseinfo"] = t_joPatient;
            joInvokePatient_output["insuinfo"] = t_jaInsuinfo_1;
            joInvokePatient["output"] = joInvokePatient_output;
            // An empty idetinfo array is added when the key is missing, so the conversion request
            // always carries it.
            if (joInvokePatient_output["idetinfo"] == null)
            {
                joInvokePatient_output["idetinfo"] = new JArray();
            }
            JArray t_jaParams = new JArray();
            JObject t_joParams = new JObject();
            // The request carries the hospital and interface IDs from Global.inf, so
            // initEnvironment must have run before this call.
            t_joParams.Add("hospitalDr", Global.inf.hospitalDr);
            t_joParams.Add("interfaceDr", Global.inf.interfaceDr);
            t_joParams.Add("output", joInvokePatient_output);
            t_jaParams.Add(t_joParams);

            JObject joPar = new JObject();
            // The code string selects the conversion service. The reply supplies the converted
            // baseinfo and the data shown in the selection dialog.
            joPar.Add("code", "09010054");
            joPar.Add("params", t_jaParams);
            JObject inpar = invoker.invokeInsuService(joPar.ToString(), "患者信息编码转换");

            // The insurance entries are read back from the sorted, unconverted output, while
            // baseinfo is replaced by the converted one from the reply.
            JArray t_jaInsuinfo = JArray.Parse(JsonHelper.getDestValue(joInvokePatient_output, "insuinfo"));
            JArray t_jaIdetinfo = JArray.Parse(JsonHelper.getDestValue(inpar, "idetinfo"));
            JObject t_baseinfo = JObject.Parse(JsonHelper.getDestValue(inpar, "baseinfo"));//返回就诊凭证编码，姓名、性别、生日
            joInvokePatient_output["baseinfo"] = t_baseinfo;


            //展示参保信息
            PatientInsuInfo patientInsuInfo_form = new PatientInsuInfo(inpar);
            // The dialog is built from the converted reply. When the user confirms, insuInfoIndex
            // selects an entry from the sorted insuinfo array, so the dialog's rows must line up
            // with that order.
            if (tools.ShowAppDiaglog(patientInsuInfo_form) == DialogResult.OK)
            {
                JObject t_indexInsuInfo = (JObject)t_jaInsuinfo[patientInsuInfo_form.insuInfoIndex];
                if (t_indexInsuInfo != null)
                {
                    // The chosen entry gets the current certificate type and number from
                    // Global.pat. It is stored both as selectedInsuInfo and as selectedIdInfo,
                    // which hold the same content.
                    t_indexInsuInfo.Add("mdtrt_cert_type", Global.pat.mdtrtcertType);
                    t_indexInsuInfo.Add("mdtrt_cert_no", Global.pat.mdtrtcertNO);
                    if (joInvokePatient["selectedInsuInfo"] != null)
                    {
                        joInvokePatient["selectedInsuInfo"] = t_indexInsuInfo;
                    }
                    else
                    {
                        // New properties are inserted just before output, so they appear ahead of
                        // it in the serialised JSON. An existing property is simply overwritten.
                        joInvokePatient.Property("output").AddBeforeSelf(new JProperty("selectedInsuInfo", t_indexInsuInfo));//添加 selectedInsuInfo
                    }
                    if (joInvokePatient["selectedIdInfo"] != null)
                    {
                        joInvokePatient["selectedIdInfo"] = t_indexInsuInfo;
                    }
                    else
                    {
                        joInvokePatient.Property("output").AddBeforeSelf(new JProperty("selectedIdInfo", t_indexInsuInfo));//添加selectedIdInfo
                    }
                }


            }
            // If the dialog is cancelled, the document still goes out, but without a newly
            // selected entry. The later readers of selectedInsuInfo then find only what the input
            // already had.
            outparam = joInvokePatient.ToString();
        }
        /// <summary>
        /// 根据选择的参保信息设置患者信息
        /// </summary>
        /// <param name="patInfo"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int setGlobalPatAfaterShowPatInfo(string patInfo, out string errMsg)
        {

            // Copies the base info and the selected insurance entry from convertPatientInfo's
            // output into Global.pat. Any exception, such as non-JSON input, is returned as -1
            // with its message.
            errMsg = "";

            try
            {

                JObject joInvokePatient = JObject.Parse(patInfo);
                Global.pat.certNO = JsonHelper.getDestValue(joInvokePatient, "output.baseinfo.certno");
                Global.pat.psn_no = JsonHelper.getDestValue(joInvokePatient, "output.baseinfo.psn_no");
                Global.pat.gend = JsonHelper.getDestValue(joInvokePatient, "output.baseinfo.gend");
                Global.pat.brdy = JsonHelper.getDestValue(joInvokePatient, "output.baseinfo.brdy");
                Global.pat.naty = JsonHelper.getDestValue(joInvokePatient, "output.baseinfo.naty");
                Global.pat.age = JsonHelper.getDestValue(joInvokePatient, "output.baseinfo.age");
                Global.pat.certType = JsonHelper.getDestValue(joInvokePatient, "output.baseinfo.psn_cert_type");
                Global.pat.name = JsonHelper.getDestValue(joInvokePatient, "output.baseinfo.psn_name");
                // Prefers insuplc_admdvs from the selected entry, and falls back to insu_orgCode
                // when that is empty.
                string insuplc = JsonHelper.getDestValue(joInvokePatient, "selectedInsuInfo.insuplc_admdvs");
                if (string.IsNullOrEmpty(insuplc))
                {
                    insuplc = JsonHelper.getDestValue(joInvokePatient, "selectedInsuInfo.insu_orgCode");
                }
                Global.pat.insuplc_admdvs = insuplc;
                Global.pat.psn_insu_date = JsonHelper.getDestValue(joInvokePatient, "selectedInsuInfo.psn_insu_date");
                Global.pat.cvlserv_flag = JsonHelper.getDestValue(joInvokePatient, "selectedInsuInfo.cvlserv_flag");
                Global.pat.balc = JsonHelper.getDestValue(joInvokePatient, "selectedInsuInfo.balc");
                Global.pat.emp_name = JsonHelper.getDestValue(joInvokePatient, "selectedInsuInfo.emp_name");
                Global.pat.psn_type = JsonHelper.getDestValue(joInvokePatient, "selectedInsuInfo.psn_type");
                Global.pat.psn_insu_stas = JsonHelper.getDestValue(joInvokePatient, "selectedInsuInfo.psn_insu_stas");

                // insuType and medType come from the selected entry, replacing values set before
                // the selection. The registration forms later preset their combo boxes from these
                // two values.
                Global.pat.insuType = JsonHelper.getDestValue(joInvokePatient, "selectedInsuInfo.insutype");//选择后需要重新设置
                Global.pat.medType = JsonHelper.getDestValue(joInvokePatient, "selectedInsuInfo.med_type");
                Global.pat.paus_insu_date = JsonHelper.getDestValue(joInvokePatient, "selectedInsuInfo.paus_insu_date");
                

                return 0;
            }
            catch (Exception e)
            {
                errMsg = "获取患者信息发生异常：" + e.Message;
                return -1;
            }
        }
        /// <summary>
        /// 核对医保平台与HIS 患者姓名一致
        /// </summary>
        /// <param name="insuName"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int checkName(string insuName, out string errMsg)
        {
            try
            {
                // Asks HIS for the patient's base info and compares result.patName with the
                // insurance name. The comparison is exact string equality, so "ABC" and "ABC "
                // count as different. When the HIS call fails, its output string becomes the
                // message.
                errMsg = "";
                string hisObj;
                if (hIS.GetHisPatBaseInfo(out hisObj) != 0)
                {
                    errMsg = hisObj;
                    return -1;
                }
                string hisName = JsonHelper.getDestValue(JObject.Parse(hisObj), "result.patName");

                if (!hisName.Equals(insuName))
                {
                    errMsg = "患者姓名(" + hisName + ")与参保人姓名(" + insuName + ")不一致，请检查！";
                    return -1;
                }

                return 0;
            }
            catch (Exception e)
            {
                errMsg = "核对HIS与医保平台姓名一致性发生异常：" + e.Message;
                return -1;
            }
        }
        /// <summary>
        /// 显示住院登记界面 显示医保登记信息
        /// </summary>
        /// <param name="patInfo">患者信息接口查询信息</param>
        /// <param name="regInfo">患者登记信息</param>
        /// <returns></returns>
        public int showInPatRegisterForm(string patInfo, out JObject regInfo)
        {
            string errorMsg;
            // The HIS diagnosis call returns its JSON through the same out string used for errors,
            // so errorMsg holds the data on success. This call and the parse below sit outside the
            // try, so a malformed reply throws to the caller instead of returning -1.
            if (hIS.getPatDiagnoses(Global.pat, out errorMsg) != 0)
            {
                regInfo = JsonHelper.setExceptionJson(-1, "getPatDiagnoses", errorMsg);

                return -1;
            }
            JObject hisInparam = JObject.Parse(errorMsg);
            Utils.GetInsuCode();

            JObject regInfoObj = new JObject();
            InpatientRegistration inpatientRegistration;
            DataTable dtTemp;
            try
            {

                JArray jaDiseinfo = JArray.Parse(JsonHelper.getDestValue(hisInparam, "diseinfo"));
                string mainDiagCode = "";
                string mainDiagName = "";
                JArray jaTrdnManualDiseinfos = new JArray();
                JArray ADDinfos = new JArray();//在院新增诊断信息
                JArray DISinfos = new JArray();//出院诊断信息
                // Each diagnosis gets a readable diag_type_name for types 1 to 4, and other types
                // get no name. The entries are then split by diaTypeCode: ADD goes into one list,
                // and OPD and PRE go together into the other.
                for (int i = 0; i < jaDiseinfo.Count; i++)
                {
                    string diag_type = JsonHelper.getDestValue((JObject)jaDiseinfo[i], "diag_type");
                    switch (diag_type)
                    {
                        case "1":
                            jaDiseinfo[i]["diag_type_name"] = "西医主要诊断";

                            break;
                        case "2":
                            jaDiseinfo[i]["diag_type_name"] = "西医其他诊断";

                            break;
                        case "3":
                            jaDiseinfo[i]["diag_type_name"] = "中医主病诊断";

                            break;
                        case "4":
                            jaDiseinfo[i]["diag_type_name"] = "中医主证诊断";

                            break;
                    }
                    if (jaDiseinfo[i]["diaTypeCode"].ToString() == "ADD")
                    {
                        ADDinfos.Add(jaDiseinfo[i]);
                    }
                    if (jaDiseinfo[i]["diaTypeCode"].ToString() == "OPD")
                    {
                        DISinfos.Add(jaDiseinfo[i]);
                    }
                    if (jaDiseinfo[i]["diaTypeCode"].ToString() == "PRE")
                    {
                        DISinfos.Add(jaDiseinfo[i]);
                    }

                }
                // Diagnoses added during the stay win: the ADD list is used whenever it has any
                // entry, otherwise the OPD/PRE list. Deep clones are taken, so later edits do not
                // touch jaDiseinfo.
                if (ADDinfos.Count > 0) jaTrdnManualDiseinfos = (JArray)ADDinfos.DeepClone();
                else jaTrdnManualDiseinfos = (JArray)DISinfos.DeepClone();

                // The chosen diagnoses are renumbered 1, 2, 3 in list order. The main diagnosis is
                // the last entry that is OPD with maindiag_flag "1" and diag_type "1", because the
                // loop does not stop at the first match. When the ADD list was chosen, no entry is
                // OPD, so the fallback below supplies the values.
                for (int k = 0; k < jaTrdnManualDiseinfos.Count; k++)
                {
                    jaTrdnManualDiseinfos[k]["diag_srt_no"] = (k + 1);
                    string tempDiaTypeCode = jaTrdnManualDiseinfos[k]["diaTypeCode"].ToString();
                    string tempMaindiagFlag = jaTrdnManualDiseinfos[k]["maindiag_flag"].ToString();
                    string tempDiagType = jaTrdnManualDiseinfos[k]["diag_type"].ToString();

                    if (tempDiaTypeCode == "OPD" && tempMaindiagFlag == "1" && tempDiagType == "1")
                    {
                        mainDiagCode = jaTrdnManualDiseinfos[k]["diag_code"].ToString();
                        mainDiagName = jaTrdnManualDiseinfos[k]["diag_name"].ToString();
                    }
                }
                // When no entry qualified, the discharge main diagnosis from the HIS mdtrtinfo is
                // used instead.
                if (string.IsNullOrEmpty(mainDiagCode))
                {
                    mainDiagCode = JsonHelper.getDestValue(hisInparam, "mdtrtinfo.dscg_maindiag_code");
                    mainDiagName = JsonHelper.getDestValue(hisInparam, "mdtrtinfo.dscg_maindiag_name");
                }

                // The form is built with the catalogue ID set during initialisation. It is seeded
                // with base info only when a patient-info JSON is supplied.
                inpatientRegistration = new InpatientRegistration(Global.inf.InsuCurrencyCataLogue);
                if (!string.IsNullOrEmpty(patInfo))
                {
                    inpatientRegistration.initBaseInfo(JObject.Parse(patInfo));
                }

                // Each combo box is preset by scanning its bound DataTable for a Code and stopping
                // at the first match. With no match, the box and its form field keep their
                // defaults. Insurance type follows Global.pat.insuType, settlement way "01",
                // inpatient type "1" and medical type Global.pat.medType.
                dtTemp = (DataTable)inpatientRegistration.dblkcbxInsuranceType.DataSource;//根据返回参保信息中的险种类型进行初始化
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    if (dtTemp.Rows[i]["Code"].ToString() == Global.pat.insuType)
                    {
                        inpatientRegistration.dblkcbxInsuranceType.Text = dtTemp.Rows[i]["Name"].ToString();
                        inpatientRegistration.insuType = dtTemp.Rows[i]["Code"].ToString();//默认选中该险种类型

                        break;
                    }
                }
                dtTemp = (DataTable)inpatientRegistration.dblkcbxSettelmentWay.DataSource;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    if (dtTemp.Rows[i]["Code"].ToString() == "01")
                    {
                        inpatientRegistration.dblkcbxSettelmentWay.Text = dtTemp.Rows[i]["Name"].ToString();
                        inpatientRegistration.psn_setlway = dtTemp.Rows[i]["Code"].ToString();
                        break;
                    }
                }


                dtTemp = (DataTable)inpatientRegistration.dblkcbxExitway.DataSource;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    if (dtTemp.Rows[i]["Code"].ToString() == "1")
                    {
                        inpatientRegistration.dblkcbxExitway.Text = dtTemp.Rows[i]["Name"].ToString();
                        inpatientRegistration.iptTypeCode = dtTemp.Rows[i]["Code"].ToString();

                        break;
                    }
                }
                //医疗类别默认 患者当前医疗类别
                DataTable dblkcbxMedicalTypeTable = (DataTable)inpatientRegistration.dblkcbxMedicalType.DataSource;
                for (int i = 0; i < dblkcbxMedicalTypeTable.Rows.Count; i++)
                {
                    if (dblkcbxMedicalTypeTable.Rows[i]["Code"].ToString() == Global.pat.medType)
                    {
                        inpatientRegistration.dblkcbxMedicalType.Text = dblkcbxMedicalTypeTable.Rows[i]["Name"].ToString();
                        inpatientRegistration.med_type = dblkcbxMedicalTypeTable.Rows[i]["Code"].ToString();

                        break;
                    }
                }
                // The form's diagnosis grid is built from the chosen, renumbered list, and the
                // same array is returned as diseinfo.
                inpatientRegistration.DtDiagnose = (DataTable)jaTrdnManualDiseinfos.ToObject(typeof(DataTable));
                if (tools.ShowAppDiaglog(inpatientRegistration) == DialogResult.OK)
                {
                    string diseCodg = inpatientRegistration.diseCodg ?? "";
                    string diseName = inpatientRegistration.diseName ?? "";
                    // The extension content starts from the form's choices, with several keys left
                    // empty.
                    JObject t_exp_content = new JObject();
                    t_exp_content.Add("local_dise", inpatientRegistration.local_dise_code);
                    t_exp_content.Add("sin_dise_codg", "");
                    t_exp_content.Add("cla_trt_flag", inpatientRegistration.claTrtFlag);
                    t_exp_content.Add("unif_pay_std_typ", inpatientRegistration.unifPayStdType);
                    t_exp_content.Add("bydise_setl_disediag_codg", "");
                    t_exp_content.Add("bydise_setl_oprn_oprt_code", "");
                    t_exp_content.Add("trum_flag", inpatientRegistration.traumaFlag);
                    t_exp_content.Add("medcasno", "");
                    t_exp_content.Add("ipt_type", inpatientRegistration.iptTypeCode);
                    t_exp_content.Add("rel_ttp_flag", inpatientRegistration.relTtpFlag);
                    t_exp_content.Add("mdtrt_grp_type", inpatientRegistration.mdtrtGrpType);
                    t_exp_content.Add("iden_crit_falg", inpatientRegistration.dangerFlag);
                    t_exp_content.Add("setl_way", inpatientRegistration.psn_setlway);
                    // A stored ExpContent is merged over these values. For a key present in both,
                    // a non-null stored value replaces the form's value, and arrays are unioned.
                    // Text that is not JSON is only logged, and the result is written back to
                    // Global.pat.ExpContent.
                    if (!string.IsNullOrEmpty(Global.pat.ExpContent))
                    {
                        try
                        {
                            JObject ef = JObject.Parse(Global.pat.ExpContent);

                            t_exp_content.Merge(ef, new JsonMergeSettings
                            {
                                MergeArrayHandling = MergeArrayHandling.Union
                            });
                        }
                        catch
                        {
                            Global.writeLog("转换失败:ExpContent内容不是JSON格式:" + Global.pat.ExpContent);
                        }
                    }
                    Global.pat.ExpContent = t_exp_content.ToString();
                    // mdtrtinfo mixes Global.pat, the form's choices and HIS mdtrtinfo fields. The
                    // HIS fields are copied by name and stay empty when HIS does not send them.
                    JObject para2 = new JObject();
                    para2.Add("psn_no", Global.pat.psn_no);
                    para2.Add("insutype", Global.pat.insuType);
                    para2.Add("coner_name", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.coner_name"));
                    para2.Add("tel", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.tel"));
                    para2.Add("begntime", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.begntime"));
                    para2.Add("mdtrt_cert_type", Global.pat.mdtrtcertType);
                    para2.Add("mdtrt_cert_no", Global.pat.mdtrtcertNO);

                    para2.Add("med_type", inpatientRegistration.med_type);
                    // ipt_no sends the admission ID.
                    para2.Add("ipt_no", Global.pat.adm_Dr.ToString());//2020/10/16 修改为 AdmDr
                    para2.Add("medrcdno", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.medrcdno"));
                    para2.Add("atddr_no", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.atddr_no"));
                    para2.Add("chfpdr_name", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.chfpdr_name"));
                    // The admission diagnosis text falls back to the discharge main diagnosis name
                    // when HIS leaves it empty.
                    string adm_diag_dscr = JsonHelper.getDestValue(hisInparam, "mdtrtinfo.adm_diag_dscr");
                    if (string.IsNullOrEmpty(adm_diag_dscr)) adm_diag_dscr = JsonHelper.getDestValue(hisInparam, "mdtrtinfo.dscg_maindiag_name");
                    para2.Add("adm_diag_dscr", adm_diag_dscr);
                    para2.Add("adm_dept_codg", "A10");//科室编号 默认给A10
                    para2.Add("adm_dept_name", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.adm_dept_name"));
                    para2.Add("adm_bed", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.adm_bed"));

                    // These are the codes found by the diagnosis scan or its fallback. The form's
                    // own disease choice goes to dise_codg and dise_name instead.
                    para2.Add("dscg_maindiag_code", mainDiagCode);
                    para2.Add("dscg_maindiag_name", mainDiagName);
                    para2.Add("main_cond_dscr", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.main_cond_dscr"));
                    para2.Add("dise_codg", diseCodg);
                    para2.Add("dise_name", diseName);
                    para2.Add("oprn_oprt_code", inpatientRegistration.oprn_oprt_code ?? "");
                    para2.Add("oprn_oprt_name", inpatientRegistration.oprn_oprt_name ?? "");
                    para2.Add("fpsc_no", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.fpsc_no"));
                    para2.Add("matn_type", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.matn_type"));
                    para2.Add("birctrl_type", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.birctrl_type"));
                    para2.Add("latechb_flag", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.latechb_flag"));
                    para2.Add("geso_val", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.geso_val"));
                    para2.Add("fetts", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.fetts"));
                    para2.Add("fetus_cnt", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.fetus_cnt"));
                    para2.Add("pret_flag", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.pret_flag"));
                    para2.Add("birctrl_matn_date", "");
                    para2.Add("dise_type_code", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.dise_type_code"));
                    para2.Add("exp_content", t_exp_content);
                    para2.Add("insuplc_admdvs", Global.pat.insuplc_admdvs);
                    para2.Add("mdtrtarea_admvs", Global.inf.areaCode);
                    para2.Add("card_sn", Global.pat.card.SN);
                    para2.Add("psn_cert_type", Global.pat.certType);
                    para2.Add("certno", Global.pat.certNO);
                    para2.Add("psn_type", Global.pat.psn_type);
                    para2.Add("psn_name", Global.pat.name);

                    regInfoObj.Add("mdtrtinfo", para2);
                    regInfoObj.Add("diseinfo", jaTrdnManualDiseinfos);



                    // Global.pat keeps the form's disease and medical type for later steps. The
                    // returned object is a deep clone, so the caller can change it without
                    // affecting regInfoObj.
                    Global.pat.disCode = diseCodg;
                    Global.pat.disName = diseName;
                    Global.pat.medType = inpatientRegistration.med_type;

                    regInfo = (JObject)regInfoObj.DeepClone();
                    return 0;


                }
                else
                {
                    // Cancellation and exceptions both come back as an exception JSON built by
                    // setExceptionJson with -1, so regInfo is never null.
                    regInfo = JsonHelper.setExceptionJson(-1, "showInPatRegisterForm", "收费员取消操作！");
                    return -1;
                }
            }
            catch (Exception e)
            {
                regInfo = JsonHelper.setExceptionJson(-1, "showInPatRegisterForm", "登记界面显示异常！" + e.Message);
                return -1;
            }
        }
        /// <summary>
        /// 展示定点医疗机构的医保病人出院登记界面并进行登记成功后的结算
        /// </summary>
        /// <param name="trade">交易类型</param>
        /// <param name="joSumFee">费用汇总信息</param>
        /// <param name="joHisRtnInfo">出院登记接口返回的诊断信息</param>
        /// <param name="outParam">返回的结算入参数</param>
        /// <returns>0：执行成功，-1执行失败</returns>       
        public int showDischargeRegisterForm(TradeEnum trade, JObject joSumFee, JObject joHisRtnInfo, out string outParam)
        {
            // Shows the registration form in discharge mode. On confirmation it builds two request
            // bodies at once: DischargeRegister (discharge info plus diagnoses) and Settlement
            // (fee totals from joSumFee). They are returned as one JSON text with errorCode 0. On
            // cancel or exception, outParam is plain text.
            outParam = "";
            try
            {
                Utils.GetInsuCode();
                JArray jaDiagnoseInfo = JArray.Parse(JsonHelper.getDestValue(joHisRtnInfo, "diseinfo"));
                InpatientRegistration inpatientRegistration = new InpatientRegistration(Global.inf.InsuCurrencyCataLogue);//医保登记信息
                inpatientRegistration.dblkcbxInsuranceType.Enabled = true;
                string psn_setlway = "01";
                string local_dise = "";
                // When ExpContent was stored and RYorCY is "2", the form is preloaded from it:
                // treatment and trauma flags, inpatient type, relation flag, group type,
                // settlement way and local disease. The settlement way defaults to "01" when
                // empty. ExpContent that is not JSON throws here and ends in -1.
                if (Global.pat.ExpContent != "" && Global.pat.RYorCY == "2")
                {
                    JObject jo_jExpContent = JObject.Parse(Global.pat.ExpContent);
                    inpatientRegistration.claTrtFlag = JsonHelper.getDestValue(jo_jExpContent, "cla_trt_flag");
                    inpatientRegistration.traumaFlag = JsonHelper.getDestValue(jo_jExpContent, "trum_flag");
                    inpatientRegistration.iptTypeCode = JsonHelper.getDestValue(jo_jExpContent, "ipt_type");
                    inpatientRegistration.relTtpFlag = JsonHelper.getDestValue(jo_jExpContent, "rel_ttp_flag");
                    inpatientRegistration.mdtrtGrpType = JsonHelper.getDestValue(jo_jExpContent, "mdtrt_grp_type");
                    psn_setlway = JsonHelper.getDestValue(jo_jExpContent, "setl_way");
                    psn_setlway = string.IsNullOrEmpty(psn_setlway) ? "01" : psn_setlway;
                    local_dise = JsonHelper.getDestValue(jo_jExpContent, "local_dise");
                    if (inpatientRegistration.traumaFlag == "1") inpatientRegistration.Chk_TraumaFlag.Checked = true;
                    if (inpatientRegistration.relTtpFlag == "1") inpatientRegistration.Chk_RelTtpFlag.Checked = true;
                }
                // Unlike the admission form, these scans do not break, so when a Code appears
                // twice, the last matching row sets both the text and the value.
                DataTable dtTemp = (DataTable)inpatientRegistration.dblkcbxInsuranceType.DataSource;//根据医保中心返回的参保信息类型修改险种类型选中值
                int indexTemp = 0;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    if (dtTemp.Rows[i]["Code"].ToString() == Global.pat.insuType)
                    {
                        indexTemp = i;
                        inpatientRegistration.dblkcbxInsuranceType.Text = dtTemp.Rows[i]["Name"].ToString();
                        inpatientRegistration.insuType = dtTemp.Rows[i]["Code"].ToString();
                    }
                }

                dtTemp = (DataTable)inpatientRegistration.dblkcbxMedicalType.DataSource;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    if (dtTemp.Rows[i]["Code"].ToString() == Global.pat.medType)
                    {
                        inpatientRegistration.dblkcbxMedicalType.Text = dtTemp.Rows[i]["Name"].ToString();
                        inpatientRegistration.med_type = dtTemp.Rows[i]["Code"].ToString();
                    }
                }

                dtTemp = (DataTable)inpatientRegistration.dblkcbxSettelmentWay.DataSource;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    if (dtTemp.Rows[i]["Code"].ToString() == psn_setlway)
                    {
                        inpatientRegistration.dblkcbxSettelmentWay.Text = dtTemp.Rows[i]["Name"].ToString();
                        inpatientRegistration.psn_setlway = dtTemp.Rows[i]["Code"].ToString();
                    }
                }
                dtTemp = (DataTable)inpatientRegistration.dblkcbxDisease.DataSource;//初始化默认病种
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    if (dtTemp.Rows[i]["Code"].ToString() == Global.pat.DiseasecCode)
                    {
                        inpatientRegistration.dblkcbxDisease.Text = dtTemp.Rows[i]["Name"].ToString();
                        inpatientRegistration.diseCodg = dtTemp.Rows[i]["Code"].ToString();
                    }
                }
                // Insurance type and medical type are locked once a value was preset. The cashier
                // can change them only when no match was found.
                if (!(inpatientRegistration.dblkcbxInsuranceType.Text == "")) inpatientRegistration.dblkcbxInsuranceType.Enabled = false;
                if (!(inpatientRegistration.dblkcbxMedicalType.Text == "")) inpatientRegistration.dblkcbxMedicalType.Enabled = false;
                JArray jaDiagnoseInfos = new JArray();
                JArray DISinfos = new JArray();
                string mainDiagCode = "";
                string mainDiagName = "";
                // For discharge (RYorCY "2") only DIS diagnoses are kept, otherwise only ADD. If
                // none qualify, the full HIS list is used. An empty list only brings up a message
                // box, and the method then continues.
                for (int i = 0; i < jaDiagnoseInfo.Count; i++)
                {
                    string diag_type = JsonHelper.getDestValue((JObject)jaDiagnoseInfo[i], "diag_type");
                    switch (diag_type)
                    {
                        case "1":
                            jaDiagnoseInfo[i]["diag_type_name"] = "西医主要诊断";

                            break;
                        case "2":
                            jaDiagnoseInfo[i]["diag_type_name"] = "西医其他诊断";

                            break;
                        case "3":
                            jaDiagnoseInfo[i]["diag_type_name"] = "中医主病诊断";

                            break;
                        case "4":

                            jaDiagnoseInfo[i]["diag_type_name"] = "中医主证诊断";

                            break;

                    }
                    if (Global.pat.RYorCY == "2")
                    {
                        if (jaDiagnoseInfo[i]["diaTypeCode"].ToString() == "DIS")
                        {
                            jaDiagnoseInfos.Add(jaDiagnoseInfo[i]);
                        }
                    }
                    else
                    {
                        if (jaDiagnoseInfo[i]["diaTypeCode"].ToString() == "ADD")
                        {

                            jaDiagnoseInfos.Add(jaDiagnoseInfo[i]);
                        }
                    }
                }
                if (jaDiagnoseInfos.Count < 1)
                {
                    jaDiagnoseInfos = (JArray)DISinfos.DeepClone();
                }
                if (jaDiagnoseInfos.Count < 1)
                {
                    jaDiagnoseInfos = (JArray)jaDiagnoseInfo.DeepClone();
                }
                if (jaDiagnoseInfos.Count < 1)
                {
                    MessageBox.Show("诊断数组为0！");
                }
                //获取主诊断 诊断类别为西医诊断的默认为主诊断
                for (int i = 0; i < jaDiagnoseInfos.Count; i++)
                {
                    jaDiagnoseInfos[i]["diag_srt_no"] = (i + 1);
                    string tempDiaTypeCode = jaDiagnoseInfos[i]["diaTypeCode"].ToString();
                    string tempMaindiagFlag = jaDiagnoseInfos[i]["maindiag_flag"].ToString();
                    string tempDiagType = jaDiagnoseInfos[i]["diag_type"].ToString();
                    string tempDiagSrtNo = jaDiagnoseInfos[i]["diag_srt_no"].ToString();
                    if (tempDiaTypeCode == "DIS" && tempMaindiagFlag == "1" && tempDiagType == "1" && tempDiagSrtNo == "1")
                    {
                        Global.pat.discDiagCode = mainDiagCode= jaDiagnoseInfos[i]["diag_code"].ToString();
                        Global.pat.discDiagName = mainDiagName = jaDiagnoseInfos[i]["diag_name"].ToString();


                    }
                    // Each diagnosis is tied to the current visit through Global.pat.mdtrtID.
                    jaDiagnoseInfos[i]["mdtrt_id"] = Global.pat.mdtrtID;
                }



                inpatientRegistration.DtDiagnose = (DataTable)jaDiagnoseInfos.ToObject(typeof(DataTable));//传入诊断信息


                // Discharge mode hides the base info panel, so the dialog shows only the insurance
                // choices and the diagnoses.
                inpatientRegistration.hideBaseInfo();//隐藏基本信息
                if (tools.ShowAppDiaglog(inpatientRegistration) == DialogResult.OK)
                {
                    string diseCodg = inpatientRegistration.diseCodg; //病种编号
                    string diseName = inpatientRegistration.diseName; //病种名称                                                        
                    // The form's choices update Global.pat.insuType and Global.Set.settlementWay
                    // before the bodies are built, so later steps see the cashier's final
                    // selection.
                    Global.pat.insuType = inpatientRegistration.insuType;
                    Global.Set.settlementWay = inpatientRegistration.psn_setlway;
                    local_dise = inpatientRegistration.local_dise_code; //慢病病种
                    JObject exp_content = new JObject();
                    exp_content.Add("local_dise", local_dise); //慢病病种
                    exp_content.Add("old_mdtrt_id", "");
                    JObject para2 = new JObject();
                    para2.Add("mdtrt_id", Global.pat.mdtrtID);//string
                    para2.Add("psn_no", Global.pat.psn_no); //string
                    para2.Add("insutype", inpatientRegistration.insuType);//string
                    para2.Add("endtime", Global.pat.hisDischargeTime);//string
                    para2.Add("dise_codg", diseCodg); //病种编号 string
                    para2.Add("dise_name", diseName);//病种名称string
                    para2.Add("oprn_oprt_code", inpatientRegistration.oprn_oprt_code);//string
                    para2.Add("oprn_oprt_name", inpatientRegistration.oprn_oprt_name);//string
                    para2.Add("fpsc_no", JsonHelper.getDestValue(joHisRtnInfo, "mdtrtinfo.fpsc_no"));
                    para2.Add("matn_type", JsonHelper.getDestValue(joHisRtnInfo, "mdtrtinfo.matn_type"));
                    para2.Add("birctrl_type", JsonHelper.getDestValue(joHisRtnInfo, "mdtrtinfo.birctrl_type"));
                    para2.Add("latechb_flag", JsonHelper.getDestValue(joHisRtnInfo, "mdtrtinfo.latechb_flag"));
                    para2.Add("pret_flag", JsonHelper.getDestValue(joHisRtnInfo, "mdtrtinfo.pret_flag"));
                    para2.Add("cop_flag", JsonHelper.getDestValue(joHisRtnInfo, "mdtrtinfo.dise_type_code"));
                    para2.Add("dscg_dept_codg", JsonHelper.getDestValue(joHisRtnInfo, "mdtrtinfo.adm_dept_codg"));
                    para2.Add("dscg_dept_name", JsonHelper.getDestValue(joHisRtnInfo, "mdtrtinfo.adm_dept_name"));
                    para2.Add("dscg_bed", JsonHelper.getDestValue(joHisRtnInfo, "mdtrtinfo.adm_bed"));
                    // The discharge way is fixed to "1", and the discharge department and bed
                    // reuse the HIS admission fields.
                    para2.Add("dscg_way", "1");
                    para2.Add("exp_content", exp_content);//;//string
                    para2.Add("insuplc_admdvs", Global.pat.insuplc_admdvs);
                    para2.Add("mdtrtarea_admvs", Global.inf.areaCode);
                    JObject para3 = new JObject();
                    para3.Add("dscginfo", para2);
                    para3.Add("diseinfo", jaDiagnoseInfos);

                    // The settlement body takes its amounts as strings from joSumFee.data.
                    // mid_setl_flag "0" and the current local time as dscgTime are fixed. The two
                    // trace counts come from Global.Set, where GetSettlementHisInfo stores them
                    // for M5 and Z5.
                    JObject para4 = new JObject();                    
                    para4.Add("psn_no", Global.pat.psn_no);
                    para4.Add("chrg_bchno", Global.pat.adm_Dr.ToString());//就诊ID 2020/10/16 修改为 AdmDr
                    para4.Add("mdtrt_cert_type", Global.pat.mdtrtcertType);
                    para4.Add("mdtrt_cert_no", Global.pat.mdtrtcertNO);
                    para4.Add("med_type", Global.pat.medType);
                    para4.Add("medfee_sumamt", JsonHelper.getDestValue(joSumFee, "data.Sumamt"));
                    para4.Add("psn_setlway", inpatientRegistration.psn_setlway);
                    para4.Add("mdtrt_id", Global.pat.mdtrtID);//假象病人信息中的就诊ID
                    para4.Add("acct_used_flag", inpatientRegistration.personAccountUsedFlag);
                    para4.Add("insutype", inpatientRegistration.insuType);
                    para4.Add("insuplc_admdvs", Global.pat.insuplc_admdvs);
                    para4.Add("mdtrtarea_admvs", Global.inf.areaCode);
                    para4.Add("invono", "");
                    para4.Add("mid_setl_flag", "0");
                    para4.Add("fulamt_ownpay_amt", JsonHelper.getDestValue(joSumFee, "data.FullOwnPayAmount"));  //全自费金额
                    para4.Add("overlmt_selfpay", JsonHelper.getDestValue(joSumFee, "data.OverLimitAmount"));  //超限价自费金额
                    para4.Add("preselfpay_amt", JsonHelper.getDestValue(joSumFee, "data.PreSelfPayAmount"));
                    para4.Add("dscgTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    para4.Add("minpacunt_drug_trac_cnt", Global.Set.minpacunt_drug_trac_cnt);
                    para4.Add("mcs_trac_cnt", Global.Set.mcs_trac_cnt);
                    JObject exp_content1 = new JObject();                    
                    para4.Add("exp_content", exp_content1);
                    para4.Add("card_sn", Global.pat.card.SN);
                    para4.Add("psn_cert_type", Global.pat.certType);
                    para4.Add("certno", Global.pat.certNO);
                    para4.Add("psn_type", Global.pat.psn_type);
                    para4.Add("psn_name", Global.pat.name);

                    // The caller receives both bodies in one JSON text, keyed DischargeRegister
                    // and Settlement, with errorCode 0 as the success marker.
                    JObject newSettlementObj = new JObject();

                    newSettlementObj.Add("DischargeRegister", para3);
                    newSettlementObj.Add("Settlement", para4);

                    newSettlementObj.Add("errorCode", 0);

                    outParam = newSettlementObj.ToString();
                    return 0;
                }
                else
                {
                    outParam = "收款员取消结算";
                    return -1;
                }
            }
            catch (Exception e)
            {
                outParam = "showDischargeRegisterForm 异常：" + e.Message;
                return -1;
            }
        }
        /// <summary>
        /// 显示门诊界面 显示医保登记信息
        /// </summary>
        /// <param name="patInfo">患者信息接口查询信息</param>
        /// <param name="regInfo">患者登记信息</param>
        /// <returns></returns>
        public int showOutPatRegisterForm(string patInfo, out string regInfo)
        {
            // Outpatient counterpart of showInPatRegisterForm. A failed HIS diagnosis call returns
            // an exception JSON as text, and a malformed reply throws to the caller because it is
            // parsed outside the try. Later failures return -1 with plain text.
            string errorMsg;
            if (hIS.getPatDiagnoses(Global.pat, out errorMsg) != 0)
            {
                regInfo = JsonHelper.setExceptionJson(-1, "getPatDiagnoses", errorMsg).ToString();

                return -1;
            }
            JObject hisInparam = JObject.Parse(errorMsg);


            JObject regInfoObj = new JObject();
            try
            {
                JArray jaDiseinfo = JArray.Parse(JsonHelper.getDestValue(hisInparam, "diseinfo"));

                OutpatientRegistration outpatientRegistration = new OutpatientRegistration(Global.inf.InsuCurrencyCataLogue);
                // patInfo must be valid JSON here. An empty string throws, and the method returns
                // -1.
                outpatientRegistration.initBaseInfo(JObject.Parse(patInfo));
                DataTable dtTemp = (DataTable)outpatientRegistration.dblkcbxInsuranceType.DataSource;//根据返回参保信息中的险种类型进行初始化



                // These scans do not break, so the last matching row wins. With no match, the form
                // keeps its own default.
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    if (dtTemp.Rows[i]["Code"].ToString() == Global.pat.insuType)
                    {
                        outpatientRegistration.dblkcbxInsuranceType.Text = dtTemp.Rows[i]["Name"].ToString();
                        outpatientRegistration.insuType = dtTemp.Rows[i]["Code"].ToString();//默认选中该险种类型
                    }
                }
                //医疗类别默认 普通门诊
                DataTable dblkcbxMedicalTypeTable = (DataTable)outpatientRegistration.dblkcbxMedicalType.DataSource;
                // An empty Global.pat.medType is replaced by the fixed code shown before the scan,
                // so the medical type box is preset even before a medical type is known.
                string tempMedType = string.IsNullOrEmpty(Global.pat.medType) ? "110104" : Global.pat.medType;
                for (int i = 0; i < dblkcbxMedicalTypeTable.Rows.Count; i++)
                {
                    if (dblkcbxMedicalTypeTable.Rows[i]["Code"].ToString() == tempMedType)
                    {
                        outpatientRegistration.dblkcbxMedicalType.Text = dblkcbxMedicalTypeTable.Rows[i]["Name"].ToString();
                        outpatientRegistration.med_type = dblkcbxMedicalTypeTable.Rows[i]["Code"].ToString();
                    }
                }

                //结算方式默认 医保账户结算
                DataTable dblkcbxSettelmentWayTable = (DataTable)outpatientRegistration.dblkcbxSettelmentWay.DataSource;
                for (int i = 0; i < dblkcbxSettelmentWayTable.Rows.Count; i++)
                {
                    if (dblkcbxSettelmentWayTable.Rows[i]["Code"].ToString() == "01")
                    {
                        outpatientRegistration.dblkcbxSettelmentWay.Text = dblkcbxSettelmentWayTable.Rows[i]["Name"].ToString();
                        outpatientRegistration.psn_setlway = dblkcbxSettelmentWayTable.Rows[i]["Code"].ToString();
                    }
                }
                // When Global.pat.DiseasecCode matches a row, both the disease code and the name
                // are preset on the form.
                DataTable dblkcbxDiseaseTable = (DataTable)outpatientRegistration.dblkcbxDisease.DataSource;//初始化默认病种
                for (int i = 0; i < dblkcbxDiseaseTable.Rows.Count; i++)
                {
                    if (dblkcbxDiseaseTable.Rows[i]["Code"].ToString() == Global.pat.DiseasecCode)
                    {
                        outpatientRegistration.dblkcbxDisease.Text = dblkcbxDiseaseTable.Rows[i]["Name"].ToString();
                        outpatientRegistration.diseCodg = dblkcbxDiseaseTable.Rows[i]["Code"].ToString();
                        outpatientRegistration.diseName = dblkcbxDiseaseTable.Rows[i]["Name"].ToString();
                    }
                }
                // Every HIS diagnosis is kept; unlike the inpatient forms, nothing is filtered by
                // diaTypeCode. Only diag_type_name is added.
                for (int i = 0; i < jaDiseinfo.Count; i++)
                {
                    string diag_type = JsonHelper.getDestValue((JObject)jaDiseinfo[i], "diag_type");
                    switch (diag_type)
                    {
                        case "1":
                            jaDiseinfo[i]["diag_type_name"] = "西医主要诊断";

                            break;
                        case "2":
                            jaDiseinfo[i]["diag_type_name"] = "西医其他诊断";

                            break;
                        case "3":
                            jaDiseinfo[i]["diag_type_name"] = "中医主病诊断";

                            break;
                        case "4":
                            jaDiseinfo[i]["diag_type_name"] = "中医主证诊断";
                            break;
                    }

                }
                outpatientRegistration.DtDiagnose = (DataTable)jaDiseinfo.ToObject(typeof(DataTable));
                if (tools.ShowAppDiaglog(outpatientRegistration) == DialogResult.OK)
                {
                    string diseCodg = outpatientRegistration.diseCodg;
                    string diseName = outpatientRegistration.diseName;
                    // For medical type "140104", an empty disease choice falls back to the disease
                    // already held in Global.pat.
                    if (string.IsNullOrEmpty(diseCodg) && outpatientRegistration.med_type == "140104")
                    {
                        diseCodg = Global.pat.DiseasecCode;
                        diseName = Global.pat.DiseasecName;
                    }
                    // The discharge main diagnosis goes into Global.pat as soon as the form is
                    // confirmed, before the request bodies are built.
                    Global.pat.discDiagCode = JsonHelper.getDestValue(hisInparam, "mdtrtinfo.dscg_maindiag_code");
                    Global.pat.discDiagName = JsonHelper.getDestValue(hisInparam, "mdtrtinfo.dscg_maindiag_name");
                    JObject para2 = new JObject();
                    // The visit number sent as ipt_otp_no is the admission ID after
                    // Utils.convertAdmDr. chrg_bchno in the settlement body uses the unconverted
                    // ID.
                    string t_AdmDr = Utils.convertAdmDr(Global.pat.adm_Dr.ToString());
                    string strTimes = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    para2.Add("psn_no", Global.pat.psn_no);
                    para2.Add("insutype", outpatientRegistration.insuType);
                    Global.pat.insuType = outpatientRegistration.insuType;
                    para2.Add("begntime", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.begntime"));
                    para2.Add("mdtrt_cert_type", Global.pat.mdtrtcertType);
                    para2.Add("mdtrt_cert_no", Global.pat.mdtrtcertNO);
                    para2.Add("ipt_otp_no", t_AdmDr);
                    para2.Add("atddr_no", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.atddr_no"));
                    para2.Add("dr_name", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.chfpdr_name"));
                    para2.Add("dept_code", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.adm_dept_codg"));
                    para2.Add("dept_name", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.adm_dept_name"));
                    para2.Add("exp_content", null);

                    para2.Add("caty", "A10");//普通门诊代码
                    JArray t_jaDiseinfoBak = new JArray();
                    // Every diagnosis is marked valid and copied with a fixed set of fields.
                    // diag_srt_no must parse as a number and is rounded to one decimal: "2"
                    // becomes 2.0. A missing or non-numeric value throws.
                    for (int k = 0; k < jaDiseinfo.Count; k++)
                    {
                        jaDiseinfo[k]["vali_flag"] = "1";//默认为有效
                        JObject jaDiseinfoTemp = new JObject();
                        jaDiseinfoTemp.Add("diag_type", jaDiseinfo[k]["diag_type"]);
                        jaDiseinfoTemp.Add("diag_srt_no", Math.Round(double.Parse(jaDiseinfo[k]["diag_srt_no"].ToString()), 1));
                        jaDiseinfoTemp.Add("diag_code", jaDiseinfo[k]["diag_code"]);
                        jaDiseinfoTemp.Add("diag_name", jaDiseinfo[k]["diag_name"]);
                        jaDiseinfoTemp.Add("diag_dept", jaDiseinfo[k]["diag_dept"]);
                        jaDiseinfoTemp.Add("dise_dor_no", jaDiseinfo[k]["dise_dor_no"]);
                        jaDiseinfoTemp.Add("dise_dor_name", jaDiseinfo[k]["dise_dor_name"]);
                        jaDiseinfoTemp.Add("diag_time", jaDiseinfo[k]["diag_time"]);
                        jaDiseinfoTemp.Add("vali_flag", jaDiseinfo[k]["vali_flag"]);
                        t_jaDiseinfoBak.Add(jaDiseinfoTemp);

                    }

                    //病种及费用信息                                  
                    JObject mdtrtinfoMsgObj = new JObject();
                    mdtrtinfoMsgObj.Add("mdtrt_id", Global.pat.mdtrtID);
                    mdtrtinfoMsgObj.Add("psn_no", Global.pat.psn_no);
                    // Global.pat.medType is updated first, so the settlement body below also
                    // carries the form's medical type.
                    Global.pat.medType = outpatientRegistration.med_type;
                    mdtrtinfoMsgObj.Add("med_type", outpatientRegistration.med_type);
                    mdtrtinfoMsgObj.Add("begntime", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.begntime"));
                    mdtrtinfoMsgObj.Add("main_cond_dscr", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.main_cond_dscr"));
                    mdtrtinfoMsgObj.Add("dise_codg", diseCodg);
                    mdtrtinfoMsgObj.Add("dise_name", diseName);
                    mdtrtinfoMsgObj.Add("birctrl_type", JsonHelper.getDestValue(hisInparam, "mdtrtinfo.birctrl_type"));
                    mdtrtinfoMsgObj.Add("birctrl_matn_date", "");
                    mdtrtinfoMsgObj.Add("exp_content", null);


                    JObject mdtrtinfoMsgObj2 = new JObject();
                    mdtrtinfoMsgObj2.Add("psn_no", Global.pat.psn_no);
                    mdtrtinfoMsgObj2.Add("mdtrt_cert_type", Global.pat.mdtrtcertType);
                    mdtrtinfoMsgObj2.Add("mdtrt_cert_no", Global.pat.mdtrtcertNO);
                    mdtrtinfoMsgObj2.Add("med_type", Global.pat.medType);
                    mdtrtinfoMsgObj2.Add("medfee_sumamt", "");
                    mdtrtinfoMsgObj2.Add("psn_setlway", outpatientRegistration.psn_setlway);
                    mdtrtinfoMsgObj2.Add("mdtrt_id", Global.pat.mdtrtID);//假象病人信息中的就诊ID
                    mdtrtinfoMsgObj2.Add("chrg_bchno", Global.pat.adm_Dr.ToString());//就诊ID 2020/10/16 修改为 AdmDr
                    mdtrtinfoMsgObj2.Add("acct_used_flag", outpatientRegistration.personAccountUsedFlag);
                    mdtrtinfoMsgObj2.Add("insutype", outpatientRegistration.insuType);
                    // The settlement extension content is Global.pat.joExpContent as it stands,
                    // not built from the form.
                    mdtrtinfoMsgObj2.Add("exp_content", Global.pat.joExpContent);

                    regInfoObj.Add("data", para2);//就诊登记
                    regInfoObj.Add("mdtrtinfo", mdtrtinfoMsgObj);//病种及费用
                    regInfoObj.Add("diseinfo", t_jaDiseinfoBak);//诊断信息
                    regInfoObj.Add("settlement", mdtrtinfoMsgObj2);//费用上传

                    regInfo = regInfoObj.ToString();


                    return 0;


                }
                else
                {
                    regInfo = "收费员取消操作！";
                    return -1;
                }
            }
            catch (Exception e)
            {
                regInfo = "登记界面显示异常：" + e.Message;
                return -1;
            }
        }
        #endregion

        
        #region 与HIS交互

        /// <summary>
        /// 对接 HIS -> 获取患者费用 
        /// </summary>
        /// <returns></returns>
        public CallResult getFeeDetail()
        {
            // Fetches fees in two steps: HIS fees for Global.pat, then conversion to insurance
            // codes. The result code shows where it stopped: -1 at the HIS call, -2 at the
            // conversion, 0 on success with the converted data string. A reply that is not JSON
            // throws to the caller.
            string param = "";
            if (hIS.getHisFee(Global.pat, out param) != 0)
            {
                return new CallResult(-1, "获取His费用失败！", param);
            }
            JObject output = JObject.Parse(param);
            if (mIS.convertHisFeeWithInsuCode(output, out param) != 0)
            {
                return new CallResult(-2, "转换费用失败", param);
            }
            return new CallResult(0, "成功", JsonHelper.getDestValue(JObject.Parse(param), "data"));
        }
        /// <summary>
        /// 调用费用上传，每次上传N 条数据 
        /// </summary>
        /// <param name="trade"></param>
        /// <param name="singleCount"></param>
        /// <param name="jaFeeDetail"></param>
        /// <param name="outParam"></param>
        /// <returns></returns>
        public int uploadFeeToCenter(TradeEnum trade, int singleCount, JArray jaFeeDetail, out string outParam)
        {
            // Maps each HIS fee row to the center's fee-detail shape and uploads the rows in
            // batches. After each accepted batch, the rows are stored locally and then updated
            // with the center's per-row result. The method returns -1 at the first failure, so
            // batches already sent stay on the center.
            outParam = "";
            try
            {
                string errorMsg;
                JArray t_jaScalar = new JArray();
                for (int i = 0; i < jaFeeDetail.Count; i++)
                {
                    // Two fixed catalogue codes get hosp_appr_flag "2", whatever HIS sent for
                    // them.
                    string t_med_list_codg = jaFeeDetail[i]["med_list_codg"].ToString();
                    if (t_med_list_codg == "001102000010000-110200006-a" || t_med_list_codg == "001102000010100-110200006-c")
                        jaFeeDetail[i]["hosp_appr_flag"] = "2";
                    jaFeeDetail[i]["chrg_bchno"] = Global.pat.adm_Dr.ToString();
                    jaFeeDetail[i]["med_type"] = Global.pat.medType;

                    // Invalid rows still have chrg_bchno, med_type and possibly hosp_appr_flag
                    // written into them, because those assignments change the caller's array.
                    JObject feeobj = new JObject();
                    // Separators in the fee serial number are replaced by "-": "123||4" becomes
                    // "123-4" and "12|3" becomes "12-3". The double bar is checked first, so
                    // "a||b" gives "a-b" and not "a--b".
                    string t_feedetl_sn = jaFeeDetail[i]["feedetl_sn"].ToString();
                    if (t_feedetl_sn.Contains("||"))
                    {
                        t_feedetl_sn = jaFeeDetail[i]["feedetl_sn"].ToString().Replace("||", "-");
                    }
                    else if (t_feedetl_sn.Contains("|"))
                    {
                        t_feedetl_sn = jaFeeDetail[i]["feedetl_sn"].ToString().Replace("|", "-");
                    }
                    feeobj.Add("exp_content", jaFeeDetail[i]["exp_content"]);
                    feeobj.Add("feedetl_sn", t_feedetl_sn);//费用明细流水号  唯一确定

                    feeobj.Add("mdtrt_id", jaFeeDetail[i]["mdtrt_id"]);//医疗待遇就诊号，必传
                    feeobj.Add("psn_no", jaFeeDetail[i]["psn_no"]);// 个人编号
                    feeobj.Add("fee_ocur_time", jaFeeDetail[i]["fee_ocur_time"]);//费用发生时间
                    feeobj.Add("med_list_codg", jaFeeDetail[i]["med_list_codg"]);//医疗服务项目
                    feeobj.Add("medins_list_codg", jaFeeDetail[i]["medins_list_codg"]);//医院收费项目
                    // Amount, quantity and price must parse as numbers. An empty or missing value
                    // throws, and the upload ends with -1.
                    feeobj.Add("det_item_fee_sumamt", double.Parse(jaFeeDetail[i]["det_item_fee_sumamt"].ToString()));//金额
                    feeobj.Add("cnt", double.Parse(jaFeeDetail[i]["cnt"].ToString()));//数量
                    feeobj.Add("pric", double.Parse(jaFeeDetail[i]["pric"].ToString()));//单价

                    feeobj.Add("bilg_dept_codg", jaFeeDetail[i]["bilg_dept_codg"]);//开单科室编号
                    feeobj.Add("bilg_dept_name", jaFeeDetail[i]["bilg_dept_name"]);//开单科室名称
                    feeobj.Add("bilg_dr_codg", jaFeeDetail[i]["bilg_dr_codg"]);//开单医生编号
                    feeobj.Add("bilg_dr_name", jaFeeDetail[i]["bilg_dr_name"]);//开单医生姓名
                    feeobj.Add("acord_dept_codg", jaFeeDetail[i]["acord_dept_codg"]);//受单科室编号
                    feeobj.Add("acord_dept_name", jaFeeDetail[i]["acord_dept_name"]);//受单科室名称
                    feeobj.Add("orders_dr_code", jaFeeDetail[i]["orders_dr_code"]);//医嘱医生编号
                    feeobj.Add("orders_dr_name", jaFeeDetail[i]["orders_dr_name"]);//医嘱医生姓名
                    // The flag is read with ToString, so a row without hosp_appr_flag throws
                    // rather than sending null.
                    feeobj.Add("hosp_appr_flag", jaFeeDetail[i]["hosp_appr_flag"].ToString());//医院审批标志 1是 0否
                    feeobj.Add("tcmdrug_used_way", jaFeeDetail[i]["tcmdrug_used_way"]);//中药使用方式
                    feeobj.Add("etip_flag", jaFeeDetail[i]["etip_flag"]);//外检标志
                    feeobj.Add("etip_hosp_code", jaFeeDetail[i]["etip_hosp_code"]);//外检医院编码
                    feeobj.Add("dscg_tkdrug_flag", jaFeeDetail[i]["dscg_tkdrug_flag"]);//出院带药标志
                    feeobj.Add("matn_fee_flag", jaFeeDetail[i]["matn_fee_flag"]);//生育费用标志
                    // Outpatient (admType 1) and inpatient (admType 2) rows get different extra
                    // fields, and any other admType sends only the shared ones. For outpatients,
                    // an empty prd_days is sent as 0.
                    if (Global.pat.admType == 1)//门诊
                    {
                        double t_prd_days = 0;
                        if (!string.IsNullOrEmpty(jaFeeDetail[i]["prd_days"].ToString())) t_prd_days = double.Parse(jaFeeDetail[i]["prd_days"].ToString());
                        feeobj.Add("chrg_bchno", jaFeeDetail[i]["chrg_bchno"]);
                        feeobj.Add("rxno", jaFeeDetail[i]["rxno"]);
                        feeobj.Add("rx_circ_flag", jaFeeDetail[i]["rx_circ_flag"].ToString());//外配处方标识                          
                        feeobj.Add("sin_dos_dscr", jaFeeDetail[i]["sin_dos_dscr"]);
                        feeobj.Add("dise_codg", jaFeeDetail[i]["dise_codg"]);
                        feeobj.Add("used_frqu_dscr", jaFeeDetail[i]["used_frqu_dscr"]);
                        feeobj.Add("prd_days", t_prd_days);
                        feeobj.Add("medc_way_dscr", jaFeeDetail[i]["medc_way_dscr"]);
                    }
                    else if (Global.pat.admType == 2)
                    {
                        feeobj.Add("init_feedetl_sn", jaFeeDetail[i]["init_feedetl_sn"]);
                        feeobj.Add("drord_no", jaFeeDetail[i]["drord_no"]);
                        // Inpatient rows take med_type from Global.pat, the same value written
                        // into the caller's row above.
                        feeobj.Add("med_type", Global.pat.medType);
                        feeobj.Add("memo", jaFeeDetail[i]["memo"]);
                    }
                    // A row is queued unless its validFlag is exactly "N". The key must exist,
                    // because ToString on a missing key throws.
                    if (jaFeeDetail[i]["validFlag"].ToString() != "N") t_jaScalar.Add(feeobj);//不是有效的数据 不传
                    // A batch is sent at every singleCount-th detail, or at the last element of
                    // jaFeeDetail, when it holds any valid row. Example: singleCount 50 with 120
                    // details sends batches of 50, 50 and 20. singleCount must not be zero, or
                    // the modulo throws.
                    if (t_jaScalar.Count > 0 && ((i + 1) % singleCount == 0 || i + 1 == jaFeeDetail.Count))
                    {
                        JObject t_joInpar = new JObject();
                        t_joInpar.Add("feedetail", t_jaScalar);
                        // The whole batch goes out in one call under the feedetail key.
                        JObject t_joOutpar = invoker.invokeCenterService(trade, t_joInpar);
                        
                        if (JsonHelper.parseCenterRtnValue(t_joOutpar, out errorMsg)!=0)
                        {
                            outParam = errorMsg;
                            return -1;
                        }
                        //上传成功
                        if (mIS.insertFee(t_jaScalar, out errorMsg) != 0)
                        {
                            outParam += errorMsg;
                            return -1;
                        }
                        // output.result, when present, is a JSON array of per-row results used to
                        // update the fees just stored. An empty result skips the update.
                        string t_outScalar = JsonHelper.getDestValue(t_joOutpar, "output.result");

                        if (!string.IsNullOrEmpty(t_outScalar))
                        {
                            if (mIS.updateFee(JArray.Parse(t_outScalar), out errorMsg) != 0)
                            {
                                outParam += errorMsg;
                                return -1;
                            }
                        }
                        // A fresh array starts the next batch, so no row is sent twice.
                        t_jaScalar = new JArray();
                    }
                }                            
                return 0;
            }
            catch (Exception e)
            {
                outParam = "uploadFee 异常：" + e.Message;
                return -1;
            }
        }
        /// <summary>
        /// 自主结算，每次上传N 条数据 
        /// </summary>
        /// <param name="trade"></param>
        /// <param name="singleCount"></param>
        /// <param name="jaFeeDetail"></param>
        /// <param name="outParam"></param>
        /// <returns></returns>
        public int uploadFeeToCenterSelfPay(TradeEnum trade, int singleCount, JArray jaFeeDetail, out string outParam)
        {
            // Sends the rows as they are in batches of singleCount under the data key, with no
            // mapping, no validFlag filter and no local storage. Example: singleCount 30 with 65
            // rows sends 30, 30 and 5. A zero singleCount throws, and the method returns -1.
            outParam = "";
            try
            {

                string errorMsg;
                JArray t_jaScalar = new JArray();
                for (int i = 0; i < jaFeeDetail.Count; i++)
                {
                    // The row already belongs to jaFeeDetail, so Newtonsoft adds a copy of it to
                    // the batch. The caller's array is left unchanged.
                    t_jaScalar.Add(jaFeeDetail[i]);

                    if ((i + 1) % singleCount == 0 || i + 1 == jaFeeDetail.Count)
                    {
                        JObject t_joInpar = new JObject();
                        t_joInpar.Add("data", t_jaScalar);
                        JObject t_joOutpar = invoker.invokeCenterService(trade, t_joInpar);
                        
                        if (JsonHelper.parseCenterRtnValue(t_joOutpar, out errorMsg) != 0)
                        {
                            outParam = errorMsg;
                            return -1;
                        }
                        t_jaScalar = new JArray();
                    }
                }                
                return 0;
            }
            catch (Exception e)
            {
                outParam = "uploadFeeToCenterSelfPay 异常：" + e.Message;
                return -1;
            }
        }

   
        /// <summary>
        /// 根据函数的传入参数 抽取中间变量信息
        /// </summary>
        /// <param name="businessType"></param>
        /// <param name="joInparam"></param>
        /// <param name="pat"></param>
        public void GetRegPatInfo(string businessType, JObject joInparam, out Patients pat)
        {

            // Builds a new Patients for a registration business type from the caller's JSON,
            // without touching Global.pat. M2C and unknown types return an empty Patients. Any
            // exception, such as a non-numeric admID, is logged and not rethrown, so pat may come
            // back holding only the fields set before the failure.
            pat = new Patients();
            try
            {
                switch (businessType)
                {
                    case "M2":
                        // The admission ID comes from params[0].admID and must parse as an
                        // integer.
                        pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                        break;
                    case "M2C":
                        break;
                    case "Z0":
                        pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                        break;
                    case "Z2":
                        pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                        // Z2 reads the document built by convertPatientInfo from
                        // params[0].patientInfo, including its selectedInsuInfo entry.
                        pat.psn_no = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.output.baseinfo.psn_no");
                        pat.insuType = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.selectedInsuInfo.insutype");
                        pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.selectedInsuInfo.insuplc_admdvs");
                        pat.insuplc_name = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.selectedInsuInfo.insuplc_name");
                        // The same fallback as setGlobalPatAfaterShowPatInfo: insu_orgCode is used
                        // when insuplc_admdvs is empty.
                        if (string.IsNullOrEmpty(pat.insuplc_admdvs)) {
                            pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.selectedInsuInfo.insu_orgCode");
                        }
                        pat.mdtrtcertType = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.selectedInsuInfo.mdtrt_cert_type");
                        pat.mdtrtcertNO = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.selectedInsuInfo.mdtrt_cert_no");
                        pat.name = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.output.baseinfo.psn_name");
                        string gender = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.output.baseinfo.gend");
                        // Gender "男" maps to "1". Any other value, including empty, maps to "2".
                        pat.gend = "男".Equals(gender) ? "1" : "2";
                        pat.medType = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.selectedInsuInfo.med_type");
                        pat.psn_type = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.selectedInsuInfo.psn_type");
                        pat.certType = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.output.baseinfo.psn_cert_type");
                        pat.certNO = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.output.baseinfo.certno");
                        pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");//后端凭证ID
                        pat.card.SN = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.output.cardecinfo.card_sn");
                        pat.ecCardNo = JsonHelper.getDestValue(joInparam, "params[0].patientInfo.output.cardecinfo.ecCardNo");
                        pat.presetIDNO = JsonHelper.getDestValue(joInparam, "params[0].idNo"); 

                        break;
                    case "Z2C":
                        pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                        pat.psn_no = JsonHelper.getDestValue(joInparam, "params[0].psn_no");
                        pat.mdtrtID = JsonHelper.getDestValue(joInparam, "params[0].mdtrt_id");
                        pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "params[0].insuplc_admdvs");
                        // For Z2C, the insured area falls back to insuAdmObj when params[0] has
                        // none.
                        if (string.IsNullOrEmpty(pat.insuplc_admdvs)) {
                            pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "insuAdmObj.insuplc_admdvs");
                        }                        
                        break;
                    case "Z6":
                        // Z6 sets only the discharge time, reformatted to "yyyy-MM-dd HH:mm:ss".
                        // An unparsable value throws, is logged, and leaves pat empty.
                        pat.hisDischargeTime = Convert.ToDateTime(JsonHelper.getDestValue(joInparam, "insuAdmObj.disDateTime")).ToString("yyyy-MM-dd HH:mm:ss");
                        break;
                    case "Z6C":
                        pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                        pat.psn_no = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_no");
                        pat.mdtrtID = JsonHelper.getDestValue(joInparam, "insuAdmObj.mdtrt_id");
                        pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "insuAdmObj.insuplc_admdvs");
                        break;
                }

            }
            catch (Exception e)
            {
                Global.writeLog("GetRegPatInfo(" + businessType + ")", JsonHelper.Compress(joInparam), "PAT结构体设置异常：" + e.Message);
            }
        }

        public void GetFeeHisInfo(string businessType, JObject joInparam, out Patients pat)
        {
            // Counterpart for the fee stage: Z3 and Z3C read the admission data from insuAdmObj
            // rather than params. M3, M3C and unknown types return an empty Patients. Exceptions
            // are logged and not rethrown, as in GetRegPatInfo.
            pat = new Patients();
            try
            {
                switch (businessType)
                {
                    case "M3":
                        break;
                    case "M3C":
                        break;
                    case "Z3":
                        pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "insuAdmObj.admID"));
                        pat.psn_no = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_no");
                        pat.mdtrtID = JsonHelper.getDestValue(joInparam, "insuAdmObj.mdtrt_id");
                        pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "insuAdmObj.insuplc_admdvs");
                        pat.name = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_name");
                        pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");
                        // Z3 sets recordID to an empty string.
                        pat.recordID = "";
                        break;
                    case "Z3C":
                        pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "insuAdmObj.admID"));
                        pat.psn_no = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_no");
                        pat.mdtrtID = JsonHelper.getDestValue(joInparam, "insuAdmObj.mdtrt_id");
                        pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "insuAdmObj.insuplc_admdvs");
                        break;

                }

            }
            catch (Exception e)
            {
                Global.writeLog("GetFeeHisInfo(" + businessType + ")", JsonHelper.Compress(joInparam), "PAT结构体设置异常：" + e.Message);
            }
        }

        public void GetSettlementHisInfo(string businessType, JObject joInparam, out Patients pat)
        {
            // Counterpart for the settlement stage. Unlike the two methods above it has no try, so
            // a non-numeric admID or a bad date throws to the caller. M5, Z5 and the other cases
            // differ in which fields they read, and some also write shared data in Global.Set and
            // Global.pat besides the returned pat.
            pat = new Patients();

            switch (businessType)
            {
                case "M4":
                    break;
                case "M4C":
                    break;
                case "M5":
                    pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                    pat.recordID = JsonHelper.getDestValue(joInparam, "params[0].recordID");
                    pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");

                    // M5 stores the two trace counts in Global.Set, where
                    // showDischargeRegisterForm reads them for the settlement body, and it clears
                    // Global.pat.insuplc_admdvs.
                    Global.Set.minpacunt_drug_trac_cnt = JsonHelper.getDestValue(joInparam, "insuAdmObj.minpacunt_drug_trac_cnt");
                    Global.Set.mcs_trac_cnt = JsonHelper.getDestValue(joInparam, "insuAdmObj.mcs_trac_cnt");
                    pat.presetIDNO = JsonHelper.getDestValue(joInparam, "params[0].idNo");

                    Global.pat.admID = JsonHelper.getDestValue(joInparam, "params[0].admID"); //提前初始挂号信息 为了进度条界面
                    Global.pat.insuplc_admdvs = "";

                    break;
                case "M5C":
                    pat.psn_no = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_no");
                    pat.mdtrtID = JsonHelper.getDestValue(joInparam, "insuAdmObj.mdtrt_id");
                    pat.settlID = JsonHelper.getDestValue(joInparam, "insuAdmObj.setl_id");
                    pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "insuAdmObj.insuplc_admdvs");
                    // M5C prefers params[0].admID, and falls back to insuAdmObj.admID only when
                    // the first one is empty.
                    if (JsonHelper.getDestValue(joInparam, "params[0].admID") != "")
                    {
                        pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                    }
                    else
                    {
                        pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "insuAdmObj.admID"));
                    }
                    pat.recordID = JsonHelper.getDestValue(joInparam, "params[0].recordID");
                    pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");
                    break;
                case "Z4":
                    pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "insuAdmObj.admID"));
                    pat.psn_no = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_no");
                    pat.mdtrtID = JsonHelper.getDestValue(joInparam, "insuAdmObj.mdtrt_id");
                    pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "insuAdmObj.insuplc_admdvs");
                    pat.name = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_name");
                    pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");
                    pat.hisDischargeTime = Convert.ToDateTime(JsonHelper.getDestValue(joInparam, "insuAdmObj.disDateTime")).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                case "Z4C":
                    pat.psn_no = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_no");
                    pat.mdtrtID = JsonHelper.getDestValue(joInparam, "insuAdmObj.mdtrt_id");
                    pat.settlID = JsonHelper.getDestValue(joInparam, "insuAdmObj.setl_id");
                    pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "insuAdmObj.insuplc_admdvs");
                    pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                    pat.recordID = JsonHelper.getDestValue(joInparam, "params[0].recordID");
                    pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");
                    break;
                case "Z5":
                    pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "insuAdmObj.admID"));
                    pat.psn_no = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_no");
                    pat.mdtrtID = JsonHelper.getDestValue(joInparam, "insuAdmObj.mdtrt_id");
                    pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "insuAdmObj.insuplc_admdvs");
                    pat.name = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_name");
                    pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");
                    pat.hisDischargeTime = Convert.ToDateTime(JsonHelper.getDestValue(joInparam, "insuAdmObj.disDateTime")).ToString("yyyy-MM-dd HH:mm:ss");
                    Global.Set.minpacunt_drug_trac_cnt = JsonHelper.getDestValue(joInparam, "insuAdmObj.minpacunt_drug_trac_cnt");
                    Global.Set.mcs_trac_cnt = JsonHelper.getDestValue(joInparam, "insuAdmObj.mcs_trac_cnt");
                    // The stay length and count default to 0 when empty, and a non-empty
                    // non-integer throws. The admission time is stored reformatted, or as an empty
                    // string when absent.
                    if (string.IsNullOrEmpty(JsonHelper.getDestValue(joInparam, "insuAdmObj.inDays")))
                    {
                        Global.Set.hospitalizationsDays = 0;
                    }
                    else
                    {
                        Global.Set.hospitalizationsDays = Int32.Parse(JsonHelper.getDestValue(joInparam, "insuAdmObj.inDays"));

                    }
                    if (string.IsNullOrEmpty(JsonHelper.getDestValue(joInparam, "insuAdmObj.inTimes")))
                    {
                        Global.Set.hospitalizationsTimes = 0;
                    }
                    else
                    {
                        Global.Set.hospitalizationsTimes = Int32.Parse(JsonHelper.getDestValue(joInparam, "insuAdmObj.inTimes"));
                    }
                    if (string.IsNullOrEmpty(JsonHelper.getDestValue(joInparam, "insuAdmObj.admDateTime")))
                    {
                        Global.Set.hisAdmTime = "";
                    }
                    else
                    {
                        Global.Set.hisAdmTime = Convert.ToDateTime(JsonHelper.getDestValue(joInparam, "insuAdmObj.admDateTime")).ToString("yyyy-MM-dd HH:mm:ss");
                    }

                    // The discharge time parsed above is copied into Global.Set, or an empty
                    // string is stored when it is empty.
                    if (string.IsNullOrEmpty(pat.hisDischargeTime))
                    {
                        Global.Set.hisDischargeTime = "";
                    }
                    else
                    {
                        Global.Set.hisDischargeTime = pat.hisDischargeTime;
                    }

                    break;
                case "Z5C":
                    pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "insuAdmObj.admID"));
                    pat.psn_no = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_no");
                    pat.mdtrtID = JsonHelper.getDestValue(joInparam, "insuAdmObj.mdtrt_id");
                    pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "insuAdmObj.insuplc_admdvs");
                    pat.name = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_name");
                    pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");
                    pat.settlID = JsonHelper.getDestValue(joInparam, "insuAdmObj.setl_id");
                    // Z5C stores the settlement ID twice, in settlID and in SettID_HISJSB.
                    pat.SettID_HISJSB = pat.settlID;
                    break;
            }
        }
        public void GetSelfServiceMachineInfo(string businessType, JObject joInparam, out Patients pat)
        {
            // Counterpart for the self-service machine. Each case records the card type in
            // Global.ssmp, and most also set Global.operationType. GetPatientInfo and IPInReg
            // append the business type, so "X" becomes "X-GetPatientInfo", while OPReg and OPSettl
            // store it unchanged. With no try, a bad admID throws to the caller.
            pat = new Patients();

            switch (businessType)
            {
                case "GetPatientInfo":
                    Global.ssmp.cardType = JsonHelper.getDestValue(joInparam, "params[0].cardType");
                    Global.operationType = JsonHelper.getDestValue(joInparam, "operationType") + "-" + businessType;
                    break;
                case "OPReg":
                    pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                    pat.recordID = JsonHelper.getDestValue(joInparam, "params[0].recordID");
                    pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");
                    Global.ssmp.cardType = JsonHelper.getDestValue(joInparam, "params[0].cardType");
                    // OPReg and OPSettl clear Global.pat.insuplc_admdvs, so a value left from an
                    // earlier patient is not reused.
                    Global.pat.insuplc_admdvs = "";
                    Global.operationType = JsonHelper.getDestValue(joInparam, "operationType");
                    break;
                case "OPSettl":
                    pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                    pat.recordID = JsonHelper.getDestValue(joInparam, "params[0].recordID");
                    pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");
                    Global.ssmp.cardType = JsonHelper.getDestValue(joInparam, "params[0].cardType");
                    Global.pat.insuplc_admdvs = "";
                    Global.operationType = JsonHelper.getDestValue(joInparam, "operationType");
                    break;
                case "IPInReg":
                    Global.ssmp.cardType = JsonHelper.getDestValue(joInparam, "params[0].cardType");
                    Global.operationType = JsonHelper.getDestValue(joInparam, "operationType") + "-" + businessType;
                    pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                    break;
                case "IPSettl":
                    pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                    pat.psn_no = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_no");
                    pat.mdtrtID = JsonHelper.getDestValue(joInparam, "insuAdmObj.mdtrt_id");
                    pat.name = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_name");
                    pat.recordID = JsonHelper.getDestValue(joInparam, "params[0].recordID");
                    pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");
                    pat.recordID = JsonHelper.getDestValue(joInparam, "params[0].recordID");
                    pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "insuAdmObj.insuplc_admdvs");
                    Global.ssmp.cardType = JsonHelper.getDestValue(joInparam, "params[0].cardType");
                    // Same defaults as Z5: empty stay length and count give 0, and empty times
                    // give empty strings. Times that are present are reformatted to "yyyy-MM-dd
                    // HH:mm:ss".
                    if (string.IsNullOrEmpty(JsonHelper.getDestValue(joInparam, "insuAdmObj.inDays")))
                    {
                        Global.Set.hospitalizationsDays = 0;
                    }
                    else
                    {
                        Global.Set.hospitalizationsDays = Int32.Parse(JsonHelper.getDestValue(joInparam, "insuAdmObj.inDays"));
                    }
                    if (string.IsNullOrEmpty(JsonHelper.getDestValue(joInparam, "insuAdmObj.inTimes")))
                    {
                        Global.Set.hospitalizationsTimes = 0;
                    }
                    else
                    {
                        Global.Set.hospitalizationsTimes = Int32.Parse(JsonHelper.getDestValue(joInparam, "insuAdmObj.inTimes"));
                    }
                    if (string.IsNullOrEmpty(JsonHelper.getDestValue(joInparam, "insuAdmObj.admDateTime")))
                    {
                        Global.Set.hisAdmTime = "";
                    }
                    else
                    {
                        Global.Set.hisAdmTime = Convert.ToDateTime(JsonHelper.getDestValue(joInparam, "insuAdmObj.admDateTime")).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    if (string.IsNullOrEmpty(JsonHelper.getDestValue(joInparam, "insuAdmObj.disDateTime")))
                    {
                        Global.Set.hisDischargeTime = "";
                    }
                    else
                    {
                        Global.Set.hisDischargeTime = Convert.ToDateTime(JsonHelper.getDestValue(joInparam, "insuAdmObj.disDateTime")).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    break;
                case "DischargeAudit":
                    // DischargeAudit needs only the admission, bill and record IDs from params[0].
                    pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "params[0].admID"));
                    pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");
                    pat.recordID = JsonHelper.getDestValue(joInparam, "params[0].recordID");
                    break;
            }

        }

        #endregion

        #region 交互中新增业务
        /// <summary>
        /// 调用中心接口下载数据
        /// </summary> 
        public JObject DownloadDirectory(TradeEnum trade, string inParam)
        {
            // Downloads a catalogue file from the center, saves it, and extracts it into a YBDLOAD
            // folder under the current directory. Failures come back as an exception JSON with
            // -100. On success the result is a copy of the save result whose filePath points at
            // the extracted file. The finally block logs the input and the result.
            string param1 = "";
            JObject joDown = new JObject();
            try
            {
                JObject joInparam = cBus.DownDirecotry(trade, inParam);
                if (JsonHelper.parseCenterRtnValue(joInparam, out param1) != 0)
                {
                    joDown = JsonHelper.setExceptionJson(-100, "下载异常", param1);
                    return joDown;
                }

                string filename = JsonHelper.getDestValue(joInparam, "output.filename");

                // The center reply is saved through CenterBusiness.SaveFile, and its status is
                // checked with parseIrisRtnValue rather than the center check used above.
                JObject fileStreamObj = cBus.SaveFile(joInparam, inParam);
                if (JsonHelper.parseIrisRtnValue(fileStreamObj, out param1) != 0)
                {
                    joDown = JsonHelper.setExceptionJson(-100, "保存文件异常", param1);
                    return joDown;
                }
                string filepath = fileStreamObj["filePath"].ToString();
                string unFileToPath = System.Environment.CurrentDirectory + "\\YBDLOAD";
                // The extracted name is the downloaded name without its last four characters:
                // "dir.zip" gives "dir". A name shorter than four characters throws.
                string extractfilepath = unFileToPath + "\\" + filename.Substring(0, filename.Length - 4);

                // If the extracted file already exists, Yes deletes it and extracts again, while
                // No returns the existing path without extracting.
                if (File.Exists(extractfilepath))
                {
                    if (DialogResult.Yes == MessageBox.Show("下载的文件已存在，是否覆盖？ ", "提示", MessageBoxButtons.YesNo))
                    {
                        File.Delete(extractfilepath);
                    }
                    else
                    {
                        joDown = (JObject)fileStreamObj.DeepClone();
                        joDown["filePath"] = extractfilepath;
                        return joDown;
                    }
                }
                int t_Extract = tools.ExtractFile(filepath, unFileToPath, out param1);
                if (t_Extract != 0)
                {
                    joDown = JsonHelper.setExceptionJson(-100, "提取文件", param1);
                    return joDown;
                }
                joDown = (JObject)fileStreamObj.DeepClone();
                joDown["filePath"] = extractfilepath;
                return joDown;

            }
            catch (Exception)
            {
                joDown = JsonHelper.setExceptionJson(-100, "下载中心目录", param1);
                return joDown;
            }
            finally
            {
                Global.writeLog("HisMainBusiness.DownloadDirectory", inParam, joDown.ToString());
            }
        }

        /// <summary>
        /// 展示医保病人结算后的HIS 交互界面
        /// </summary>
        /// <param name="joSettlement">医保中心结算返回值</param>
        /// <param name="outParam">出参</param>
        /// <returns>0：执行成功，-1执行失败</returns> 
        public int showSettlementForm(JObject joSettlement, out string outParam)
        {
            // Shows the center's settlement result to the cashier. An empty setldetail array is
            // added when the key is missing, which changes the caller's object. OK returns 0, and
            // any other close returns -1.
            outParam = "";
            try
            {
                if (joSettlement["setldetail"] == null)
                {
                    joSettlement["setldetail"] = new JArray();
                }
                SettlementForm settlementForm = new SettlementForm(joSettlement);
                if (tools.ShowAppDiaglog(settlementForm) == DialogResult.OK)
                {
                    return 0;
                }
                else
                {
                    outParam = "收款员取消";
                    return -1;
                }
            }
            catch (Exception e)
            {
                outParam = "showSettlementForm 异常：" + e.Message;
                return -1;
            }
        }
        /// <summary>
        /// 医保病人出院结算登记成功并插入交互信息成功后返回前端所需对接的数据
        /// </summary>
        /// <param name="joCenterRtn">医保中心结算登记返回值</param>
        /// <param name="joHisServieRtn">HIS交互界面返回值</param>
        /// <param name="outParam">返回前端所需的对接数据</param>
        /// <returns>0：执行成功，-1执行失败</returns>
        public int returnToFrontEndAfterSettlement(JObject joCenterRtn, JObject joHisServieRtn, out string outParam)
        {
            // Combines the center's settlement reply with the HIS result. The HIS result object
            // gains the settlement ID and is attached as hisInsuInfo to a deep copy of the center
            // reply, so joCenterRtn stays unchanged. If the HIS result already has setl_id,
            // JObject.Add throws and the method returns -1.
            outParam = "";
            try
            {
                JObject joService = JObject.Parse(JsonHelper.getDestValue(joHisServieRtn, "result"));
                joService.Add("setl_id", JsonHelper.getDestValue(joCenterRtn, "output.setlinfo.setl_id"));
                JObject joFrontReturn = (JObject)joCenterRtn.DeepClone();
                joFrontReturn.Add("hisInsuInfo", joService);
                outParam = joFrontReturn.ToString();
                return 0;
            }
            catch (Exception e)
            {
                outParam = "returnToFrontEndAfterSettlement：" + e.Message;
                return -1;
            }
        }
        /// <summary>
        /// 插入在院时的入院医保流程中的参保信息和身份信息
        /// </summary>
        /// <param name="patInfo"></param>
        /// <returns></returns>
        public int insertPatCurInsuInfo(string patInfo, out string outparam)
        {
            // The whole patient-info text is logged before it is parsed.
            Global.writeLog(" " + patInfo);
            outparam = "";

            try
            {
                // Needs output.baseinfo, selectedInsuInfo and selectedIdInfo, as
                // convertPatientInfo produces them after a confirmed selection. If any is missing,
                // a parse throws and -1 is returned. The service's own message passes straight
                // through outparam.
                JObject joPatInfoObj = JObject.Parse(patInfo);
                JObject patBaseInfoObj = JObject.Parse(JsonHelper.getDestValue(joPatInfoObj, "output.baseinfo"));
                JObject insuInfoObj = JObject.Parse(JsonHelper.getDestValue(joPatInfoObj, "selectedInsuInfo"));
                JObject idIInfoObj = JObject.Parse(JsonHelper.getDestValue(joPatInfoObj, "selectedIdInfo"));
                if (mIS.insertPatCurInsuInfo(patBaseInfoObj, insuInfoObj, idIInfoObj, out outparam) != 0)
                {
                    return -1;
                }

                return 0;
            }
            catch (Exception e)
            {
                outparam = "插入患者该次就诊参保信息失败：" + e.Message;
                return -1;
            }
        }
        #endregion

        #region 事前服务

        /// <summary>
        /// 1. 开启参数 PreAnalysis
        /// 2. 接口组装
        /// </summary>
        /// <returns></returns> trig_scen 1=急诊入院，2=普通入院，3=医疗机构分娩，4=门诊登记，5=结算，6=特殊审核（冠脉支架以及TAVI记账时提醒“本材料属于医保复用材料，请输入确认码解除本次警告，确认码为：12340”）
        public int PreAnalysis(string trig_scen, string inparam,  out string outparam)
        {
            // Runs the center's pre-analysis check for a trigger scenario. Scenario "5" analyses
            // the caller's inparam, and every other scenario fetches the input from HIS.
            // PreAndInProcessAnalysis maps that input onto Global.pat and builds the request.
            outparam = "";           
            try
            {
                if (trig_scen == "5")//为5 获取当前病人信息的结算信息
                {
                    outparam = inparam;
                }
                else
                {
                    if (hIS.PreAnalysis(out outparam) != 0)
                    {
                        return -1;
                    }
                }
                
                PreAndInProcessAnalysis t_PreAndInObj = new PreAndInProcessAnalysis(outparam);
                // A failure while mapping the input onto the patient ends the check with that
                // step's message in outparam.
                if (t_PreAndInObj.setPatientByHisBaseInfo(out outparam) != 0)
                {
                    return -1;
                }

                JObject joPreAnalysisInparam = t_PreAndInObj.Get3101Inpar(trig_scen, Global.pat);
                JObject joPreAnalysis = invoker.invokeCenterService(TradeEnum.PreAnalysis, joPreAnalysisInparam);

                if (JsonHelper.parseCenterRtnValue(joPreAnalysis, out outparam) != 0)
                {
                    return -1;
                }
                // An empty output.result counts as a failure and carries the center's err_msg. A
                // result array with no entries passes with 0. Warnings open a dialog that the user
                // must confirm, after which the choice is sent back through PreAnalysisFeedBack.
                if (!string.IsNullOrEmpty(JsonHelper.getDestValue(joPreAnalysis, "output.result")))//有返回值
                {
                    JArray jarPreAnalysis = JArray.Parse(JsonHelper.getDestValue(joPreAnalysis, "output.result"));
                    if (jarPreAnalysis.HasValues)
                    {

                        PreAndInProcessAnalysisForm t_PreAnalysis = new PreAndInProcessAnalysisForm(joPreAnalysis);
                        if (t_PreAnalysis.ShowDialog() == DialogResult.OK)
                        {
                            // On confirmation the dialog's JrID goes to the feedback call, and a
                            // failed feedback turns the whole check into -1.
                            if (PreAnalysisFeedBack(TradeEnum.PreAnalysis.GetCode(), t_PreAnalysis.JrID, out outparam) != 0)
                            {
                                outparam = "【3103】事前事中服务反馈服务" + outparam;
                                return -1;
                            }
                            return 0;
                        }
                        else
                        {
                            outparam = "事前事中审核不通过，操作员取消!";
                            return -1;
                        }
                    }
                    return 0;
                }
                else
                {
                    outparam = "事前事中审核不通过：" + JsonHelper.getDestValue(joPreAnalysis, "err_msg");
                    return -1;
                }
            }
            catch (Exception e)
            {
                outparam = e.Message;
                return -1;
            }
        }

        /// <summary>
        /// 1. 开启参数 InProcessAnalysis
        /// 2. 接口组装
        /// </summary>
        /// <returns></returns>
        public int InProcessAnalysis(out string outparam)
        {
            // Follows the same path as PreAnalysis with the scenario fixed to "5" and the
            // in-process trade. The input always comes from HIS, no dialog is shown, and the
            // parseCenterRtnValue result is returned as it is. The finally block logs outparam on
            // every exit.
            outparam = "";
            try
            {
                if (hIS.PreAnalysis(out outparam) != 0)
                {
                    return -1;
                }
                PreAndInProcessAnalysis t_PreAndInObj = new PreAndInProcessAnalysis(outparam);
                if (t_PreAndInObj.setPatientByHisBaseInfo(out outparam) != 0)
                {
                    return -1;
                }
                JObject joInPreAnalysis = t_PreAndInObj.Get3101Inpar("5", Global.pat);
                JObject joPreAnalysis = invoker.invokeCenterService(TradeEnum.InProcessAnalysis, joInPreAnalysis);
                return JsonHelper.parseCenterRtnValue(joPreAnalysis, out outparam);

            }
            catch (Exception e)
            {
                outparam = e.Message;
                return -1;
            }
            finally
            {
                Global.writeLog("InProcessAnalysis", "", outparam);
            }
        }
        /// <summary>
        /// 根据函数的传入参数 抽取中间变量信息
        /// </summary>
        /// <param name="businessType"></param>
        /// <param name="joInparam"></param>
        /// <param name="pat"></param>
        public void GetAgentFunHisInfo(string businessType, JObject joInparam, out Patients pat)
        {

            // PreAndInProcessAnalysis fills pat from insuAdmObj but writes the insurance type
            // straight into Global.pat. HistoryPrescription reads only the certificate number and
            // the name. With no try, a non-numeric admID throws to the caller.
            pat = new Patients();

            switch (businessType)
            {
                case "PreAndInProcessAnalysis":
                    pat.adm_Dr = Int32.Parse(JsonHelper.getDestValue(joInparam, "insuAdmObj.admID"));
                    pat.psn_no = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_no");
                    pat.mdtrtID = JsonHelper.getDestValue(joInparam, "insuAdmObj.mdtrt_id");
                    pat.insuplc_admdvs = JsonHelper.getDestValue(joInparam, "insuAdmObj.insuplc_admdvs");
                    pat.name = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_name");
                    pat.billID = JsonHelper.getDestValue(joInparam, "params[0].billID");
                    Global.pat.insuType = JsonHelper.getDestValue(joInparam, "insuAdmObj.insutype");
                    break;
                case "HistoryPrescription":
                    pat.certNO = JsonHelper.getDestValue(joInparam, "insuAdmObj.certno");
                    pat.name = JsonHelper.getDestValue(joInparam, "insuAdmObj.psn_name");
                    break;
            }

        }

        /// <summary>
        /// 事前事中审核服务反馈
        /// </summary>
        /// <returns></returns>
        public int PreAnalysisFeedBack(string funNo, string jrId, out string outparam)
        {
            outparam = "";
            try
            {
                outparam = "";
                string warn_type = "";
                // warn_type is "1" for the pre-analysis code and "2" for the in-process code. Any
                // other funNo leaves it empty.
                if (funNo == TradeEnum.PreAnalysis.GetCode()) warn_type = "1";
                else if (funNo == TradeEnum.InProcessAnalysis.GetCode()) warn_type = "2";
                // One warning entry is sent, carrying jrId and the disposal way and reason
                // currently held in Global.Set.
                JObject jp = new JObject();
                jp.Add("warn_rslt_id", jrId);
                jp.Add("dspo_way", Global.Set.dspoWay);
                jp.Add("dspo_way_rea", Global.Set.dspoWayRea);
                JArray temp_jaWarns = new JArray();
                temp_jaWarns.Add(jp);
                JObject temp_joData = new JObject();
                temp_joData.Add("warn_type", warn_type);
                temp_joData.Add("warns", temp_jaWarns);
                JObject temp_joInparam = new JObject();
                temp_joInparam.Add("data", temp_joData);
                JObject joPreResult = invoker.invokeCenterService(TradeEnum.FeedbackAnalysis, temp_joInparam);
                string errMsg;
                if (JsonHelper.parseCenterRtnValue(joPreResult, out errMsg) != 0)
                {
                    // On failure outparam holds an exception JSON as text. PreAnalysis puts its
                    // own prefix in front of that text.
                    outparam = JsonHelper.setExceptionJson(-1, "【3103】事前事中服务反馈服务调用失败：", errMsg).ToString();
                    return -1;
                }
                return 0;
            }
            catch (Exception e)
            {
                outparam = e.Message;
                return -1;
            }
            finally
            {
                // outparam is logged on every exit, whether the call succeeded, failed or threw.
                Global.writeLog("PreAnalysisFeedBack", "", outparam);
            }
        }



        #endregion

    }
}
