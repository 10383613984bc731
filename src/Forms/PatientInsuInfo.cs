using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace DordaVik.Forms
{
    /// <summary>
    /// 展示参保信息并选择本次就诊使用的参保记录
    /// </summary>
    public partial class PatientInsuInfo : Form
    {
        public int insuInfoIndex;

        public PatientInsuInfo(JObject joPatient)
        {
            throw new NotImplementedException();
        }
    }
}
