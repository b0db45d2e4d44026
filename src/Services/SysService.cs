/*
 * Handles "sys" socket messages. Only type "fun" with fun "GetVersion" builds a reply; everything
 * else is dropped silently. The reply is sent directly with action "sys" and the caller's request
 * id, but only while the connection is still available.
 */
using Newtonsoft.Json.Linq;
using log4net;

using System;
using System.Reflection;
using Fleck;

namespace CNISClient.Services
{
    /// <summary>
    /// Handles "sys" socket messages. Only the GetVersion function gets a reply.
    /// </summary>
    public class SysService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SysService));
        private IWebSocketConnection socket; //用于向Application发送socket消息
        public SysService(IWebSocketConnection socket)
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
                if ("GetVersion".Equals(fun)) result = GetVersion(param);
            }

            // Same send conditions as ReportService.Send, inlined here with action "sys".
            if (result != null && socket != null && socket.IsAvailable)
            {
                result["action"] = "sys";
                result["webapp_request_id"] = param["webapp_request_id"];
                string message = result.ToString();
                socket.Send(message);
                if (log.IsDebugEnabled) log.DebugFormat("发送消息, {0}", message);
            }
        }

        /// <summary>
        /// 程序版本，即升级检查比较的版本
        /// </summary>
        private JObject GetVersion(JObject param)
        {
            JObject result = new JObject();
            result["type"] = "fun";
            result["fun"] = "GetVersion";
            result["data"] = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            return result;
        }
    }
}
