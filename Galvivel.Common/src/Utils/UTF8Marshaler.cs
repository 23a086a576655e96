/*
 * A custom marshaler that converts strings to and from zero-terminated UTF-8 text. The runtime
 * obtains the single shared instance through GetInstance, and the cookie argument is ignored.
 */
using System;
using System.Runtime.InteropServices;

namespace Galvivel.Common.Utils
{
    /// <summary>
    /// 以UTF-8编码在托管字符串与原生零结尾字符串之间转换
    /// </summary>
    public class UTF8Marshaler : ICustomMarshaler
    {
        private static readonly UTF8Marshaler instance = new UTF8Marshaler();

        public static ICustomMarshaler GetInstance(string cookie)
        {
            return instance;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return Marshal.PtrToStringUTF8(pNativeData);
        }

        public IntPtr MarshalManagedToNative(object managedObj)
        {
            // Allocates the native text with CoTaskMem, which CleanUpNativeData later releases
            // with FreeCoTaskMem.
            return Marshal.StringToCoTaskMemUTF8((string)managedObj);
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            Marshal.FreeCoTaskMem(pNativeData);
        }

        public void CleanUpManagedData(object managedObj)
        {
        }

        public int GetNativeDataSize()
        {
            // Returning -1 reports that this marshaler does not handle value types.
            return -1;
        }
    }
}
