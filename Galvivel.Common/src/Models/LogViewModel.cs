/*
 * Holds one log entry for upload. The four-argument constructor sets the error fields, and the
 * request fields reqUrl, reqParam and reqResult are filled in separately.
 */
using NLog;

namespace Galvivel.Common.Models
{
    /// <summary>
    /// 上传的日志
    /// </summary>
    public class LogViewModel
    {
        public LogViewModel()
        {
        }

        public LogViewModel(LogLevel level, string errCode, string errMsg, string eventName)
        {
            // NLog's LogLevel.ToString gives the level name, so LogLevel.Error is stored as
            // "Error".
            this.errLevel = level.ToString();
            this.errCode = errCode;
            this.errMsg = errMsg;
            this.eventName = eventName;
        }

        public string errLevel { get; set; }

        public string errCode { get; set; }

        public string errMsg { get; set; }

        public string eventName { get; set; }

        public string reqUrl { get; set; }

        public string reqParam { get; set; }

        public string reqResult { get; set; }
    }
}
