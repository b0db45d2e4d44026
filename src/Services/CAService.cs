/*
 * Handles CA requests that arrive as JSON over a Fleck WebSocket connection and passes them to a
 * CA device. Run accepts only requests whose "type" is "fun", and ExecFun uses the "fun" name to
 * pick a handler. Each handler reads the request fields, calls the matching CADevice method and
 * builds a reply object with "type", "fun", "data" and, on failure, "message". ExecFun then tags
 * the reply with "action" and the caller's "webapp_request_id" and sends it back on the same
 * socket. The connection and device are set once in the constructor and shared by every call.
 */
using CNISClient.Common;
using CNISClient.CA.CAInterface.Device;
using Fleck;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CNISClient.Services
{
    /// <summary>
    /// CA服务
    /// </summary>
    public class CAService
    {
        /// <summary>
        /// 客户端连接socket
        /// </summary>
        private IWebSocketConnection socket;

        /// <summary>
        /// CA驱动
        /// </summary>
        private CADevice caDevice;

        /// <summary>
        /// 日志
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(CAService));

        /// <summary>
        /// CA服务构造函数
        /// </summary>
        /// <param name="socket">客户端webSocket链接</param>
        /// <param name="caDevice">CA设备操作类</param>
        public CAService(IWebSocketConnection socket, CADevice caDevice)
        {
            // Neither argument is checked here. A null socket only stops replies from being sent,
            // because ExecFun checks it before sending, while device calls are made inside each
            // handler's try block.
            this.socket = socket;
            this.caDevice = caDevice;
        }

        internal void Run(JObject param)
        {
            // Any other "type", or a missing one, is ignored and no reply is sent.
            string type = (string)param["type"];
            if (type == "fun")
            {
                ExecFun(param);
            }
        }

        /// <summary>
        /// 执行CA程序功能
        /// </summary>
        /// <param name="param">请求参数</param>
        private void ExecFun(JObject param)
        {
            // The reply stays null when "fun" is missing, empty or not one of the names below, so
            // ExecFun then sends nothing.
            JObject data = null;
            if (param["fun"] != null && !string.IsNullOrEmpty((string)param["fun"]))
            {
                switch ((string)param["fun"])
                {
                    // 获取用户登录信息
                    case "GetUserPic":
                        data = GetUserPic(param);
                        break;
                    // 电子签名
                    case "Signature":
                        data = Signature(param);
                        break;
                    // 落款
                    case "Timestamp":
                        data = Timestamp(param);
                        break;
                    // 电子签名+落款
                    case "SignatureAndTimestamp":
                        data = SignatureAndTimestamp(param);
                        break;
                    // 验证签名
                    case "VerifySignature":
                        data = VerifySignature(param);
                        break;
                    // 验证落款
                    case "VerifyTimestamp":
                        data = VerifyTimestamp(param);
                        break;
                    // 开始登录
                    case "StartLogin":
                        data = StartLogin(param);
                        break;
                }
            }

            // Replies are dropped without error when the socket has closed between receiving the
            // request and finishing the device call.
            if (data != null && socket != null && socket.IsAvailable)
            {
                data["action"] = "ca";
                // The request id is copied back unchanged so the web page can match this reply to
                // its request, since several requests may be outstanding on one socket.
                data["webapp_request_id"] = param["webapp_request_id"];
                var message = data.ToString();
                socket.Send(message);
                // Checking IsDebugEnabled first keeps the formatting of a possibly large message
                // off the normal path.
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("发送消息, {0}", message);
                }
            }
        }

        //------------------------------------  CA设备  ----------------------------------
        /// <summary>
        /// 开始登录
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private JObject StartLogin(JObject param)
        {
            JObject ret = new JObject();
            ret["type"] = "fun";
            ret["fun"] = "StartLogin";
            // "data" is set to null up front so the key is still present when the device returns
            // no user or throws.
            ret["data"] = null;
            try
            {
                UserInfo userInfo = caDevice.StartLogin();
                if (userInfo != null)
                {
                    ret["data"] = JObject.FromObject(userInfo);
                }
            }
            catch (Exception ex)
            {
                // Device errors are reported in "message" rather than rethrown, so the client
                // always gets a reply, with "data" null.
                ret["message"] = ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// 获取印章图片
        /// userId: "用户编号",  // 用户编号(可选)
        /// empName: "姓名",     // 本次操作人姓名(可选)
        /// empIdNo: "身份证号"  // 本次操作人身份证(可选)
        /// </summary>
        /// <param name="param">请求参数</param>
        /// <returns></returns>
        private JObject GetUserPic(JObject param)
        {
            JObject ret = new JObject();
            ret["type"] = "fun";
            ret["fun"] = "GetUserPic";
            
            //1、调用GetUserPic方法获取用户印章图像
            string base64Image = null;
            try
            {
                base64Image = caDevice.GetUserPic((string)param["empName"], (string)param["empIdNo"], (string)param["userId"]);
                // Keeps only the text after the first comma, so a result such as "prefix,AAAA" is
                // sent as "AAAA". The test is > 0, so a string that starts with a comma is left
                // whole, and with more than one comma anything after the second is dropped.
                if (base64Image.IndexOf(",") > 0)
                {
                    base64Image = base64Image.Split(',')[1];
                }
            }
            catch (Exception ex)
            {
                // On failure "data" is still written below, as null, next to the error text.
                ret["message"] = ex.Message;
            }
            ret["data"] = base64Image;

            return ret;
        }

        /// <summary>
        /// 电子签名
        /// data: '需电子签名数据明文',
        ///dataPk: '需电子签名数据主键',   // 民政数据签名需传此参数(可选)
        ///dataOwner: '需电子签名数据的签名单位'    // 民政数据签名需传此参数(可选)
        ///dataDesc: '需电子签名数据描述', // 数据描述作用?(可选)
        ///userId: '用户编号'    // 用户编号? 还是第二个签名人?(可选)
        ///empName: '本次操作人姓名',    // 操作人姓名(可选)
        ///empIdNo: '本次操作人身份证',  // 操作人身份证(可选)
        /// </summary>
        /// <param name="param">请求参数</param>
        /// <returns></returns>
        private JObject Signature(JObject param)
        {
            JObject ret = new JObject();
            ret["type"] = "fun";
            ret["fun"] = "Signature";
            
            try
            {
                // An array in "data" switches to batch signing, and the reply "data" then becomes
                // an array of results instead of one object.
                if (param["data"] is JArray)
                {
                    var data = ((JArray)param["data"]).ToObject<List<string>>().ToArray();
                    // Each companion field may be an array or a single value. A single value is
                    // wrapped, so dataPk "k" with data ["a","b"] becomes ["k"], and a missing
                    // field becomes a one-element array holding null. Pairing of unequal lengths
                    // is left to the device.
                    var dataPk = (param["dataPk"] is JArray) ? ((JArray)param["dataPk"]).ToObject<List<string>>().ToArray() : new string[] { (string)param["dataPk"] };
                    var dataOwner = (param["dataOwner"] is JArray) ? ((JArray)param["dataOwner"]).ToObject<List<string>>().ToArray() : new string[] { (string)param["dataOwner"] };
                    var dataDesc = (param["dataDesc"] is JArray) ? ((JArray)param["dataDesc"]).ToObject<List<string>>().ToArray() : new string[] { (string)param["dataDesc"] };
                    SignResult[] signResult = caDevice.Signature(data, dataPk, dataOwner, dataDesc, (string)param["empName"], (string)param["empIdNo"], (string)param["userId"]);
                    ret["data"] = JArray.FromObject(signResult);
                }
                else
                {
                    // In single mode every field is read as a string, and absent fields pass null
                    // to the device.
                    SignResult signResult = caDevice.Signature((string)param["data"], (string)param["dataPk"], (string)param["dataOwner"], (string)param["dataDesc"], (string)param["empName"], (string)param["empIdNo"], (string)param["userId"]);
                    ret["data"] = JObject.FromObject(signResult);
                }
            }
            catch (Exception ex)
            {
                // When signing fails, "data" is never set, so the reply carries only "message".
                ret["message"] = ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// 落款
        /// data: '落款数据明文',
        /// empName: '本次操作人姓名',    // 操作人姓名(可选)
        /// empIdNo: '本次操作人身份证',  // 操作人身份证(可选)
        ///userId: '用户编号'    // 用户编号? 还是第二个签名人?(可选)
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private JObject Timestamp(JObject param)
        {
            JObject ret = new JObject();
            ret["type"] = "fun";
            ret["fun"] = "Timestamp";
            
            try
            {
                // Only "data" decides batch mode here, since the operator fields are always passed
                // as single values.
                if (param["data"] is JArray)
                {
                    SignResult[] signResult = caDevice.Timestamp(((JArray)param["data"]).ToObject<List<string>>().ToArray(), (string)param["empName"], (string)param["empIdNo"], (string)param["userId"]);
                    ret["data"] = JArray.FromObject(signResult);
                }
                else
                {
                    SignResult signResult = caDevice.Timestamp((string)param["data"], (string)param["empName"], (string)param["empIdNo"], (string)param["userId"]);
                    ret["data"] = JObject.FromObject(signResult);
                }
            }
            catch (Exception ex)
            {
                // As in Signature, a failure leaves "data" absent.
                ret["message"] = ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// 电子签名+落款
        /// data: '需电子签名数据明文',
        ///dataPk: '需电子签名数据主键',   // 民政数据签名需传此参数(可选)
        ///dataOwner: '需电子签名数据的签名单位'    // 民政数据签名需传此参数(可选)
        ///dataDesc: '需电子签名数据描述', // 数据描述作用?(可选)
        ///userId: '用户编号'    // 用户编号? 还是第二个签名人?(可选)
        ///empName: '本次操作人姓名',    // 操作人姓名(可选)
        ///empIdNo: '本次操作人身份证',  // 操作人身份证(可选)
        /// </summary>
        /// <param name="param">请求参数</param>
        /// <returns></returns>
        private JObject SignatureAndTimestamp(JObject param)
        {
            JObject ret = new JObject();
            ret["type"] = "fun";
            ret["fun"] = "SignatureAndTimestamp";
            // Unlike Signature and Timestamp, "data" is preset to an empty object, so a failed
            // call replies with {} plus "message" rather than with no "data" key.
            ret["data"] = new JObject();
            try
            {
                if (param["data"] is JArray)
                {
                    var data = ((JArray)param["data"]).ToObject<List<string>>().ToArray();
                    // Same wrapping rule as Signature: a single or missing value becomes a
                    // one-element array.
                    var dataPk = (param["dataPk"] is JArray) ? ((JArray)param["dataPk"]).ToObject<List<string>>().ToArray() : new string[] { (string)param["dataPk"] };
                    var dataOwner = (param["dataOwner"] is JArray) ? ((JArray)param["dataOwner"]).ToObject<List<string>>().ToArray() : new string[] { (string)param["dataOwner"] };
                    var dataDesc = (param["dataDesc"] is JArray) ? ((JArray)param["dataDesc"]).ToObject<List<string>>().ToArray() : new string[] { (string)param["dataDesc"] };
                    SignResult[] signResult = caDevice.SignatureAndTimestamp(data, dataPk, dataOwner, dataDesc, (string)param["empName"], (string)param["empIdNo"], (string)param["userId"]);
                    ret["data"] = JArray.FromObject(signResult);
                }
                else
                {
                    SignResult signResult = caDevice.SignatureAndTimestamp((string)param["data"], (string)param["dataPk"], (string)param["dataOwner"], (string)param["dataDesc"], (string)param["empName"], (string)param["empIdNo"], (string)param["userId"]);
                    ret["data"] = JObject.FromObject(signResult);
                }
            }
            catch (Exception ex)
            {
                ret["message"] = ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// 验证电子签名
        /// orginData: '原始数据',
        ///signData: '签名串'
        ///empName: '本次操作人姓名',    // 操作人姓名(可选)
        ///empIdNo: '本次操作人身份证',  // 操作人身份证(可选)
        ///userId: '用户编号'    // 用户编号? 还是第二个签名人?(可选)
        /// </summary>
        /// <param name="param">请求参数</param>
        /// <returns></returns>
        private JObject VerifySignature(JObject param)
        {
            // These are read before the try block, so the device call in the handler is the only
            // step whose errors are turned into "message".
            string orginData = (string)param["orginData"];
            string signData = (string)param["signData"];
            JObject ret = new JObject();
            ret["type"] = "fun";
            ret["fun"] = "VerifySignature";

            // Starting from false means a device exception is reported as a failed verification
            // with data false, alongside the error message.
            bool isOk = false;
            try
            {
                isOk = caDevice.VerifySignature(orginData, signData, (string)param["empName"], (string)param["empIdNo"], (string)param["userId"]);
            }
            catch (Exception ex)
            {
                ret["message"] = ex.Message;
            }

            // "data" is a JSON boolean here, not an object like in the signing handlers.
            ret["data"] = isOk;

            return ret;
        }

        /// <summary>
        /// 验证电子印章
        ///orginData: '原始数据',
        ///timestamp: '落款数据',
        ///empName: '本次操作人姓名',    // 操作人姓名(可选)
        ///empIdNo: '本次操作人身份证',  // 操作人身份证(可选)
        ///userId: '用户编号'    // 用户编号? 还是第二个签名人?(可选)
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private JObject VerifyTimestamp(JObject param)
        {
            string orginData = (string)param["orginData"];
            string timestamp = (string)param["timestamp"];
            JObject ret = new JObject();
            ret["type"] = "fun";
            ret["fun"] = "VerifyTimestamp";

            // The device returns text about the signer on success. It stays null when the call
            // throws, and the reply then has data null plus "message".
            string sigerInfo = null;
            try
            {
                sigerInfo = caDevice.VerifyTimestamp(orginData, timestamp, (string)param["empName"], (string)param["empIdNo"], (string)param["userId"]);
            }
            catch (Exception ex)
            {
                ret["message"] = ex.Message;
            }

            // "data" is written whether or not verification succeeded, so clients must check
            // "message" to tell a failure from a null result.
            ret["data"] = sigerInfo;

            return ret;
        }
    }
}
