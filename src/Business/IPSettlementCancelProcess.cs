/*
 * Cancels an inpatient settlement in a fixed order: center, mIS record by setl_id, hIS settlement,
 * then discharge registration and uploaded fees. It stops at the first failure. If the center
 * cancel fails, a refund record on the platform lets the cashier force the HIS refund.
 */
using System;
using DordaVik.Variables;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Entity;
using DordaVik.Common;
using System.Windows.Forms;

namespace DordaVik.Business
{
    class IPSettlementCancelProcess : AbstractProcess
    {
        public IPSettlementCancelProcess() { }

        /// <summary>
        /// Only this constructor sets OrginalInput, which is later handed to
        /// hIS.cancleSettlementInfo. The parameterless constructor leaves it unset here.
        /// </summary>
        public IPSettlementCancelProcess(JObject orginal)
        {
            OrginalInput = orginal;
        }

        public override CallResult Process(JObject input)
        {
       
            //中心取消结算失败时，判断该费用是否已在云医保平台退费成功
            if (cBus.cancleSettlement(TradeEnum.InpatientSettlementCancel, out outParam) != 0)
            {
                // Looks for refund rows (ValidFlag 0, BillType -1) for this hospital, interface
                // and settlID, with quotes in settlID doubled.
                string sqlStr = " SELECT * FROM  BS_MedInsuSettlement WHERE  ValidFlag = 0 AND BillType = -1 ";
                sqlStr = sqlStr + " AND Hospital_Dr=" + Global.inf.hospitalDr + " AND Interface_Dr=" + Global.inf.interfaceDr ;
                sqlStr = sqlStr + " AND SettlementID ='" + (Global.pat.settlID ?? "").Replace("'", "''") + "'";

                JObject para = new JObject();
                 para.Add("sqlStr", sqlStr);
                JObject tblSetlout = mIS.QuerySettlementInfo(para);
                JArray tblSetl = JArray.Parse(JsonHelper.getDestValue(tblSetlout, "result.data"));
                   // Exactly one refund row lets the user choose. Yes yields code 0 so the caller
                   // can continue the HIS refund, while No falls through to the -1 result below.
                   // Zero or several rows fail at once with a different message.
                   if(tblSetl.Count==1)
                   {
                       DialogResult msgResult = MessageBox.Show("中心提示：" + outParam, " 该费用在医保中心已成功退费但在HIS未成功退费，是否强制退HIS费用？ ", MessageBoxButtons.YesNo);
                       if (DialogResult.Yes == msgResult)
                       {
                         return Exception(0, "该费用在医保中心已成功退费但在HIS未成功退费，收款员选择强制退HIS费用！", outParam);
                       }
                   }
                   else
                   {
                     return Exception(-1, "取消中心结算(云医保平台未退费或未查询到退费记录)", outParam);
                   }
                return Exception(-1, "取消中心结算信息失败！", outParam);
            }

            // After a successful center cancel, outParam holds the center reply as JSON, which
            // supplies setl_id.
            JObject cenRtn = JObject.Parse(outParam);

            //中心结算取消成功
            /********退费时候同步处理云平台数据********/
            string setl_id = JsonHelper.getDestValue(cenRtn, "output.setlinfo.setl_id");

            if (mIS.cancleSettlement(setl_id, out outParam) != 0)
            {
                return Exception(-1, "中心结算取消成功，医保平台结算信息取消失败！", outParam);
            }
            //HIS结算信息取消
            if (hIS.cancleSettlementInfo(OrginalInput, out outParam) != 0)
            {
                return Exception(-1, "中心跟医保平台结算取消成功， 取消HIS结算信息失败！", outParam);
            }

            //出院登记取消调用
            CallResult rs = new InpatientExitCancelProcess().Process(input);
            if (!rs.Success) return rs;
            rs = new InpatientFeeUploadCancelProcess().Process(input);
            if (!rs.Success) return rs;
            return IrisReturn("取消结算成功");
        }

    }
}
