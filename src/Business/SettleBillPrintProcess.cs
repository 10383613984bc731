/*
 * Prints settlement bills. Without insuAdmObj it opens the print form empty. With it, the form is
 * built from that admission and prints directly when exactly one settlement row is listed;
 * otherwise it is shown for the user to choose. The form is disposed and an empty code-0 IRIS
 * return is given in every path.
 */
using DordaVik.Entity;
using DordaVik.Forms;
using DordaVik.Helper;
using DordaVik.Variables;
using System;
using System.Data;
using System.Windows.Forms;


namespace DordaVik.Business
{
    class SettleBillPrintProcess : AbstractProcess
    {
        public override CallResult Process(Newtonsoft.Json.Linq.JObject joInParam)
        {
            SettlementBillPrint frmPrint;
            String insuAdmObj = JsonHelper.getDestValue(joInParam, "insuAdmObj");
            if (insuAdmObj == "")
            {
                frmPrint = new SettlementBillPrint();
                frmPrint.ShowDialog();
            }
            else
            {
                Newtonsoft.Json.Linq.JObject joAdmInfo = Newtonsoft.Json.Linq.JObject.Parse(insuAdmObj);


                frmPrint = new SettlementBillPrint(joAdmInfo);
                String strDept = JsonHelper.getDestValue((Newtonsoft.Json.Linq.JObject)Global.curEvt.jaSession[0], "groupID");
                // Assumes the form's constructor bound a DataTable to the grid; any other data
                // source makes this cast fail.
                DataTable dt = (DataTable)frmPrint.dgvSettlRecord.DataSource;
                if (dt.Rows.Count != 1)
                {
                    frmPrint.ShowDialog();
                }
                else
                {
                    // Prints without showing the form by invoking the button handler with null
                    // sender and arguments.
                    frmPrint.btnPrint_Click(null, null);
                }

            }
            frmPrint.Dispose();
            return IrisReturn("", null);
        }
    }
}
