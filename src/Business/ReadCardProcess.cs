/*
 * Reads a patient's insurance identity by one of four routes picked in a ChooseCard dialog, writes
 * it into the shared Global.pat record, then completes that record through center trade 1101.
 * Process branches on chooseCard.cardType, fills the voucher type and number and the certificate
 * fields of Global.pat, and calls trade1101, whose outParam (error text or response JSON) goes to
 * Parse. trade1101 sends those fields to the center, stores psn_no and hands the response to
 * parsePatient, which overwrites card, insurance and certificate fields with center values.
 * trade1161 and trade5301 are separate center queries that use the same invoker and error parsing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DordaVik.CardReaders;
using DordaVik.Common;
using DordaVik.Entity;
using DordaVik.Forms;
using DordaVik.Helper;
using DordaVik.Variables;
using System;
using System.Windows.Forms;

namespace DordaVik.Business
{
    /// <summary>
    /// 读卡
    /// </summary>
    class ReadCardProcess: AbstractProcess
    {
        static readonly System.Threading.Semaphore semaphore = new System.Threading.Semaphore(1, 1);
        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public override CallResult Process(JObject input)
        {
            // The dialog supplies cardType, businessType, the typed ID in tbID and psnCertType;
            // these are read only after it closes with OK.
            ChooseCard chooseCard = new ChooseCard();
            // Filled only on the "04" path, as the data of the first ReadECToken request.
            JObject input_center= new JObject ();
            // This reader serves ECQuery on "01", Init and ReadCardBas on "03" and ReadECToken on
            // "04"; the "02" path builds its own CardReaderBySSCardDriver.
            CardReader cardReader = CardReader.Instance;

            try
            {
                
                string cardOutput;
                DialogResult dialogResult = tools.ShowAppDiaglog(chooseCard);
                if (dialogResult == DialogResult.OK)
                    {
                    // Cleared so that only the "01" path leaves a business type; certType starts
                    // at "01" and each branch may replace it.
                    Global.businessType = "";
                    Global.pat.certType = "01";

                    if (chooseCard.cardType == "01")//读电子凭证
                    {
                        Global.pat.mdtrtcertType = "01";
                        Global.businessType = chooseCard.businessType;
                        // A nonzero return means failure, and cardOutput then holds the text
                        // appended to the error; on success cardOutput is JSON with code, message
                        // and data.
                        if (cardReader.ECQuery(out cardOutput) !=0)
                        {
                            outParam = "读电子凭证失败！" + cardOutput;
                            return Error(outParam);
                        }
                        JObject rtn_obj = JObject.Parse(cardOutput);
                        // A zero return from ECQuery is not enough: the JSON code must also be
                        // "0", otherwise message is reported.
                        if (rtn_obj["code"].ToString() != "0")
                        {
                            outParam = "读电子凭证失败！" + rtn_obj["message"].ToString();
                            return Error(outParam);
                        }
                        // The ecToken becomes the voucher number that trade1101 sends as
                        // mdtrt_cert_no.
                        Global.pat.mdtrtcertNO=JsonHelper.getDestValue(rtn_obj, "data.ecToken");
                        Global.pat.insuplc_admdvs = JsonHelper.getDestValue(rtn_obj, "data.insuOrg");
                        Global.pat.certType = JsonHelper.getDestValue(rtn_obj, "data.idType");
                        Global.pat.certNO = JsonHelper.getDestValue(rtn_obj, "data.idNo");
                        Global.pat.name = JsonHelper.getDestValue(rtn_obj, "data.userName");
                        // The int result of trade1101 is not checked; outParam holds either the
                        // failure text or the full response JSON and is passed to Parse either
                        // way.
                        trade1101(out outParam);
                        return Parse(outParam);
                    }
                    //手工录入身份证获取卡信息
                    if (chooseCard.cardType == "02")
                    {
                        Global.pat.mdtrtcertType = "02";
                        // Both branches below set iResult to 0, and a failed ID-card read returns
                        // before that, so trade1101 runs whenever this path gets that far.
                        int iResult = -1;
                        // When an ID number is typed in, it is used as both the certificate number
                        // and the voucher number, and the card reader is skipped; no name is sent.
                        if (chooseCard.tbID.Text != "")
                        {
                            Global.pat.certType = "01";
                            Global.pat.mdtrtcertNO = Global.pat.certNO = chooseCard.tbID.Text;
                            Global.pat.name = "";
                            // The insured area code is taken from Global.pat.card.SearchAdmCode
                            // rather than from any reader output.
                            Global.pat.insuplc_admdvs = Global.pat.card.SearchAdmCode;
                            iResult= 0;
                        }
                        else
                        {
                            CardReaderBySSCardDriver cardReader1 = new CardReaderBySSCardDriver();
                            // A nonzero return means the ID card could not be read; cardOutput
                            // then carries the reason.
                            if (cardReader1.ReadSFZ(out cardOutput) != 0)
                            {
                                outParam = "读身份证失败！" + cardOutput;
                                return Error(outParam);
                            }
                            Global.pat.certType = "01";
                            // Fields 1 and 2 of the "^"-separated ID-card output are the ID number
                            // (certificate and voucher number) and the name.
                            Global.pat.mdtrtcertNO = Global.pat.certNO = tools.getDestPosStrBySpliterCardInfo(cardOutput, 1, "^");
                            Global.pat.name = tools.getDestPosStrBySpliterCardInfo(cardOutput, 2, "^");
                            Global.pat.insuplc_admdvs=Global.pat.card.SearchAdmCode;
                            iResult= 0;
                        }

                        if (iResult == 0)
                            trade1101(out outParam);
                        return Parse(outParam);
                    }
                    //手工录入社保卡卡号,密码 
                    if (chooseCard.cardType == "03")
                    {
                        Global.pat.mdtrtcertType = "03";
                        // Clearing these first means a failed Init or ReadCardBas leaves no
                        // earlier voucher data behind in Global.pat.
                        Global.pat.busiCardInfo = "";
                        Global.pat.mdtrtcertNO = "";

                        ComputerInfo computerInfo = new ComputerInfo();


                        // Host and port of the center URL are passed to the reader inside the JSON
                        // init string built below.
                        computerInfo.ExtractIpAndPort(Global.inf.centerURL, out var ip, out var port);
                        JObject joInitInfo = new JObject();
                         joInitInfo.Add("IP", ip);
                         joInitInfo.Add("PORT", port);
                        joInitInfo.Add("TIMEOUT", "120.0");
                        joInitInfo.Add("LOG_PATH", @"D:\InsuReadlog\");
                        joInitInfo.Add("EC_URL", Global.inf.ecURL);
                        joInitInfo.Add("CARD_PASSTYPE", "1");

                        joInitInfo.Add("API_NAME", Global.inf.apiName);
                        joInitInfo.Add("API_VERSION", "1.0.0");
                        joInitInfo.Add("ACCESS_KEY", Global.inf.AK);
                        joInitInfo.Add("SECRETKEY", Global.inf.SK);
                        joInitInfo.Add("ORG_ID", Global.inf.hospitalNO);
						joInitInfo.Add("EXT", "");

						joInitInfo.Add("AREA_CODE", Global.inf.areaCode);

                        string cardInfo = "", busiCardInfo = "";
                        string retVal = "";
                        try
                        {
                            // A nonzero return reports retVal; an exception thrown by Init is
                            // caught right here, so it gets its own error result rather than the
                            // outer "异常" message.
                            if (cardReader.Init(joInitInfo.ToString(),out retVal) != 0)
                            {
                                outParam = "读社保卡，初始化失败！" + retVal;
                                return Error(outParam);
                            }
                        }
                        catch (Exception)
                        {
                            outParam = "初始化过程中发生错误！";
                            return Error("初始化失败");
                        }
                        // ReadCardBas fills cardInfo with "|"-separated card fields and
                        // busiCardInfo with extra data; on failure cardInfo carries the error
                        // text.
                        if (cardReader.ReadCardBas(out cardInfo,out busiCardInfo) != 0)
                        {
                            outParam = "读社保卡获取信息失败！" + cardInfo;
                            return Error(outParam);
                        }

                        // Positions 1 to 5 of cardInfo, as counted by
                        // getDestPosStrBySpliterCardInfo, give the insured area code, certificate
                        // number, card number, card serial and name.
                        Global.pat.insuplc_admdvs = tools.getDestPosStrBySpliterCardInfo(cardInfo, 1, "|");
                        Global.pat.certNO = tools.getDestPosStrBySpliterCardInfo(cardInfo, 2, "|");
                        Global.pat.card.NO = tools.getDestPosStrBySpliterCardInfo(cardInfo, 3, "|");
                        Global.pat.card.SN = tools.getDestPosStrBySpliterCardInfo(cardInfo, 4, "|");
                        Global.pat.name = tools.getDestPosStrBySpliterCardInfo(cardInfo, 5, "|");
                        // The certificate type chosen in the dialog is used; a null or empty
                        // choice falls back to "01".
                        Global.pat.certType = chooseCard.psnCertType;
                        if (string.IsNullOrEmpty(Global.pat.certType)) Global.pat.certType = "01";

                        Global.pat.busiCardInfo = busiCardInfo;
                        Global.pat.mdtrtcertType = "03";
                        // The voucher number joins the card number and busiCardInfo with "|"; for
                        // example card "A1" and busiCardInfo "X9" give "A1|X9".
                        Global.pat.mdtrtcertNO = Global.pat.card.NO + "|" + busiCardInfo;
                        trade1101(out outParam);
                        return Parse(outParam);
                    }
                    //扫码电子凭证
                    if (chooseCard.cardType == "04")
                    {
                        Global.pat.mdtrtcertType = "01";
			Global.pat.certType = "01";
                        // Next() yields a non-negative int, so the padded outBizNo below is always
                        // made of digits.
                        Random rndInt = new Random();
                        int r = rndInt.Next();
                        input_center.Add("operatorId", Global.user.ID);
                        input_center.Add("operatorName", Global.user.name);
                        // This first request carries fixed office values, while the second one
                        // below takes them from Global.user.
                        input_center.Add("officeId", "A10");//科室编号
                        input_center.Add("officeName", "眼科");
                        input_center.Add("orgId", Global.inf.hospitalNO);//医疗机构编号
                        input_center.Add("businessType", chooseCard.businessType);
                        // The same random r ties the two calls to one business request; both send
                        // it as a string, left-padded to 9 digits and cut to the first 9
                        // characters; for example, 1234567890 becomes "123456789".
                        input_center.Add("outBizNo", r.ToString().PadLeft(9, '0').Substring(0, 9));
                        input_center.Add("extData", "");

                        JObject param_ReadECToken1 = new JObject();

                        param_ReadECToken1.Add("orgId", Global.inf.hospitalNO);
                        param_ReadECToken1.Add("transType", "cn.nhsa.ec.auth");
                        param_ReadECToken1.Add("data", input_center);
                        param_ReadECToken1.Add("extData","");
                        // The int returned by ReadECToken is ignored; success is judged only from
                        // the JSON code in cardOutput, so output that is not JSON makes
                        // JObject.Parse throw into the outer catch.
                        cardReader.ReadECToken(Global.inf.ecURL, param_ReadECToken1.ToString(), out cardOutput);

                        JObject rtn_code1 = JObject.Parse(cardOutput);
                        if (JsonHelper.getDestValue(rtn_code1, "code") != "0")
                        {
                            outParam = "调用刷脸认证接口cn.nhsa.ec.auth失败：" + cardOutput;
                            return Error(outParam);
                        }

                        // authNo from the auth step is sent with the same outBizNo in the check
                        // request, linking the two calls.
                        string authNo = JsonHelper.getDestValue(rtn_code1, "data.authNo");

                        JObject input_ReadECToken2 = new JObject();
                        input_ReadECToken2.Add("orgId", Global.inf.hospitalNO);
                        input_ReadECToken2.Add("outBizNo", r.ToString().PadLeft(9, '0').Substring(0,9));
                        input_ReadECToken2.Add("authNo", authNo);
                        input_ReadECToken2.Add("businessType", chooseCard.businessType);
                        input_ReadECToken2.Add("operatorId", Global.user.ID);
                        input_ReadECToken2.Add("operatorName", Global.user.name);
                        input_ReadECToken2.Add("officeId", Global.user.officeID);
                        input_ReadECToken2.Add("officeName", Global.user.officeName);
                        input_ReadECToken2.Add("extData", "");


                        JObject  param_ReadECToken2 = new JObject();
                        
                        param_ReadECToken2.Add("orgId", Global.inf.hospitalNO);
                        param_ReadECToken2.Add("transType", "cn.nhsa.auth.check");
                        param_ReadECToken2.Add("data", input_ReadECToken2);
                        param_ReadECToken2.Add("extra", "");
                        cardReader.ReadECToken(Global.inf.ecURL, param_ReadECToken2.ToString(), out cardOutput);

                        JObject rtn_code2 = JObject.Parse(cardOutput);
                        if (JsonHelper.getDestValue(rtn_code2, "code") != "0")
                        {
                            outParam = "调用刷脸授权获取医保身份接口cn.nhsa.auth.check失败：" + cardOutput;
                            return Error(outParam);
                        }
                        // The token, ID type and ID number from the check response become the
                        // voucher number, certificate type and certificate number below, as on the
                        // "01" path.
                        Global.pat.ecToken = JsonHelper.getDestValue(rtn_code2, "data.ecToken");
                        Global.pat.name = JsonHelper.getDestValue(rtn_code2, "data.userName");
                        Global.pat.IDType = JsonHelper.getDestValue(rtn_code2, "data.idType");
                        Global.pat.IDNO = JsonHelper.getDestValue(rtn_code2, "data.idNo");
                        Global.pat.insuplc_admdvs = JsonHelper.getDestValue(rtn_code2, "data.insuOrg");

                        Global.pat.mdtrtcertNO = Global.pat.ecToken;
                        Global.pat.certType = Global.pat.IDType;
                        Global.pat.certNO = Global.pat.IDNO;
                        trade1101(out outParam);
                        return Parse(outParam);
                    }
                }
                else
                {
                    // Any dialog result other than OK ends with a cancel result with code -1 and
                    // no change to Global.pat.
                    return Exception(-1, "读卡", "取消读卡");
                   }
                // Reached only when the dialog returns OK but cardType matches none of the four
                // values; Success is returned without reading anything.
                return Success();


            }
            catch (Exception ex)
            {
                // Exceptions from the readers, JSON parsing or the center call end here, with only
                // ex.Message passed on.
                return Error("异常：" + ex.Message);
            }
        }
        /// <summary>
        /// Sends the current Global.pat voucher, card serial, certificate and name as "data" to the
        /// PatientInfo service; returns 0 with the response JSON in outParam, or -1 with a message.
        /// </summary>
        public int trade1101(out string outParam)
        {
            outParam = "";
            string errMsg = "";

            JObject inParam = new JObject();
            JObject input = new JObject();

            input.Add("mdtrt_cert_type", Global.pat.mdtrtcertType);
            input.Add("mdtrt_cert_no", Global.pat.mdtrtcertNO);
            // In Process only the "03" path sets card.SN, so other paths send whatever
            // Global.pat.card.SN already holds.
            input.Add("card_sn", Global.pat.card.SN);
            input.Add("begntime", Utils.GetShortDateTimeNow());
            input.Add("psn_cert_type", Global.pat.certType);
            input.Add("certno", Global.pat.certNO);
            input.Add("psn_name", Global.pat.name);

            inParam.Add("data", input);

            JObject joRtn = invoker.
                invokeCenterService(Entity.TradeEnum.PatientInfo, inParam);

            // A nonzero result means the center reported failure; errMsg carries its reason, and
            // Global.pat stays unchanged.
            if (JsonHelper.parseCenterRtnValue(joRtn, out errMsg) != 0)
            {
                outParam = "获取病人信息失败：" + errMsg;
                return -1;
            }
            // psn_no is read from output.baseinfo before parsePatient runs.
            Global.pat.psn_no= JsonHelper.getDestValue(joRtn, "output.baseinfo.psn_no");
            outParam = joRtn.ToString();

            //保存病人信息
            parsePatient(joRtn);
            // Reached only after parsePatient has updated Global.pat from the response.
            return 0;
        }

        /// <summary>
        /// Queries chronic and special disease filing records for one psn_no; returns -1 on center
        /// failure or when feedetail is an empty list, and in that empty case outParam stays "".
        /// </summary>
        public int trade5301(string PsnNo, out string outParam)
        {
            outParam = "";
            string errMsg = "";

            JObject inParam = new JObject();
            JObject input = new JObject();

            input.Add("psn_no", PsnNo);
            inParam.Add("data", input);

            JObject joRtn = invoker.
                invokeCenterService(TradeEnum.QueryChronicDiseaseRecordInfo, inParam);

            if (JsonHelper.parseCenterRtnValue(joRtn, out errMsg) != 0)
            {
                outParam = "人员慢特病备案信息查询失败：" + errMsg;
                return -1;
            }
            // feedetail is re-parsed from its string form; a value that is not a JSON array makes
            // JArray.Parse throw to the caller, since nothing here catches it.
            JArray ja = JArray.Parse(JsonHelper.getDestValue(joRtn, "output.feedetail"));
            if (ja.Count == 0) return -1;
            outParam = joRtn.ToString();
            return 0;
        }

        /// <summary>
        /// 读卡参保信息交易
        /// </summary>
        /// <param name="outParam"></param>
        /// <returns></returns>
        public int trade1161(out string outParam)
        {
            outParam = "";
            string errMsg = "";

            JObject input = new JObject();
            input.Add("begntime", Utils.GetShortDateTimeNow());

            // Unlike trade1101 and trade5301, the input is sent as is, not wrapped in a "data"
            // object.
            JObject joRtn = invoker.invokeCenterService(TradeEnum.ReadCardInfo, input);

            if (JsonHelper.parseCenterRtnValue(joRtn, out errMsg) != 0)
            {
                outParam = "读卡失败：" + errMsg;
                return -1;
            }

            // Global.pat is updated before outParam is set, so on success both hold the same
            // response.
            parsePatient(joRtn);
            outParam = joRtn.ToString();
            return 0;
        }

        /// <summary>
        /// Maps the response output to PersonCardInfo and copies its card, insurance, identity and
        /// order fields into Global.pat.
        /// </summary>
        public void parsePatient(JObject joRtn)
        {

            PersonCardInfo p = JsonHelper.getOutput<PersonCardInfo>(joRtn);
            // Card fields change only when the response contains cardInfo; its ecToken is stored
            // both as the card token and as pat.ecToken.
            if (p.cardInfo != null)
            {
                Global.pat.card.NO = p.cardInfo.cardno;
                Global.pat.card.SN = p.cardInfo.card_sn;
                Global.pat.card.Cardtoken = p.cardInfo.ecToken;
                Global.pat.ecToken = p.cardInfo.ecToken;
            }

            // Only the first insurance entry is used, and a null med_type becomes "C".
            if (p.insuInfo != null && p.insuInfo.Length != 0)
            {
                Global.pat.insuplc_admdvs = p.insuInfo[0].insuplc_admdvs;
                Global.pat.insuplc_name = p.insuInfo[0].insuplc_name;
                Global.pat.medType = p.insuInfo[0].med_type== null ? "C" : p.insuInfo[0].med_type;
            }

            // Certificate number and type are always overwritten, and become null when baseInfo is
            // absent, replacing what Process set.
            Global.pat.certNO = p.baseInfo?.certno;
            Global.pat.certType = p.baseInfo?.psn_cert_type;
            // These defaults apply only when the fields are still empty, so voucher values set by
            // Process are kept.
            if(string .IsNullOrEmpty(Global .pat.mdtrtcertType))
            {
                Global.pat.mdtrtcertType = "03";
            }
            if (string.IsNullOrEmpty(Global.pat.mdtrtcertNO))
            {
                Global.pat.mdtrtcertNO = Global.pat.certNO;
            }
            Global.pat.payOrdId = p.platformOrderNo;
        }
    }
}
