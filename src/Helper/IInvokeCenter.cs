namespace DordaVik.Helper
{
    /// <summary>
    /// 医保中心调用方式
    /// </summary>
    interface IInvokeCenter
    {
        int Business(string inputData, ref string outputData);
        int DownloadFile(string inputData, ref string outputData);
        int UploadFile(string inputData, ref string outputData, ref string pErrMsg);
        int Init(ref string pErrMsg);
        int BusinessExt(string inputData, ref string outputData);
    }
}
