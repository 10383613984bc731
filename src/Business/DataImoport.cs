using System;
using Newtonsoft.Json.Linq;
using Sunny.UI;

namespace DordaVik.Business
{
    /// <summary>
    /// 目录文件导入医保平台
    /// </summary>
    class DataImoport
    {
        public JObject importDataToIrisByTxt(string filePath, int batchCount, int hisType, UIProcessBar uiProcessBar)
        {
            throw new NotImplementedException();
        }
    }
}
