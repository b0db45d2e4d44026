/*
 * Handles "app" requests that arrive over a WebSocket connection. Run passes only messages whose
 * type is "fun" to ExecFun. ExecFun dispatches by the "fun" name, which here is only Logout, and
 * sends the resulting JSON back on the same socket.
 */
using Newtonsoft.Json.Linq;
using log4net;

using System;
using Fleck;
using System.Windows.Forms;

namespace CNISClient.Services
{
    public class AppService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AppService));
        private IWebSocketConnection socket; //用于向Application发送socket消息
        public AppService(IWebSocketConnection socket)
        {
            this.socket = socket;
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
                if ("Logout".Equals(fun)) result = Logout(param);
            }

            // A reply goes out only when a handler produced a result and the socket is still
            // available, so an unknown fun name gets no reply. The echoed webapp_request_id lets
            // the sender match the reply to its request.
            if (result != null && socket != null && socket.IsAvailable)
            {
                result["action"] = "app";
                result["webapp_request_id"] = param["webapp_request_id"];
                string message = result.ToString();
                socket.Send(message);
                if (log.IsDebugEnabled) log.DebugFormat("发送消息, {0}", message);
            }
        }

        private JObject Logout(JObject param)
        {
            JObject result = new JObject();
            result["type"] = "fun";
            result["fun"] = "Logout";
            try
            {
                // If userInfo is missing, the cast yields null and the next line throws. The
                // request then ends in the catch, with data set to the string "false" and the
                // exception message.
                JObject userInfo = (JObject)param["userInfo"];
                log.Info("用户 "+ userInfo["nm"] + "(" + userInfo["empNo"] + ") 退出系统");
                //推送返回数据
                result["data"] =true;
            }
            catch (Exception e)
            {
                log.Error("处理退出发生异常", e);
                result["data"] = "false";
                result["message"] = e.Message;
            }
            return result;
        }
    }
}
