/*
 * Opens a card reader port and reads basic card data through the SSSE32 native library. Strings
 * pass through unmanaged memory, which each method frees in its finally block.
 */
using DordaVik.Variables;
using System;
using System.Runtime.InteropServices;

namespace DordaVik.CardReaders
{
    class CardReaderByHdEmb
    {
        [DllImport("SSSE32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int ICC_Reader_Open(  IntPtr pDevName);


        [DllImport("SSSE32.dll", EntryPoint = "iReadCardBas", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int ReadCardBas(int iType,IntPtr pOutInfo);


        public int ICC_Reader_Open(string devName, out string error)
        {
            error = "";
            int ret = -1;
            // The device name is copied to unmanaged ANSI memory and freed in finally, so the
            // pointer is valid only during this method.
            IntPtr pDevName = Marshal.StringToHGlobalAnsi(devName); 

            try
            {
                ret = ICC_Reader_Open(pDevName);
                if (ret == 0)
                {
                    error = "端口打开成功";
                }
                else
                {
                    // The failure text is read back from the same unmanaged copy of the device
                    // name.
                    error = Marshal.PtrToStringAnsi(pDevName) + "端口打开失败";
                }
                return ret;

            }
            catch (Exception e)
            {
                error = "打开端口异常:" + e.Message;
                return ret;

            }
            finally
            {
                
                 Global.writeLog("打开端口", devName, error); 
                Marshal.FreeHGlobal(pDevName);

            }
        }

        public int ReadCardBas( int iType,out string basInfo  )
        {
            basInfo = "";    
            int ret = -1;
            // A fixed 1024-byte unmanaged buffer receives the card data. The text is read back on
            // success and on failure alike, so a nonzero code still returns whatever the driver
            // left there.
            IntPtr ptr = Marshal.AllocHGlobal(1024);
            try
            {
                ret = ReadCardBas(iType, ptr);
                if (ret == 0)
                {
                    basInfo =  Marshal.PtrToStringAnsi(ptr); 
                }
                else
                {
                    basInfo = Marshal.PtrToStringAnsi(ptr); 
                }
                return ret;

            }
            catch (Exception e)
            { 
                basInfo = "ReadCardBas:" + e.Message; 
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
