using System;
using System.Data;
using DordaVik.Business;
using DordaVik.Entity;

namespace DordaVik.Forms
{
    public partial class BasicData
    {
        private CenterBusiness cBus = new CenterBusiness();
        private MIIrisServices mIS = new MIIrisServices();
        private DataTable dtExport = new DataTable();

        public BasicData()
        {
            throw new NotImplementedException();
        }

        private dynamic GetInput(int funType, out TradeEnum trade)
        {
            throw new NotImplementedException();
        }

        private int queryMapeDirectory(int page, int pageSize, out string err)
        {
            throw new NotImplementedException();
        }

        private int queryNoMappDirectory(int page, int pageSize, out string err)
        {
            throw new NotImplementedException();
        }

        private void AllUpLoad()
        {
            throw new NotImplementedException();
        }

        private void AllCancelUpload()
        {
            throw new NotImplementedException();
        }

        private string getDataRowValue(DataRow dr, string columnName)
        {
            throw new NotImplementedException();
        }
    }
}
