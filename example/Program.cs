/*
 * Main drives LoginService, DbService and TImSdkService in a fixed order and returns 1 if login or
 * the set-up fails, else 0. Each step uses what the one before left behind: the login result, the
 * saved login record and GlobalVariable.AppVersionResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvivel.Common;
using Galvivel.Common.Models;
using Galvivel.Common.Models.Login;
using Galvivel.Service;
using Galvivel.TIMSdk;
using TImSdk;

namespace Galvivel.Example
{
    /// <summary>
    /// A client's part, against the stand-in server and the imsdk stand-in: password login,
    /// the set-up after login, IM login, a text message to oneself, the remembered login user.
    /// </summary>
    public class Program : ITIMsgCallback
    {
        /// <summary>
        /// Flattens the elements of every message in the batch and prints only the text ones;
        /// elements of any other type are passed over.
        /// </summary>
        public void OnTIMRecvNewMsg(List<Message> messages)
        {
            foreach (TextElem text in messages.SelectMany(m => m.Message_Elem_Array).OfType<TextElem>())
            {
                Console.WriteLine($"Received message: {text.Text_Elem_Content}");
            }
        }

        public void OnTIMMsgGetMsgList(List<Message> messages)
        {
        }

        public static int Main(string[] args)
        {
            // The library reads ConfigFiles/ and writes Versions/ under the current directory.
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            var input = new LoginInput { userName = "alice", password = "secret", rememberMe = true };
            var login = new LoginService("example-client");

            ApiResult<LoginViewModel> result = login.SmsDoLogin(input, UserLoginType.Password);
            // A null result and a result with Flag false both count as failure; when there is no
            // result, the printed reason falls back to the configured API base URL.
            if (result == null || !result.Flag)
            {
                Console.WriteLine("Login failed: " + (result?.Message ?? "no answer from " + GlobalVariable.GetConfigs().ApiBaseUrl));
                return 1;
            }
            Console.WriteLine($"Logged in user: {result.Data.userId}");
            DbService.GetInstance().SaveUserLogin(input);

            if (!login.DoConfigAfterLogin(result).Flag)
            {
                Console.WriteLine("The set-up after login failed");
                return 1;
            }
            // The resources package is appended after the web apps so that both kinds are listed
            // with their locally recorded versions.
            var packages = GlobalVariable.AppVersionResult.Data.webApps.Append(GlobalVariable.AppVersionResult.Data.resources);
            foreach (UserUpdateSettingViewModel package in packages)
            {
                string local = string.Join(", ", DbService.GetInstance().QueryLocalVersionsBySoftwareId(package.software_id).Select(v => v.version));
                Console.WriteLine($"Downloaded package {package.software_id}: {local}");
            }

            // The callback object is a new Program, assigned before IM login and before the send
            // below.
            TImSdkService.GetInstance.tIMsgCallback = new Program();
            login.TimLogin();
            // The receiver is the logged-in user's own id, so the C2C text goes to oneself.
            TImSdkService.GetInstance.TIMMsgSendTextMsg(result.Data.userId, TIMConvType.kTIMConv_C2C, "Hello from the example");

            LoginInput remembered = DbService.GetInstance().QueryLoginUser();
            Console.WriteLine($"Remembered login user: {remembered?.userName}");
            return 0;
        }
    }
}
