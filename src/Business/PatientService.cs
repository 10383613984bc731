using System;

namespace DordaVik.Business
{
    /// <summary>
    /// 读卡并确定患者本次就诊的参保信息
    /// </summary>
    class PatientService
    {
        public int readPatientInfo(out string outParam)
        {
            throw new NotImplementedException();
        }
    }
}
