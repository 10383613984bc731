/*
 * Reads unclassified basic card data, an electronic social-security identity code and a QR code
 * through SSCardDriver.dll. The two pointer-based calls allocate a 1024-byte unmanaged buffer,
 * read it back as ANSI text whatever the return code, log it and free it in finally. The
 * identity-code call uses a StringBuilder and writes no log.
 */
using DordaVik.Variables;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DordaVik.CardReaders
{    
    class CardReaderBySSCardDriver
    {
        [DllImport("SSCardDriver.dll", EntryPoint = "iReadCardUnclassifiedBas", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int ReadCardUnclassifiedBas(int iType, IntPtr pOutInfo);

        [DllImport("SSCardDriver.dll", EntryPoint = "iReadSFZ", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int ReadSFZ(System.Text.StringBuilder pOutInfo);

        [DllImport("SSCardDriver.dll", EntryPoint = "iGetQRBase", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int GetQRBase(int TimeOut, IntPtr pOutInfo);

 
        public int ReadCardUnclassifiedBas(int iType, out string basInfo)
        {
            basInfo = "";
            int ret = -1;
            // The buffer holds 1024 bytes and is freed in finally on every path, including after
            // an exception.
            IntPtr ptr = Marshal.AllocHGlobal(1024);
            try
            {
                ret = ReadCardUnclassifiedBas(iType, ptr);
                if (ret == 0)
                {
                    basInfo = Marshal.PtrToStringAnsi(ptr); 
                }
                else
                {
                    basInfo = Marshal.PtrToStringAnsi(ptr); 
                }

                return ret;

            }
            catch (Exception e)
            { 
                    
                // ret is still -1 if the native call itself threw, and otherwise keeps the
                // driver's code.
                basInfo ="ReadCardUnclassifiedBas异常:"+e.Message;

                return ret;

            }
            finally
            {
                
                Global.writeLog("读社保卡","", basInfo);

                Marshal.FreeHGlobal(ptr);

            }
        }

        //读取电子社保卡身份码
        public int ReadSFZ(out string OutBuff)
        {
            OutBuff = "";
            int ret = -1;
            try
            {
                // The native side gets no length, so the 1024-character capacity is the only bound
                // on what it may write.
                StringBuilder pOutBuff = new StringBuilder(1024);

                ret = ReadSFZ(pOutBuff);
                OutBuff = pOutBuff.ToString();
                
                return ret;

            }
            catch (Exception e)
            {

                    OutBuff = "ReadSFZ 异常:" + e.Message;
                 






                return ret;

            }

        }
        //获取电子社保卡二维码
        public int GetQRBase(int TimeOut, out string basInfo)
        {
            basInfo = "";
            int ret = -1;
            IntPtr ptr = Marshal.AllocHGlobal(1024);
            try
            {
                // Same read-back as ReadCardUnclassifiedBas: the text is copied out on success and
                // on failure alike.
                ret = GetQRBase(TimeOut, ptr);
                if (ret == 0)
                {
                    basInfo = Marshal.PtrToStringAnsi(ptr);
                }
                else
                {
                    basInfo = Marshal.PtrToStringAnsi(ptr);
                }
                return ret;

            }
            catch (Exception e)
            {

                   
                // The exception text replaces the buffer contents, and the log in finally still
                // records it.
                basInfo = "GetQRBase:" + e.Message;
                 
 


                return ret;

            }
            finally
            {
                
                Global.writeLog("读社保卡", "", basInfo);
                Marshal.FreeHGlobal(ptr);

            }
        }
 
    }
}
