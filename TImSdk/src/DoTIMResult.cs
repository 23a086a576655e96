/*
 * Pairs a result code with its message. Code is signed, unlike the uint codes of the native
 * callbacks.
 */
namespace TImSdk
{
    /// <summary>
    /// 接口调用结果：返回码及其说明
    /// </summary>
    public class DoTIMResult
    {
        public DoTIMResult(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public int Code { get; set; }

        public string Message { get; set; }
    }
}
