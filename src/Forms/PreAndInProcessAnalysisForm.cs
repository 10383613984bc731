using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace DordaVik.Forms
{
    /// <summary>
    /// 事前事中分析警示
    /// </summary>
    public partial class PreAndInProcessAnalysisForm : Form
    {
        public string JrID = "";

        public PreAndInProcessAnalysisForm(JObject joAnalysis)
        {
            throw new NotImplementedException();
        }
    }
}
