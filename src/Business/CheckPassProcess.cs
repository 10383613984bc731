/*
 * Optionally checks the social security card password before continuing a flow. The check runs
 * only when the current event enables password checking, the certificate type is "03" and the
 * insured region code starts with "3212". If the check fails, the user is asked whether to go on;
 * answering Yes falls through to Success.
 */
using System;
using Sunny.UI;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using DordaVik.Forms;
using Newtonsoft.Json;
using DordaVik.Entity;
using DordaVik.Variables;
using DordaVik.Helper;


namespace DordaVik.Business
{
    class CheckPassProcess : AbstractProcess
    {
        public override CallResult Process(JObject input)
        {

            String Msg = "";
            if (Global.curEvt.checkPassWord)
            {
                if (Global.pat.mdtrtcertType == "03")
                {
                    //获取地区代码
                    if (Global.pat.insuplc_admdvs.Substring(0, 4) == "3212")
                    {
                        if (cBus.CheckInsuCardPassWord(out Msg) != 0)
                        {
                            // Any answer other than Yes, including closing the box, aborts with an
                            // exception that carries the check's message.
                            if (!(DialogResult.Yes == MessageBox.Show(Msg, " 是否继续？ ", MessageBoxButtons.YesNo)))
                            {

                                return Exception("社保卡密码校验失败，", Msg);
                            }
                        }
                    }

                }

            }
            return Success();
        }
    }
}
