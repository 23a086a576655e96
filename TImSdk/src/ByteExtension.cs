/*
 * Copies a byte array into newly allocated unmanaged memory and hands back the pointer, so the
 * bytes can be passed to native code.
 */
using System;
using System.Runtime.InteropServices;

namespace TImSdk
{
    public static class ByteExtension
    {
        /// <summary>
        /// byte转指针
        /// </summary>
        public static IntPtr BytesToStruct(this byte[] bytes)
        {
            //得到结构体的大小，然后分配内存
            int size = bytes.Length;
            // The caller owns this block and must release it with Marshal.FreeHGlobal. A null
            // array throws at bytes.Length before any memory is allocated.
            IntPtr structPtr = Marshal.AllocHGlobal(size);

            //把byte[]拷贝到分配的内存中，然后就可以用了
            Marshal.Copy(bytes, 0, structPtr, size);
            return structPtr;
        }
    }
}
