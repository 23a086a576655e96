/*
 * Declares P/Invoke bindings to the native imsdk.dll with the cdecl calling convention, plus cdecl
 * delegate types for its callbacks. The IntPtr callback parameters take function pointers, which
 * Marshal.GetFunctionPointerForDelegate can produce from these delegates. The delegate object must
 * stay referenced while native code may still call it, or the garbage collector can reclaim it.
 * Incoming message JSON is decoded through the UTF8Marshaler custom marshaler.
 */
using TImSdk;
using Galvivel.Common.Utils;
using System;
using System.Runtime.InteropServices;

namespace Galvivel.Service
{
    /// <summary>
    /// IM接口
    /// </summary>
    public class ImApis
    {
        /// <summary>
        /// Implementation of Callback for Delegates
        /// </summary>
        /// <param name="code"></param>
        /// <param name="desc"></param>
        /// <param name="json_params"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DelegateTIMCommCallback(int code, string desc, string json_params);

        /// <summary>
        /// Implementation of Callback for Delegates
        /// </summary>
        /// <param name="json_msg_array"></param>
        /// <param name="user_data"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DelegateTIMRecvNewMsgCallback([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string json_msg_array, IntPtr user_data);

        /// <summary>
        /// CharSet.Ansi marshals the managed strings as ANSI; the integer result is passed back
        /// unchanged.
        /// </summary>
        [DllImport("imsdk.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TIMInit(Int64 sdk_app_id, string json_sdk_config);

        [DllImport("imsdk.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TIMUninit();

        /// <summary>
        /// With no CharSet given, strings are still marshaled as ANSI, because that is the
        /// DllImport default in C#.
        /// </summary>
        [DllImport("imsdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMLogin(string user_id, string user_sig, IntPtr cb);

        /// <summary>
        /// Registers the receive callback; user_data is an opaque pointer that this declaration
        /// passes through unchanged.
        /// </summary>
        [DllImport("imsdk.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void TIMAddRecvNewMsgCallback(IntPtr cb, IntPtr user_data);

        /// <summary>
        /// TIMConvType is marshaled as its underlying integer value; cb and user_data follow the
        /// same callback rules as TIMLogin.
        /// </summary>
        [DllImport("imsdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMMsgSendNewMsg(string conv_id, TIMConvType conv_type, string json_msg_param, IntPtr cb, IntPtr user_data);

        [DllImport("imsdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TIMConvGetConvList(IntPtr cb, IntPtr user_data);

        /// <summary>
        /// 版本字符串归SDK所有，调用方只读取，不释放
        /// </summary>
        [DllImport("imsdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr TIMGetSDKVersion();
    }
}
