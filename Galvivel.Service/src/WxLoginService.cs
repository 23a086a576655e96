/*
 * Gets a WeChat QR-code login page, reads the QR image path from its HTML and keeps that path's
 * last segment as a session id, then polls a check URL with that id for a login code.
 * GetWechatQRCode must run first, because its sessionId is the input to CheckWechatLogin. The two
 * URL fields come from configuration and fall back to built-in defaults.
 */
using HtmlAgilityPack;
using Galvivel.Common.Models;
using Galvivel.Common.Models.Login;
using Galvivel.Common.Utils;
using NLog;
using System;
namespace Galvivel.Service
{
    public class WxLoginService
    {
        //微信扫码登录url
        string wechat_qrcode_url = Common.GlobalVariable.GetConfigs().WechatQrCodeUrl ?? "https://open.weixin.qq.com/connect/qrconnect?appid=YOUR_WECHAT_APP_ID&scope=snsapi_login&redirect_uri=https%3A%2F%2Fportal.example%2F%23%2FwxRootBoot&response_type=code&scope=snsapi_login&state=200#wechat_redirect";
        //微信查询是否扫码登录url={0}:待请求查询的uuid,{1}:当前Unix时间戳
        string wechat_login_check_url = Common.GlobalVariable.GetConfigs().WechatLoginCheckUrl ?? "https://lp.open.weixin.qq.com/connect/l/qrconnect?uuid={0}&_={1}230";

        /// <summary>
        /// 获取微信二维码数据
        /// </summary>
        /// <returns></returns>
        public QrCodeViewModel GetWechatQRCode()
        {
            QrCodeViewModel qrCodeViewModel = new QrCodeViewModel();

            string html = Common.Utils.HttpUtils.GetWebRequestString(wechat_qrcode_url, null, null, 6000); 
            HtmlAgilityPack.HtmlDocument htmlDocument = new HtmlAgilityPack.HtmlDocument();
            htmlDocument.LoadHtml(html);

            #region get qrcode img

            // This XPath finds the QR image inside the wrp_code div of the waiting panel. If no
            // node matches, the empty QrCodeViewModel created above is returned.
            HtmlAgilityPack.HtmlNode htmlNode = htmlDocument.DocumentNode.SelectSingleNode("//body//div//div//div//div[@class='waiting panelContent']//div[@class='wrp_code']//img");

            if (htmlNode != null)
            {
                string src = htmlNode.Attributes["src"].Value;
                string[] arr = src.Split('/');

                if (arr.Length > 0)
                {
                    // The session id is the text after the last '/', so a src of
                    // "/connect/qrcode/abc" gives "abc".
                    string sessionId = arr[arr.Length - 1];

                    qrCodeViewModel = new QrCodeViewModel()
                    {
                        url = "https://open.weixin.qq.com" + src,
                        sessionId = sessionId
                    };
                }
            }
            #endregion
            return qrCodeViewModel;

        }

        /// <summary>
        /// 检查微信扫码登录
        /// </summary>
        /// <returns></returns>
        public ApiResult<string> CheckWechatLogin(string sessionId)
        {
            // {0} is filled with the session id and {1} with the Unix timestamp of local time.
            string content = string.Format(wechat_login_check_url, sessionId, Common.Utils.ConvertUtil.ConvertToUnixTimestamp<long>(DateTime.Now));
            var res = Common.Utils.HttpUtils.PostFormReqestString(content, null, null, 6000);

            // Only a response that starts with the errcode 405 prefix counts as a login. Removing
            // that prefix and the trailing "';" leaves the code, so
            // "window.wx_errcode=405;window.wx_code='xyz';" gives "xyz".
            if (res.StartsWith("window.wx_errcode=405;window.wx_code='"))
            {
                string code = res.Replace("window.wx_errcode=405;window.wx_code='", "").Replace("';", "");

                return new ApiResult<string>
                {
                    Flag = true,
                    Data = code
                };
            }
            // Every other response gives Flag false with an empty message.
            return new ApiResult<string>
            {
                Flag = false,
                Message = ""
            };
        }
    }
}
