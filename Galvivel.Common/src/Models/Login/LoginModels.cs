/*
 * Declares the request and response shapes of the login flow: password or SMS login, QR scan
 * login, phone binding, organization switch, user info and the IM signature. GlobalVariable keeps
 * the resulting LoginViewModel and UserInfoViewModel for later calls.
 */
namespace Galvivel.Common.Models.Login
{
    /// <summary>
    /// 登录方式
    /// </summary>
    public enum UserLoginType
    {
        /// <summary>
        /// The enum values are implicit, so Password is 0 and MobileCheckCode is 1. Anything that
        /// stores or sends them as numbers depends on this order.
        /// </summary>
        Password,
        MobileCheckCode
    }

    /// <summary>
    /// 扫码登录方式
    /// </summary>
    public enum QrCodeLoginType
    {
        /// <summary>
        /// WeChat is 0 and WxWork is 1. AppConfig holds a separate QR page address and check
        /// address for each of them.
        /// </summary>
        WeChat,
        WxWork
    }

    /// <summary>
    /// 登录输入：用户名（短信登录时为手机号）、密码、短信验证码
    /// </summary>
    public class LoginInput
    {
        public string userName { get; set; }

        public string password { get; set; }

        public string loginCode { get; set; }

        public bool rememberMe { get; set; }
    }

    /// <summary>
    /// 登录结果
    /// </summary>
    public class LoginViewModel
    {
        public string userId { get; set; }

        /// <summary>
        /// HttpUtils reads this token from GlobalVariable.LoginViewModel on every request. It sends
        /// the token as the "token" header whenever the token is not null or empty.
        /// </summary>
        public string token { get; set; }
    }

    /// <summary>
    /// 获取短信验证码
    /// </summary>
    public class MobileValidateCodeInput
    {
        public string phone { get; set; }
    }

    /// <summary>
    /// 微信登录：扫码得到的code
    /// </summary>
    public class WechatLoginInput
    {
        public string code { get; set; }
    }

    public class YaoFaCaiLoginViewModel
    {
    }

    /// <summary>
    /// 绑定手机：扫码得到的code、手机号、绑定短信验证码
    /// </summary>
    public class BindPhoneInput
    {
        public string code { get; set; }

        public string phone { get; set; }

        public string validateCode { get; set; }
    }

    /// <summary>
    /// 确认手机绑定
    /// </summary>
    public class BindPhoneConfirmInput
    {
        public string code { get; set; }

        public string phone { get; set; }
    }

    public class ManageProductViewModel
    {
    }

    /// <summary>
    /// 用户信息
    /// </summary>
    public class UserInfoViewModel
    {
        public string userId { get; set; }

        public string userName { get; set; }
    }

    /// <summary>
    /// 切换组织
    /// </summary>
    public class ChangeOrganizationInput
    {
        public string dataOwnerOrgId { get; set; }

        public int manageProductId { get; set; }
    }

    /// <summary>
    /// 登录二维码
    /// </summary>
    public class QrCodeViewModel
    {
        public string url { get; set; }

        public string sessionId { get; set; }
    }

    /// <summary>
    /// IM 登录签名
    /// </summary>
    public class UserSigViewModel
    {
        public string id { get; set; }

        public string userId { get; set; }

        /// <summary>
        /// The signature expires at createTime plus userSigExpire, both in seconds. For example,
        /// 1000 plus 600 gives Unix time 1600.
        /// </summary>
        public string userSig { get; set; }

        /// <summary>
        /// Unix时间戳（秒）
        /// </summary>
        public long createTime { get; set; }

        /// <summary>
        /// 有效期（秒）
        /// </summary>
        public long userSigExpire { get; set; }
    }
}
