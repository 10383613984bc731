/*
 * Shapes the person and card reply for Newtonsoft deserialization, with nested classes for card,
 * insurance and base data. insuInfo is an array, so several insurance entries can arrive. JSON
 * properties without a matching field are ignored.
 */
namespace DordaVik.Entity
{
    /// <summary>
    /// 1101/1161 返回的人员与卡信息（字段名不区分大小写匹配）
    /// </summary>
    public class PersonCardInfo
    {
        public CardInfo cardInfo;
        public InsuInfo[] insuInfo;
        public BaseInfo baseInfo;
        public string platformOrderNo;

        public class CardInfo
        {
            public string cardno;
            public string card_sn;
            public string ecToken;
        }

        public class InsuInfo
        {
            public string insuplc_admdvs;
            public string insuplc_name;
            public string med_type;
        }

        public class BaseInfo
        {
            public string certno;
            public string psn_cert_type;
        }
    }
}
