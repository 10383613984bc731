namespace DordaVik.Forms
{
    /// <summary>
    /// 委托中回传出参
    /// </summary>
    public class OutParamWrapper
    {
        /// <summary>
        /// Defaults to "" so a reader gets an empty string when the delegate sets nothing.
        /// </summary>
        public string Value { get; set; } = "";
    }
}
