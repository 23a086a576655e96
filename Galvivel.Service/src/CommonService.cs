/*
 * Sends a log record to the remote log endpoint by HTTP POST, passing 10000 as the third argument,
 * and returns true once the post completes.
 */
using Galvivel.Common.Models;
using Galvivel.Common.Models.Login;
using Galvivel.Common.Utils;
using System.Threading.Tasks;

namespace Galvivel.Service
{
    public class CommonService
    {
        public static async Task<bool> UploadLog(LogViewModel model)
        {
            await HttpUtils.PostAsync(AppUrls.Log.UploadLogUrl, model, 10000);
            return true;
        }
    }
}
