/*
 * Unit checks of helpers that the business code builds on, run without dialogs. They cover JSON
 * path reads, parsing of centre and platform replies, the centre request envelope built from
 * Global state, INI reading and card-field splitting. Only the envelope test touches shared state:
 * it sets Global.inf, Global.pat, Global.user and Global.curEvt before building the envelope.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Variables;
using Xunit;

namespace DordaVik.Tests
{
    public class CoreRulesTests
    {
        [Fact]
        public void GetDestValueReadsPathsAndGivesEmptyForWhatIsAbsent()
        {
            // One object holds a number, a string, a JSON null, an absent path and a nested
            // object, so each return rule of getDestValue is exercised once.
            JObject jo = JObject.Parse("{\"params\":[{\"admID\":12}],\"output\":{\"setlinfo\":{\"setl_id\":\"S1\",\"memo\":null}},\"session\":[{\"userCode\":\"u1\"}]}");
            Assert.Equal("12", JsonHelper.getDestValue(jo, "params[0].admID"));
            Assert.Equal("S1", JsonHelper.getDestValue(jo, "output.setlinfo.setl_id"));
            // A JSON null and a path that does not exist both give an empty string, not null.
            Assert.Equal("", JsonHelper.getDestValue(jo, "output.setlinfo.memo"));
            Assert.Equal("", JsonHelper.getDestValue(jo, "output.nothing.here"));
            // A path to an object returns its JSON text, which parses back to the same fields.
            Assert.Equal("u1", (string)JObject.Parse(JsonHelper.getDestValue(jo, "session[0]"))["userCode"]);
        }

        [Fact]
        public void CentreReplyParsingReturnsInfcodeAndMessage()
        {
            string msg;
            // An infcode of 0 gives 0. A non-zero infcode gives -1, with err_msg placed in msg.
            Assert.Equal(0, JsonHelper.parseCenterRtnValue(JObject.Parse("{\"infcode\":0,\"err_msg\":\"\",\"output\":{}}"), out msg));
            Assert.Equal(-1, JsonHelper.parseCenterRtnValue(JObject.Parse("{\"infcode\":-1,\"err_msg\":\"未签到\"}"), out msg));
            Assert.Equal("未签到", msg);
            // A transport failure comes back in the platform shape, without infcode.
            Assert.Equal(-1, JsonHelper.parseCenterRtnValue(JsonHelper.setExceptionJson(-99, "异常返回", "refused"), out msg));
            Assert.Contains("refused", msg);
        }

        [Fact]
        public void PlatformReplyParsingReturnsErrorCodeAndMessage()
        {
            string msg;
            // Unlike the centre parser, this one passes errorCode through unchanged, so -100 stays
            // -100. The message is the two parts joined by a full-width colon, and a reply with no
            // errorCode gives -1.
            Assert.Equal(0, JsonHelper.parseIrisRtnValue(JsonHelper.setIrisReturnValue(0, "成功", new JObject()), out msg));
            Assert.Equal(-100, JsonHelper.parseIrisRtnValue(JsonHelper.setExceptionJson(-100, "下载异常", "无文件"), out msg));
            Assert.Equal("下载异常：无文件", msg);
            Assert.Equal(-1, JsonHelper.parseIrisRtnValue(JObject.Parse("{\"result\":{}}"), out msg));
        }

        [Fact]
        public void CentreEnvelopeCarriesTradeInterfaceOperatorAndInput()
        {
            Global.inf.hospitalNO = "H0001";
            Global.inf.hospitalName = "测试医院";
            Global.inf.areaCode = "321202";
            Global.pat.insuplc_admdvs = "321203";
            Global.user.ID = "demo";
            Global.curEvt.signno = "SIGN1";
            JObject input = JObject.Parse("{\"data\":{\"psn_no\":\"P1\"}}");
            JObject env = JObject.Parse(JsonHelper.setCenterInpar("2203A", input));
            Assert.Equal("2203A", (string)env["infno"]);
            Assert.StartsWith("H0001", (string)env["msgid"]);
            // msgid starts with the 5-character hospital number H0001, followed by 18 more
            // characters, 23 in all.
            Assert.Equal(5 + 14 + 4, ((string)env["msgid"]).Length);
            // mdtrtarea_admvs comes from Global.inf.areaCode and insuplc_admdvs from Global.pat.
            // The two are set to different values so that a mix-up would show.
            Assert.Equal("321202", (string)env["mdtrtarea_admvs"]);
            Assert.Equal("321203", (string)env["insuplc_admdvs"]);
            Assert.Equal("demo", (string)env["opter"]);
            Assert.Equal("H0001", (string)env["fixmedins_code"]);
            Assert.Equal("SIGN1", (string)env["sign_no"]);
            Assert.Equal("P1", (string)env["input"]["data"]["psn_no"]);
            // A second envelope built straight away with the same input must get a different
            // msgid.
            Assert.NotEqual((string)env["msgid"], (string)JObject.Parse(JsonHelper.setCenterInpar("2203A", input))["msgid"]);
        }

        [Fact]
        public void IniFileReadsSectionsAndKeys()
        {
            string path = Path.GetTempFileName();
            // The file has a comment line, spaces around an equals sign and an empty value, so
            // each of these is read once.
            File.WriteAllText(path, "; comment\n[HIS]\nurl = http://127.0.0.1/his\n[YB]\ncheckPassWord=1\nmode=\n");
            IniFile ini = new IniFile(path);
            Assert.Equal("http://127.0.0.1/his", ini.ReadValue("HIS", "url"));
            Assert.Equal("1", ini.ReadValue("YB", "checkPassWord"));
            // An empty value, a key that exists only under another section (checkPassWord is under
            // YB), and a missing file all read as an empty string.
            Assert.Equal("", ini.ReadValue("YB", "mode"));
            Assert.Equal("", ini.ReadValue("HIS", "checkPassWord"));
            Assert.Equal("", new IniFile(path + ".missing").ReadValue("HIS", "url"));
        }

        [Fact]
        public void CardTextFieldsCountFromOne()
        {
            string card = "321202|320102199001011234|A123|SN9|张三";
            // Field numbers start at 1, so field 1 is the first segment and field 5 the last.
            // Field 6 is past the end and gives an empty string, and so does any field of an empty
            // card text.
            Assert.Equal("321202", tools.getDestPosStrBySpliterCardInfo(card, 1, "|"));
            Assert.Equal("张三", tools.getDestPosStrBySpliterCardInfo(card, 5, "|"));
            Assert.Equal("", tools.getDestPosStrBySpliterCardInfo(card, 6, "|"));
            Assert.Equal("", tools.getDestPosStrBySpliterCardInfo("", 1, "|"));
        }
    }
}
