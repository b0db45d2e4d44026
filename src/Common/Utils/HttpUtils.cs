/*
 * Sends blocking HTTP GET and POST requests and returns the reply as text, as a stream, or as a
 * Result<T> parsed from JSON. Get<T> and POST<T> call the ForString methods. Those, and
 * GetForStream, all build their request through CreateHttpWebResponse, which sets the method,
 * content type and timeouts and writes the body. The static constructor installs a certificate
 * callback before the first call, and it then applies to other WebRequest-based HTTPS calls in the
 * application domain too.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace CNISClient.Common.Utils {
    public static class HttpUtils {

        private static readonly ILog log;

        static HttpUtils() {
            log = LogManager.GetLogger(typeof(HttpUtils));
            // Accepts a server certificate only when it has no SSL policy errors; because
            // ServicePointManager is static, the callback stays in place after HttpUtils is first
            // used.
            ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
        }

        /// <summary>
        /// 调用Get方法请求URL
        /// </summary>
        /// <param name="url">请求url地址</param>
        /// <param name="query">参数</param>
        /// <param name="contentType">返回类型</param>
        /// <param name="encoding">编码</param>
        /// <returns></returns>
        public static Result<T> Get<T>(string url, string query = null, string contentType = "application/json", string encoding = "UTF-8") {
            // The body must be JSON carrying code, message and data, and data is bound to T; text
            // that cannot be read that way makes JsonConvert throw.
            string result = HttpUtils.GetForString(url, query, contentType, encoding);
            return JsonConvert.DeserializeObject<Result<T>>(result);
        }

        /// <summary>
        /// 调用Get方法请求URL
        /// </summary>
        /// <param name="url">请求url地址</param>
        /// <param name="query">参数</param>
        /// <param name="contentType">返回类型</param>
        /// <param name="encoding">编码</param>
        /// <returns></returns>
        public static string GetForString(string url, string query = null, string contentType = "application/json", string encoding = "UTF-8") {
            //自动拼接?
            if (!string.IsNullOrWhiteSpace(query)) {
                url += url.Contains("?") ? "&" : "?";
                url += query;
            }
            string result = null;
            using (WebResponse webResp = CreateHttpWebResponse(url, null, "GET", contentType, encoding)) {
                // The body is decoded as UTF-8 whatever encoding was passed; that argument only
                // goes into the request's Content-Type header.
                using (StreamReader sr = new StreamReader(webResp.GetResponseStream(), Encoding.GetEncoding("utf-8"))) {
                    result = sr.ReadToEnd();
                }
            }
            return result;
        }

        /// <summary>
        /// 调用Get方法请求URL
        /// </summary>
        /// <param name="url">请求url地址</param>
        /// <param name="query">参数</param>
        /// <param name="contentType">返回类型</param>
        /// <param name="encoding">编码</param>
        /// <returns></returns>
        public static Stream GetForStream(string url, string query = null, string contentType = "application/json", string encoding = "UTF-8") {
            //自动拼接?
            if (!string.IsNullOrWhiteSpace(query)) {
                url += url.Contains("?") ? "&" : "?";
                url += query;
            }
            // The response is not disposed here, so the caller owns the returned stream and must
            // close it to release the connection.
            return CreateHttpWebResponse(url, null, "GET", contentType, encoding).GetResponseStream();
        }

        /// <summary>
        /// 调用POST方法请求URL
        /// </summary>
        /// <param name="url">请求url地址</param>
        /// <param name="data">请求数据</param>
        /// <param name="contentType">返回类型</param>
        /// <param name="encoding">编码</param>
        /// <returns></returns>
        public static Result<T> POST<T>(string url, object data = null, string contentType = "application/json", string encoding = "UTF-8") {
            string result = HttpUtils.POSTForString(url, data, contentType, encoding);
            return JsonConvert.DeserializeObject<Result<T>>(result);
        }

        /// <summary>
        /// 调用POST方法请求URL
        /// </summary>
        /// <param name="url">请求url地址</param>
        /// <param name="data">请求数据</param>
        /// <param name="contentType">返回类型</param>
        /// <param name="encoding">编码</param>
        /// <returns></returns>
        public static string POSTForString(string url, object data = null, string contentType = "application/json", string encoding = "UTF-8") {
            string result = null;
            // How data becomes the request body depends on contentType, as decided in
            // CreateHttpWebResponse.
            using (WebResponse webResp = CreateHttpWebResponse(url, data, "POST", contentType, encoding)) {
                using (StreamReader sr = new StreamReader(webResp.GetResponseStream(), Encoding.GetEncoding("utf-8"))) {
                    result = sr.ReadToEnd();
                }
            }
            return result;
        }

        /// <summary>
        /// 发送请求并返回响应
        /// </summary>
        /// <param name="url">请求url地址</param>
        /// <param name="data">请求数据</param>
        /// <param name="method">请求方法</param>
        /// <param name="contentType">返回类型</param>
        /// <param name="encoding">编码</param>
        /// <returns></returns>
        public static WebResponse CreateHttpWebResponse(string url, object data, string method = "GET", string contentType = "application/json", string encoding = "UTF-8") {
            if (log.IsDebugEnabled) {
                // data is joined by string concatenation, so a non-string object is logged as its
                // ToString result.
                log.Debug("请求开始, " + method + " " + url + " " + data);
            }
            // WebRequest.Create picks the request type from the URL scheme. Only an HttpWebRequest
            // gets the method, content type, timeouts and body set below; any other kind is sent
            // with its defaults.
            WebRequest httpReq = WebRequest.Create(url);
            if (httpReq is HttpWebRequest) {
                #region KISS赋值--HttpWebRequest特有
                HttpWebRequest httpReqTmp = httpReq as HttpWebRequest;
                httpReqTmp.Method = method;
                // For example, "application/json" with "UTF-8" gives "application/json;charset=UTF-8".
                httpReqTmp.ContentType = string.Format("{0};charset={1}", contentType, encoding);
                // Both limits are 600000 ms, ten minutes: one for connecting and waiting, one for
                // each read or write on the streams.
                httpReqTmp.ReadWriteTimeout = 600000;
                httpReqTmp.Timeout = 600000;
                // A null data sends no body. So does a content type other than the two below, or
                // form content whose data is not an IDictionary.
                if (data != null) {
                    if ("application/json".Equals(contentType, StringComparison.OrdinalIgnoreCase)) {
                        //JSON字符串时
                        string dataJson = "";
                        // A string is taken as ready-made JSON and written unchanged; any other
                        // object is serialized compactly by Json.NET.
                        if (data is string) {
                            dataJson = (string)data;
                        } else {
                            dataJson = JsonConvert.SerializeObject(data, Formatting.None);
                        }
                        // The request stream must be written and closed before GetResponse.
                        // Disposing the writer flushes the text as UTF-8 and closes the stream.
                        using (StreamWriter sw = new StreamWriter(httpReqTmp.GetRequestStream())) {
                            sw.Write(dataJson);
                        };
                    } else if ("application/x-www-form-urlencoded".Equals(contentType, StringComparison.OrdinalIgnoreCase)
                        && data is IDictionary) {
                        //Form表单格式
                        IDictionary dataMap = (IDictionary)data;
                        StringBuilder dataStr = new StringBuilder();
                        bool isFirst = true;
                        // Keys are cast to string, so a non-string key throws. Keys and values are
                        // URL-encoded. For example, {a:1, b:"x&y"} gives "a=1&b=x%26y", and an empty
                        // dictionary sends an empty body.
                        foreach (string key in dataMap.Keys) {
                            if (isFirst) {
                                dataStr.Append(string.Format("{0}={1}", WebUtility.UrlEncode(key), WebUtility.UrlEncode(Convert.ToString(dataMap[key]))));
                                isFirst = false;
                            } else {
                                dataStr.Append(string.Format("&{0}={1}", WebUtility.UrlEncode(key), WebUtility.UrlEncode(Convert.ToString(dataMap[key]))));
                            }
                        }
                        using (StreamWriter sw = new StreamWriter(httpReqTmp.GetRequestStream())) {
                            sw.Write(dataStr.ToString());
                        };
                    }
                }
                #endregion

            }
            // For an HttpWebRequest, a failed connection or a non-success status throws
            // WebException here, so the callers above return no value in that case.
            WebResponse wResp = httpReq.GetResponse();
            if (log.IsDebugEnabled) {
                log.Debug("请求结束, " + method + " " + url);
            }
            return wResp;
        }

        private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate
                , System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors) {
            return errors == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
