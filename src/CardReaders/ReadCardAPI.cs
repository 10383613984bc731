/*
 * Declares the stdcall entry points of SynIDCardAPI.dll for an identity card reader, each
 * returning an int status, and the struct the reader fills. IDCardData mirrors the native record
 * byte for byte, and its ToString joins the card fields into one caret-separated line.
 */
using System.Runtime.InteropServices;

namespace DordaVik.CardReaders
{
    /// <summary>
    /// 身份证阅读器动态库 SynIDCardAPI.dll
    /// </summary>
    static class ReadCardAPI
    {
        /// <summary>
        /// One constant names the library for every import, so all declarations load the same DLL.
        /// </summary>
        private const string DllPath = "SynIDCardAPI.dll";

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_FindReader();

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_GetCOMBaud(int iPort, ref int puiBaudRate);

        /// <summary>
        /// The path goes over as a byte array, so the caller chooses its encoding and any
        /// terminating zero.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_SetPhotoPath(int iOption, byte[] cPhotoPath);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_SetPhotoName(int iType);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_SetNationType(int iType);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_SetSexType(int iType);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_SetBornType(int iType);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_SetUserLifeBType(int iType);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_SetUserLifeEType(int iType, int iOption);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_OpenPort(int iPort);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_ClosePort(int iPort);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern int Syn_ReadMsg(int iPort, int iIfOpen, ref IDCardData pIDCardData);
    }

    /// <summary>
    /// 身份证信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    struct IDCardData
    {
        /// <summary>
        /// Sequential layout with fixed ANSI sizes must match the native record exactly. The ten
        /// fields total 816 bytes (64+8+32+32+256+40+64+32+32+256), and changing any size or order
        /// shifts every later field.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string Name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)] public string Sex;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string Nation;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string Born;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string Address;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)] public string IDCardNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string GrantDept;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string UserLifeBegin;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string UserLifeEnd;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string PhotoFileName;

        /// <summary>
        /// 身份证号^姓名^性别^民族^出生^住址^签发机关^有效期起^有效期止
        /// </summary>
        public override string ToString()
        {
            // PhotoFileName is left out. A null field joins as empty, so a missing value shows as
            // two adjacent carets and every later field keeps its position.
            return string.Join("^", IDCardNo, Name, Sex, Nation, Born, Address, GrantDept, UserLifeBegin, UserLifeEnd);
        }
    }

    enum ReadCardResult
    {
        READCARD_SUCCESS = 0,
        READPERSONINFO_ONLY = 1,
    }
}
