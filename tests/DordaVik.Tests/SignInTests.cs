/*
 * Sends the SignIn example through TestRequests.Invoke and checks a successful sign-in, a centre
 * refusal and a CenterURL2 that does not decode to JSON. A successful sign-in keeps the centre's
 * sign number in Global.curEvt.signno.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;
using DordaVik.Variables;
using Xunit;

namespace DordaVik.Tests
{
    public class SignInTests
    {
        [Fact]
        public void SignInReturnsTheCentreSignNumberAndKeepsIt()
        {
            JObject reply = TestRequests.Invoke(TestRequests.Load("SignIn"));
            Assert.Equal(0, (int)reply["errorCode"]);
            string signNo = (string)reply.SelectToken("result.output.signinoutb.sign_no");
            Assert.False(string.IsNullOrEmpty(signNo));
            Assert.Equal(signNo, Global.curEvt.signno);
        }

        [Fact]
        public void CentreRefusalReachesTheHisAsErrorJson()
        {
            // Global.user.ID is cleared before and after the call, so neither an earlier operator
            // nor this refused one carries over into other tests.
            Global.user.ID = "";
            JObject request = TestRequests.Load("SignIn");
            request["session"][0]["userCode"] = "nobody";
            JObject reply = TestRequests.Invoke(request);
            Global.user.ID = "";
            Assert.Equal(-1, (int)reply["errorCode"]);
            // The reply must hold both the sign-in error prefix and the centre's own refusal text.
            Assert.Contains("签到异常", (string)reply["errorMessage"]);
            Assert.Contains("操作员未备案", (string)reply["errorMessage"]);
        }

        [Fact]
        public void CenterUrl2ThatIsNotBase64JsonFailsInitialisation()
        {
            JObject request = TestRequests.Load("SignIn");
            // The value is valid Base64, but its decoded text is not JSON, so environment
            // initialisation fails with -1.
            request["interfaceinfo"]["CenterURL2"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("not json"));
            JObject reply = TestRequests.Invoke(request);
            Assert.Equal(-1, (int)reply["errorCode"]);
            Assert.StartsWith("初始化环境失败", (string)reply["errorMessage"]);
        }
    }
}
