/*
 * Models the server's response envelope. Flag and Message come with every call, and ApiResult<T>
 * adds a typed Data payload to the same JSON shape.
 */
namespace Galvivel.Common.Models
{
    /// <summary>
    /// 接口返回结果
    /// </summary>
    public class ApiResult
    {
        public bool Flag { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// 带数据的接口返回结果
    /// </summary>
    public class ApiResult<T> : ApiResult
    {
        public T Data { get; set; }
    }
}
