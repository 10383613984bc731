/*
 * Lists the insurance center transactions and maps each to its transaction code through a
 * Description attribute, which GetCode reads by reflection. Codes are strings rather than numbers
 * because some carry letters, such as 2203A.
 */
using System.ComponentModel;
using System.Reflection;

namespace DordaVik.Entity
{
    /// <summary>
    /// 医保中心交易，每个成员以 Description 携带交易编号
    /// </summary>
    public enum TradeEnum
    {
        /// <summary>
        /// Member order sets only the underlying integers, so reordering does not change any code
        /// sent.
        /// </summary>
        [Description("9001")] SignIn,
        [Description("9102")] FileDownload,
        [Description("1101")] PatientInfo,
        [Description("1161")] ReadCardInfo,
        [Description("1192")] IdentityVerify,
        [Description("5301")] QueryChronicDiseaseRecordInfo,
        [Description("2201")] OutpatientReg,
        [Description("2203A")] OutpatientAdmUploadA,
        [Description("2204")] OutpatientFeeUpload,
        [Description("2205")] OutpatientFeeCancel,
        [Description("2206")] OutpatientPreSettlement,
        [Description("2207")] OutpatientSettlement,
        [Description("2301")] InpatientFeeUpload,
        [Description("2302")] InpatientFeeCancel,
        [Description("2303")] InpatientPreSettlement,
        [Description("2304")] InpatientSettlement,
        [Description("2305")] InpatientSettlementCancel,
        [Description("2401")] InpatientReg,
        [Description("2402")] InpatientExit,
        [Description("2404")] InpaitentRegCancel,
        [Description("2405")] InpatientExitCancel,
        [Description("3101")] PreAnalysis,
        [Description("3102")] InProcessAnalysis,
        [Description("3103")] FeedbackAnalysis,
        [Description("4202")] SelfPayFeeUpload,
        [Description("3301")] MappingUpload,
        [Description("3302")] MappingCancel,
        [Description("1301")] CMDirectory,
        [Description("1302")] CMPiecesDirectory,
        [Description("1303")] MedOrgSelfDrug,
        [Description("1305")] MedicalServiceDirectory,
        [Description("1306")] MaterialDirectory,
        [Description("1307")] DiseaseDiagDirectory,
        [Description("1308")] OperationDirectory,
        [Description("1309")] OPSDiseaseDirectory,
        [Description("1310")] DRGDiseaseDirectory,
        [Description("1311")] DayOperationDiseaseDirectory,
        [Description("1312")] DirectoryInfoQuery,
        [Description("1313")] TumorDirectory,
        [Description("1314")] CMDiseaseDirectory,
        [Description("1315")] CMSyndromeDirectory,
        [Description("1318")] PriceCapQuery,
        [Description("1901")] DictionaryDownload,
    }

    public static class TradeEnumExtension
    {
        /// <summary>
        /// 交易编号（如 "2203A"）
        /// </summary>
        public static string GetCode(this TradeEnum trade)
        {
            // The field is found by the member name from ToString. A value that is not a defined
            // member, such as (TradeEnum)999, yields its number as the name, so GetField returns
            // null and the next line throws NullReferenceException.
            FieldInfo field = typeof(TradeEnum).GetField(trade.ToString());
            // A member without a Description attribute also throws here, so every new member needs
            // one. Only this text is sent, never the enum's numeric value.
            return field.GetCustomAttribute<DescriptionAttribute>().Description;
        }
    }
}
