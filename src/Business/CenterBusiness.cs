/*
 * Builds requests for medical-insurance center trades from shared Global state (operator, event,
 * current patient and hospital info) and sends them through InvokeHelper. Each result comes back
 * as 0 or -1, with the reply or error text in an out parameter. Most trades put their fields under
 * "data"; sign-in uses "signIn" and the file download uses "fsDownloadIn". The cancel trades read
 * visit identifiers from Global.pat, so it must describe the current visit first, and signIn
 * writes the sign number into Global.curEvt. Authenticate and CheckInsuCardPassWord do not go
 * through InvokeHelper; they read the card or electronic voucher and shape the result like a
 * center reply.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using DordaVik.CardReaders;
using DordaVik.Entity;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik.Business
{
    /// <summary>
    /// 医保中心业务交易
    /// </summary>
    class CenterBusiness
    {
        /// <summary>
        /// One InvokeHelper serves every center trade of this instance except the file download,
        /// which uses its own InvokeDllCenter.
        /// </summary>
        private InvokeHelper invoker = new InvokeHelper();

        /// <summary>
        /// 签到（9001），签到号存入 Global.curEvt.signno
        /// </summary>
        public int signIn(out JObject outParam)
        {
            JObject signIn = new JObject();
            signIn.Add("opter_no", Global.user.ID);
            signIn.Add("mac", Global.curEvt.mac);
            JObject input = new JObject();
            input.Add("signIn", signIn);
            outParam = invoker.invokeCenterService(TradeEnum.SignIn, input);
            string errMsg;
            // On a failed reply the parsed error text is discarded, and outParam still holds the
            // full center reply for the caller to inspect.
            if (JsonHelper.parseCenterRtnValue(outParam, out errMsg) != 0)
            {
                return -1;
            }
            // The sign number is stored only on success, so a failed sign-in leaves any earlier
            // signno unchanged.
            Global.curEvt.signno = JsonHelper.getDestValue(outParam, "output.signinoutb.sign_no");
            return 0;
        }

        /// <summary>
        /// 调用中心交易，成功时 outParam 为中心返回，失败时为错误信息
        /// </summary>
        private int invoke(TradeEnum trade, JObject data, out string outParam)
        {
            JObject input = new JObject();
            input.Add("data", data);
            JObject joRtn = invoker.invokeCenterService(trade, input);
            // parseCenterRtnValue fills outParam with the error text; on success it is overwritten
            // with the whole serialized reply, so only the return code tells the caller which of
            // the two it holds.
            if (JsonHelper.parseCenterRtnValue(joRtn, out outParam) != 0)
            {
                return -1;
            }
            outParam = joRtn.ToString();
            return 0;
        }

        /// <summary>
        /// 撤销当前就诊的全部费用明细（2302/2205）
        /// </summary>
        public int cancleFeeUpload(TradeEnum trade, out string outParam)
        {
            JObject data = new JObject();
            // The literal "0000" is sent as the fee detail serial number, and chrg_bchno is the
            // HIS admission ID as text, so Global.pat.adm_Dr must be set for the current visit.
            data.Add("feedetl_sn", "0000");
            data.Add("mdtrt_id", Global.pat.mdtrtID);
            data.Add("psn_no", Global.pat.psn_no);
            data.Add("chrg_bchno", Global.pat.adm_Dr.ToString());
            return invoke(trade, data, out outParam);
        }

        /// <summary>
        /// 撤销当前就诊的登记（2404/2405）
        /// </summary>
        public int cancleRegister(TradeEnum trade, out string outParam)
        {
            JObject data = new JObject();
            data.Add("mdtrt_id", Global.pat.mdtrtID);
            data.Add("psn_no", Global.pat.psn_no);
            return invoke(trade, data, out outParam);
        }

        /// <summary>
        /// The caller chooses the trade code; this supplies only the settlement, visit and person
        /// IDs already held in Global.pat.
        /// </summary>
        public int cancleSettlement(TradeEnum trade, out string outParam)
        {
            JObject data = new JObject();
            data.Add("setl_id", Global.pat.settlID);
            data.Add("mdtrt_id", Global.pat.mdtrtID);
            data.Add("psn_no", Global.pat.psn_no);
            return invoke(trade, data, out outParam);
        }

        /// <summary>
        /// 社保卡密码校验
        /// </summary>
        public int CheckInsuCardPassWord(out string outParam)
        {
            // A nonzero VerifyPIN result counts as failure and its text gets a prefix; on success
            // outParam keeps whatever VerifyPIN returned.
            if (CardReader.Instance.VerifyPIN(out outParam) != 0)
            {
                outParam = "社保卡密码校验失败：" + outParam;
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 本地认证：社保卡（03）读卡返回 output.cardinfo，其余读电子凭证返回 output.ecinfo
        /// </summary>
        public int Authenticate(out string outParam)
        {
            JObject output = new JObject();
            // Only certificate type "03" takes the card path; every other value, including an
            // empty one, goes to the electronic voucher.
            if (Global.pat.mdtrtcertType == "03")
            {
                string cardInfo, busiCardInfo;
                if (CardReader.Instance.ReadCardBas(out cardInfo, out busiCardInfo) != 0)
                {
                    outParam = "读社保卡失败：" + cardInfo;
                    return -1;
                }
                JObject joCard = new JObject();
                // Fields are taken by position 1 to 5 from the '|'-separated card string; position
                // 3 fills both cardno and ssn_code, and psn_cert_type is always "01" on this path.
                joCard.Add("insuplc_admdvs", tools.getDestPosStrBySpliterCardInfo(cardInfo, 1, "|"));
                joCard.Add("certno", tools.getDestPosStrBySpliterCardInfo(cardInfo, 2, "|"));
                joCard.Add("cardno", tools.getDestPosStrBySpliterCardInfo(cardInfo, 3, "|"));
                joCard.Add("card_sn", tools.getDestPosStrBySpliterCardInfo(cardInfo, 4, "|"));
                joCard.Add("psn_name", tools.getDestPosStrBySpliterCardInfo(cardInfo, 5, "|"));
                joCard.Add("psn_cert_type", "01");
                joCard.Add("ssn_code", tools.getDestPosStrBySpliterCardInfo(cardInfo, 3, "|"));
                joCard.Add("cardtoken", busiCardInfo);
                output.Add("cardinfo", joCard);
            }
            else
            {
                string ecOutput;
                // Both a nonzero reader result and a reply whose code is not "0" give -1;
                // JObject.Parse throws rather than returning -1 if ecOutput is not JSON.
                if (CardReader.Instance.ECQuery(out ecOutput) != 0 || JsonHelper.getDestValue(JObject.Parse(ecOutput), "code") != "0")
                {
                    outParam = "读电子凭证失败：" + ecOutput;
                    return -1;
                }
                // The data field is itself a JSON string and is parsed again; its camelCase keys
                // are copied under lower-case and snake_case names.
                JObject joData = JObject.Parse(JsonHelper.getDestValue(JObject.Parse(ecOutput), "data"));
                JObject joEc = new JObject();
                joEc.Add("idno", JsonHelper.getDestValue(joData, "idNo"));
                joEc.Add("insuorg", JsonHelper.getDestValue(joData, "insuOrg"));
                joEc.Add("username", JsonHelper.getDestValue(joData, "userName"));
                joEc.Add("psn_cert_type", JsonHelper.getDestValue(joData, "idType"));
                joEc.Add("ectoken", JsonHelper.getDestValue(joData, "ecToken"));
                output.Add("ecinfo", joEc);
            }
            JObject joRtn = new JObject();
            // infcode 0 gives the result the shape of a successful center reply, with the card or
            // voucher block under output.
            joRtn.Add("infcode", 0);
            joRtn.Add("output", output);
            outParam = joRtn.ToString();
            return 0;
        }

        /// <summary>
        /// Returns the raw center reply without checking it; SaveFile takes this reply as its
        /// joDownload argument.
        /// </summary>
        public JObject DownDirecotry(TradeEnum trade, string ver)
        {
            JObject data = new JObject();
            data.Add("ver", ver);
            JObject input = new JObject();
            input.Add("data", data);
            return invoker.invokeCenterService(trade, input);
        }

        /// <summary>
        /// 下载目录文件（9102）并保存，返回 {errorCode, filePath}
        /// </summary>
        public JObject SaveFile(JObject joDownload, string ver)
        {
            JObject fsDownloadIn = new JObject();
            fsDownloadIn.Add("file_qury_no", JsonHelper.getDestValue(joDownload, "output.file_qury_no"));
            fsDownloadIn.Add("filename", JsonHelper.getDestValue(joDownload, "output.filename"));
            fsDownloadIn.Add("fixmedins_code", Global.inf.hospitalNO);
            JObject input = new JObject();
            input.Add("fsDownloadIn", fsDownloadIn);
            // funNo is set on the shared event before the call because setCenterInpar builds the
            // request from it.
            Global.curEvt.funNo = TradeEnum.FileDownload.GetCode();
            string outputData = "";
            IInvokeCenter center = new InvokeDllCenter();
            // On a nonzero DownloadFile result, outputData is parsed and returned as-is, so it
            // must be JSON even on failure.
            if (center.DownloadFile(JsonHelper.setCenterInpar(Global.curEvt.funNo, input), ref outputData) != 0)
            {
                return JObject.Parse(outputData);
            }
            JObject joRtn = JObject.Parse(outputData);
            // The center's own reply arrives as a JSON string inside errorMessage and is parsed a
            // second time.
            JObject joCenter = JObject.Parse(JsonHelper.getDestValue(joRtn, "errorMessage"));
            string errMsg;
            if (JsonHelper.parseCenterRtnValue(joCenter, out errMsg) != 0)
            {
                return JsonHelper.setExceptionJson(-100, "下载文件失败", errMsg);
            }
            // output.filedata is Base64; its decoded bytes are written to the filePath returned by
            // DownloadFile, replacing any file already there.
            File.WriteAllBytes(JsonHelper.getDestValue(joRtn, "filePath"), Convert.FromBase64String(JsonHelper.getDestValue(joCenter, "output.filedata")));
            // errorMessage is cleared so the returned object no longer carries the center reply
            // with the encoded file content.
            joRtn["errorMessage"] = "";
            return joRtn;
        }

        /// <summary>
        /// input is typed dynamic but must be a JObject at run time, or the cast throws.
        /// </summary>
        public JObject InvokeMedicalInsuranceInquiry(TradeEnum trade, dynamic input)
        {
            return invoker.invokeCenterService(trade, (JObject)input);
        }
    }
}
