/*
 * Serves handwritten-signature ("ca") requests from a WebSocket client against an HSDevice. Run
 * forwards type "fun" messages to ExecFun, which dispatches HandSign. HandSign calls
 * hsDevice.Finish() and defers the real work by half a second on a Windows Forms timer. The result
 * is therefore sent from the timer callback, not through ExecFun. HandSignInner chooses between a
 * modal preview form and a direct device call and packages the signature result as JSON.
 */
using Newtonsoft.Json.Linq;
using CNISClient.HS.HSInterface.Device;
using log4net;
using System;
using Fleck;
using System.Windows.Forms;

namespace CNISClient.Services
{
    public class HSService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(HSService));
        private HSDevice hsDevice;
        private IWebSocketConnection socket; //用于向Application发送socket消息
        public HSService(IWebSocketConnection socket, HSDevice hsDevice)
        {
            this.socket = socket;
            this.hsDevice = hsDevice;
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
                // HandSign always returns null, so the send block below is skipped for it; its
                // reply comes from its own timer handler.
                if ("HandSign".Equals(fun)) result = this.HandSign(param);
            }

            if (result != null && socket != null && socket.IsAvailable)
            {
                result["action"] = "ca";
                result["webapp_request_id"] = param["webapp_request_id"];
                string message = result.ToString();
                socket.Send(message);
                if (log.IsDebugEnabled) log.DebugFormat("发送消息, {0}", message);
            }
        }

        private JObject HandSign(JObject param)
        {
            hsDevice.Finish();
            // This is the Windows Forms timer, so Tick runs on the UI thread, which lets
            // HandSignInner open a modal form.
            Timer timer = new Timer();
            timer.Interval = 500;//delay finish(0.5) then open the viewer
            timer.Tick += (s, sa) =>
            {
                // Disabling first makes the timer fire once. ShowDialog below pumps messages, and
                // an enabled timer would tick again while the dialog is open.
                timer.Enabled = false;
                
                JObject res = this.HandSignInner(param);
                if (res != null && socket != null && socket.IsAvailable)
                {
                    res["action"] = "ca";
                    res["webapp_request_id"] = param["webapp_request_id"];
                    string message = res.ToString();
                    socket.Send(message);
                    if (log.IsDebugEnabled) log.DebugFormat("发送消息, {0}", message);
                }


            };
            timer.Enabled = true;
            return null;
        }
        private JObject HandSignInner(JObject param)
        {
            string data = (string)param["data"];//待签数据

            string signerName = (string)param["signerName"];
            string signerIdType = (string)param["signerIdType"];
            string signerIdNo = (string)param["signerIdNo"];
            string showType = (string)param["showType"];
            JObject showParams = (JObject)param["showParams"];

            //执行签名操作
            JObject result = new JObject();
            result["type"] = "fun";
            result["fun"] = "HandSign";
            
            try
            {
                // The viewer form is used only for showType "report" on a device that supports
                // preview; it receives the device, its screen position and the report parameters.
                // Every other case calls the device directly with empty values for the optional
                // arguments.
                if ("report".Equals(showType))
                {
                    //读取showParam
                    string reportUrl = null;
                    string dataUrl = null;
                    string reportType = null;
                    // Without showParams, the report URL, data URL and report type stay null and
                    // are passed that way to the form.
                    if (showParams != null)
                    {
                        reportUrl = (string)showParams["reportUrl"];
                        dataUrl= (string)showParams["dataUrl"];
                        reportType = (string)showParams["reportType"];
                    }

                    if (hsDevice.IsSupportHandSignPreview())
                    {
                        var p = hsDevice.GetHandSignScreenPos();
                        using (CNISClient.Forms.CA.HandSignViewerForm frm = new CNISClient.Forms.CA.HandSignViewerForm(this.hsDevice, p, data, signerName, signerIdType, signerIdNo, reportUrl, dataUrl, reportType))
                        {
                            frm.ShowDialog();
                            //推送返回数据
                            if (frm.SignResult != null) result["data"] = JObject.FromObject(frm.SignResult);
                        }
                    }
                    else
                    {
                        var ret = hsDevice.HandSign(data, "", "", "", signerName, signerIdType, signerIdNo,"",0, "","", "");
                        //推送返回数据
                        if (ret != null) result["data"] = JObject.FromObject(ret);
                    }
                }
                else
                {
                    var ret = hsDevice.HandSign(data, "", "", "", signerName, signerIdType, signerIdNo, "", 0, "", "", "");
                    //推送返回数据
                    if (ret != null) result["data"] = JObject.FromObject(ret);
                }
            }
            catch (Exception e)
            {
                // On an exception the reply carries the message and no data field. A null
                // SignResult or null ret yields a reply with neither data nor message.
                result["message"] = e.Message;
            }
            return result;
        }
    }
}
