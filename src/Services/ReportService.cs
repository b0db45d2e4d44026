/*
 * Dispatches "report" socket messages of type "fun" to Preview or Design. Each opens a modal
 * window and builds its reply only after the window closes, and ExecFun then sends that reply
 * through Send. Send stamps the action and the caller's request id. It is also used by
 * CommonReportEventHandler for PrintEnd and by the Design callback for each save, so those interim
 * messages share the request id and reach the application before the final reply. Failures inside
 * either function become data false with the exception message, not an unanswered request.
 */
using CNISClient.Forms.Report.Common;
using CNISClient.Forms.Report.Gridpp;
using Newtonsoft.Json.Linq;
using log4net;

using System;
using Fleck;

namespace CNISClient.Services
{
    /// <summary>
    /// Handles "report" socket messages: Preview (reportType "pdf" or "gridpp") and Design. Each
    /// gets its reply when its window closes.
    /// </summary>
    public class ReportService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ReportService));
        private IWebSocketConnection socket; //用于向Application发送socket消息
        public ReportService(IWebSocketConnection socket)
        {
            this.socket = socket;
        }

        /// <summary>
        /// 由WebSocketServer调用
        /// </summary>
        /// <param name="param"></param>
        internal void Run(JObject param)
        {
            // Messages whose type is not "fun" are dropped without a reply.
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

            // A missing, empty or unknown fun leaves result null, which Send then ignores, so the
            // application gets no answer.
            if (param["fun"] != null && !string.IsNullOrEmpty((string)param["fun"]))
            {
                string fun = (string)param["fun"];
                if ("Preview".Equals(fun)) result = Preview(param);
                else if ("Design".Equals(fun)) result = Design(param);
            }

            Send(socket, result, param);
        }

        /// <summary>
        /// 向Application发送报表消息，带上请求ID
        /// </summary>
        internal static void Send(IWebSocketConnection socket, JObject result, JObject param)
        {
            // Drops the message when there is nothing to send, or when the connection is gone, for
            // example if the application disconnected while a modal window was open.
            if (result != null && socket != null && socket.IsAvailable)
            {
                result["action"] = "report";
                result["webapp_request_id"] = param["webapp_request_id"];
                string message = result.ToString();
                socket.Send(message);
                if (log.IsDebugEnabled) log.DebugFormat("发送消息, {0}", message);
            }
        }

        /// <summary>
        /// 预览报表，窗口关闭后返回
        /// </summary>
        private JObject Preview(JObject param)
        {
            JObject result = new JObject();
            result["type"] = "fun";
            result["fun"] = "Preview";
            try
            {
                string reportType = (string)param["reportType"];
                if ("pdf".Equals(reportType))
                {
                    // The event handler gets the same socket and request so its PrintEnd message
                    // can be matched to this Preview call.
                    using (ReportPreviewForm form = new ReportPreviewForm(param, new CommonReportEventHandler(socket, param)))
                    {
                        // ShowDialog blocks this handler until the window closes, so the Preview
                        // reply always comes after any PrintEnd.
                        form.ShowDialog();
                    }
                }
                else if ("gridpp".Equals(reportType))
                {
                    using (GridppReportPreviewForm form = new GridppReportPreviewForm((string)param["reportUrl"], (string)param["dataUrl"]))
                    {
                        form.CustomUI(param);
                        form.ShowDialog();
                    }
                }
                else
                {
                    // Caught just below, so an unknown reportType is answered with data false and
                    // this message.
                    throw new Exception("未知的报表类型：" + reportType);
                }
                // True only means the window opened and closed without an exception; whether
                // anything was printed is reported by PrintEnd.
                result["data"] = true;
            }
            catch (Exception e)
            {
                log.Error("预览报表发生异常", e);
                result["data"] = false;
                result["message"] = e.Message;
            }
            return result;
        }

        /// <summary>
        /// 设计报表，每次保存都把报表内容发回Application，窗口关闭后返回
        /// </summary>
        private JObject Design(JObject param)
        {
            JObject result = new JObject();
            result["type"] = "fun";
            result["fun"] = "Design";
            try
            {
                // A missing requestId becomes 0; a value that cannot convert to int throws here
                // and is answered as a failure.
                using (GridppReportDesignForm form = new GridppReportDesignForm((string)param["reportId"], (string)param["reportName"], (string)param["reportContent"], (int?)param["requestId"] ?? 0))
                {
                    form.OnReportChange += (sender, e) =>
                    {
                        JObject change = new JObject();
                        change["type"] = "fun";
                        change["fun"] = "OnReportChange";
                        // The event args are serialised by their public members into the message
                        // data.
                        change["data"] = JObject.FromObject(e);
                        // Sent at once on each change, while the designer is still open, ahead of
                        // the final Design reply.
                        Send(socket, change, param);
                    };
                    form.ShowDialog();
                }
                result["data"] = true;
            }
            catch (Exception e)
            {
                log.Error("设计报表发生异常", e);
                result["data"] = false;
                result["message"] = e.Message;
            }
            return result;
        }
    }
}
