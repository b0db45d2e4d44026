/*
 * Bridges "cdss" WebSocket requests to a CDSSDevice supplied by the caller. Run accepts only type
 * "fun", and ExecFun dispatches the SwitchCDSSPage call. The reply, tagged with action "cdss" and
 * the caller's webapp_request_id, is sent back on the same connection if it is still available.
 */
using Newtonsoft.Json.Linq;
using CNISClient.CDSS.CDSSInterface.Device;
using log4net;

using System;
using Fleck;
using System.Windows.Forms;

namespace CNISClient.Services
{
    public class CDSSService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CDSSService));
        private CDSSDevice cdssDevice;
        private IWebSocketConnection socket; //用于向Application发送socket消息
        public CDSSService(IWebSocketConnection socket, CDSSDevice cdssDevice)
        {
            this.socket = socket;
            this.cdssDevice=cdssDevice;
        }

        /// <summary>
        /// 由WebSocketServer调用
        /// </summary>
        /// <param name="param"></param>
        internal void Run(JObject param)
        {
            var type = (string)param["type"];
            if ("fun".Equals(type))
            {
                ExecFun(param);
            }
        }

        /// <summary>
        /// 用于处理功能调用
        /// </summary>
        /// <param name="param"></param>
        private void ExecFun(JObject param)
        {
            JObject result = null;

            if (param["fun"] != null && !string.IsNullOrEmpty((string)param["fun"]))
            {
                string fun = (string)param["fun"];
                if ("SwitchCDSSPage".Equals(fun)) result = this.SwitchCDSSPage(param);
            }

            if (result != null && socket != null && socket.IsAvailable)
            {
                result["action"] = "cdss";
                result["webapp_request_id"] = param["webapp_request_id"];
                string message = result.ToString();
                socket.Send(message);
                if (log.IsDebugEnabled) log.DebugFormat("发送消息, {0}", message);
            }
        }

        private JObject SwitchCDSSPage(JObject param)
        {
            JObject result = new JObject();
            result["type"] = "fun";
            result["fun"] = "SwitchCDSSPage";

            JArray recordDataArr = new JArray();
            // recordData is normalized to an array: an array passes through and a single object
            // becomes a one-element array. A missing value or any other token type leaves the
            // array empty. For example, {"recordData":{"id":1}} reaches the device as [{"id":1}].
            if (param["recordData"] != null)
            {
                if (param["recordData"] is JArray)
                {
                    recordDataArr = (JArray)param["recordData"];
                }
                else if (param["recordData"] is JObject)
                {
                    recordDataArr.Add(param["recordData"]);
                }
            }

            try
            {
                // The casts of patientInfo and userInfo sit inside the try. A request where either
                // is not a JSON object is therefore reported back as data false with the exception
                // message, instead of escaping to ExecFun.
                cdssDevice.SwitchCDSSPage((string)param["pageSource"], (string)param["recordType"], (string)param["recordAction"], (JObject)param["patientInfo"], (JObject)param["userInfo"], recordDataArr);
                //推送返回数据
                result["data"] = true;
            }
            catch (Exception e)
            {
                result["data"] = false;
                result["message"] = e.Message;
                log.Error("调用CDSSService.SwitchCDSSPage发生异常", e);
            }
            return result;
        }

        

    }
}
