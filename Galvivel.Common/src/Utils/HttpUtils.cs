/*
 * Sends HTTP requests through one shared HttpClient and blocks until each result arrives. Send
 * builds the request, adds the token and extra headers, applies a per-call timeout and returns the
 * body text. The public wrappers turn any failure into null, default or an empty string.
 * DownloadFile streams the response directly and lets errors through.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Galvivel.Common.Utils
{
    /// <summary>
    /// HTTP请求：JSON的接口调用，文本页面与文件下载。登录后每个请求都带上 token 头。
    /// </summary>
    public static class HttpUtils
    {
        /// <summary>
        /// The client's own timeout is infinite, so the CancellationTokenSource in Send is the only
        /// limit. A timeout of 30000 cancels after 30 seconds.
        /// </summary>
        private static readonly HttpClient client = new HttpClient() { Timeout = Timeout.InfiniteTimeSpan };

        private static string Send(HttpMethod method, string url, HttpContent content, int timeout, IDictionary<string, string> headers = null)
        {
            using (var request = new HttpRequestMessage(method, url) { Content = content })
            using (var cts = new CancellationTokenSource(timeout))
            {
                // The token is read at each call, so a login or logout takes effect on the next
                // request. Without a logged-in user, no token header is sent.
                string token = GlobalVariable.LoginViewModel?.token;
                if (!string.IsNullOrEmpty(token))
                {
                    request.Headers.Add("token", token);
                }
                foreach (var header in headers ?? new Dictionary<string, string>())
                {
                    // TryAddWithoutValidation passes values such as a raw Cookie string through
                    // without header parsing.
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                // GetResult blocks the calling thread. A timeout surfaces as a cancellation
                // exception, and a network error surfaces as HttpRequestException.
                using (var response = client.SendAsync(request, cts.Token).GetAwaiter().GetResult())
                {
                    response.EnsureSuccessStatusCode();
                    // Reusing the same token means one timeout covers both the wait for headers
                    // and the body read.
                    return response.Content.ReadAsStringAsync(cts.Token).GetAwaiter().GetResult();
                }
            }
        }

        private static StringContent Json(object input)
        {
            return new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// 异步POST JSON，失败时返回null
        /// </summary>
        public static Task<string> PostAsync(string url, object input, int timeout)
        {
            // Task.Run moves the blocking Send onto the thread pool. A null result stands for any
            // failure, including a non-success status.
            return Task.Run(() =>
            {
                try
                {
                    return Send(HttpMethod.Post, url, Json(input), timeout);
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// POST JSON 并把返回的 JSON 转为 TResult，失败时返回null
        /// </summary>
        public static TResult PostWebRequest<TResult, TInput>(string url, TInput input, int timeout = 30000)
        {
            try
            {
                // A failure, malformed JSON or a body of "null" all yield default(TResult), which
                // is null for reference types and zero or false for value types.
                return JsonConvert.DeserializeObject<TResult>(Send(HttpMethod.Post, url, Json(input), timeout));
            }
            catch (Exception)
            {
                return default(TResult);
            }
        }

        /// <summary>
        /// GET 页面文本，失败时返回空字符串
        /// </summary>
        public static string GetWebRequestString(string url, string cookie = null, string referer = null, int timeout = 30000)
        {
            try
            {
                return Send(HttpMethod.Get, url, null, timeout, Headers(cookie, referer));
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// POST 表单并返回文本，失败时返回空字符串
        /// </summary>
        public static string PostFormReqestString(string url, string formData, string cookie, int timeout)
        {
            try
            {
                var content = new StringContent(formData ?? string.Empty, Encoding.UTF8, "application/x-www-form-urlencoded");
                return Send(HttpMethod.Post, url, content, timeout, Headers(cookie, null));
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Adds only the headers that are given. An empty cookie string is still sent, because the
        /// check is for null only. For example, cookie "a=1" with no referer gives a single Cookie
        /// entry.
        /// </summary>
        private static Dictionary<string, string> Headers(string cookie, string referer)
        {
            var headers = new Dictionary<string, string>();
            if (cookie != null)
            {
                headers["Cookie"] = cookie;
            }
            if (referer != null)
            {
                headers["Referer"] = referer;
            }
            return headers;
        }

        /// <summary>
        /// 下载文件到指定路径
        /// </summary>
        public static void DownloadFile(string url, string path)
        {
            // Bypasses Send, so no token header is added and there is no per-call timeout.
            // GetStreamAsync throws for a non-success status, File.Create replaces an existing
            // file, and any exception reaches the caller.
            using (var stream = client.GetStreamAsync(url).GetAwaiter().GetResult())
            using (var file = File.Create(path))
            {
                stream.CopyTo(file);
            }
        }
    }
}
