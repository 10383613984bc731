/*
 * Reads a resident ID card through the ReadCardAPI functions. ReadSFZ first locates a reader and
 * keeps its port in iPort. It then opens that port, reads the card and closes the port. Photos go
 * to a Photos folder under the current event path, and the card data comes back as text in msg.
 */
using DordaVik.Variables;
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Threading;

namespace DordaVik.CardReaders
{
    class SFZReader
    {
        /// <summary>
        /// Port found by Find and used by Read. The code reports values above 1000 as USB ports.
        /// </summary>
        int iPort;
        int currBaud = 0;

        public SFZReader() { }

        /// <summary>
        /// Returns 0 only when both the search and the read succeed. Otherwise it returns -1, with
        /// the failing step's message in msg.
        /// </summary>
        public int ReadSFZ( out string msg)
        { 
            msg = "";
 
            int ret = 0;
  
            if (Find(out msg) != 0)
            {
                ret = -1;
            }
            else
            {
                if (Read( out msg) != 0)
                {
                    ret = -1;

                }
            }
            return ret;
        }
  
        private int Find(out string msg)
        {
            msg = "";

            // The driver returns 0 when no reader is present and the port number otherwise.
            int iRet = ReadCardAPI.Syn_FindReader();
            if (iRet == 0)
            {
                msg = "没有找到读卡器";
                return -1;
            }
            else
            {
                iPort = iRet;

                if (iPort > 1000)
                    msg = "读卡器连接在USB端口 " + iRet.ToString() + "，";
                else
                {

                    Thread.Sleep(200);
                    iRet = ReadCardAPI.Syn_GetCOMBaud(iRet, ref currBaud);

                }

                return 0;
            }
        }
  
        private int Open(out string msg)
        {
            msg = "";
            return 0;
        }
  
        private int Read(out string msg)
        {
            msg = "";
           
            IDCardData idcardData = new IDCardData();
           
            string filepath = Global.curEvt.path+ "\\Photos";
            if (!Directory.Exists(filepath))
            {
                Directory.CreateDirectory(filepath);
            }
            // The path is handed to the driver as bytes in the system's default ANSI code page.
            byte[] savePath = System.Text.Encoding.Default.GetBytes(filepath);
            Global.writeLog(Global.curEvt.path + "\\Photos");

            int iRet = ReadCardAPI.Syn_SetPhotoPath(2, savePath);
            setupDataFormate(1);
            iRet = ReadCardAPI.Syn_OpenPort(iPort);

            if (iRet == 0)
            {

                DateTime start = DateTime.Now;
                iRet = ReadCardAPI.Syn_ReadMsg(iPort, 0, ref idcardData);

                int elapsed = (int)(DateTime.Now - start).TotalMilliseconds;

                // Both full success and the person-info-only result count as a successful read.
                if (iRet == (int)ReadCardResult.READCARD_SUCCESS || iRet == (int)ReadCardResult.READPERSONINFO_ONLY)
                {
                   
                    msg = idcardData.ToString();
                } 
                else
                {
                    // The message includes how long the failed read took, measured around
                    // Syn_ReadMsg.
                    msg = "读取身份证信息错误，" + elapsed.ToString() + "ms";
                    if (iPort > 0)
                    {
                        ReadCardAPI.Syn_ClosePort(iPort);
                    }
                    return -1;
                }
            }
            else
            {
                msg = "打开端口错误";
                return -1;
            }
           
          

            // The port is closed after a successful read and after a failed read. A failure to
            // open returns without closing.
            if (iPort > 0)
            {
                ReadCardAPI.Syn_ClosePort(iPort);
            }

            return 0;
        }


        private static void setupDataFormate(int translateType)
        {
            ReadCardAPI.Syn_SetPhotoName(2);
            ReadCardAPI.Syn_SetNationType(translateType);
            ReadCardAPI.Syn_SetSexType(translateType);
            ReadCardAPI.Syn_SetBornType(translateType);
            ReadCardAPI.Syn_SetUserLifeBType(translateType);
            ReadCardAPI.Syn_SetUserLifeEType(translateType, 0);
             
  
        }


    }
}
