/*
 * Signs in to the center and records the returned sign number through mIS.
 */
using System;
using Sunny.UI;
using System.Windows.Forms;

using System.Management;
using Newtonsoft.Json.Linq;
using DordaVik.Entity;

namespace DordaVik.Business
{
    internal class SignInProcess : AbstractProcess
    {

        public override CallResult Process(JObject input)
        {
            JObject signInresult = new JObject();
            string returnMessage = "";
            if (cBus.signIn(out signInresult) != 0)
            {
                // The sign-in result must contain err_msg on failure, and it becomes the exception
                // parameter.
                return Exception("签到异常", signInresult["err_msg"].ToString());
            }
            //签到成功插入到MI_Iris_SignRecord表
            else if (mIS.saveSignRecord(Variables.Global.curEvt.signno, out returnMessage) != 0)
            {
                // This still returns code 0, so a caller sees success with the message describing
                // the failed record insert.
                return IrisReturn("中心签到成功但插入签到表失败:" + returnMessage, null);
            }
            else
            {
                return IrisReturn("签到成功", signInresult);
            }

        }
    }
}
