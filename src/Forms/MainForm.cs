/*
 * Main window whose lifetime bounds the WebSocket service: it is created and started when the form
 * loads and stopped after the form has closed.
 */
using CNISClient.Services;
using System;
using System.Threading;
using System.Windows.Forms;

namespace CNISClient.Forms
{
    /// <summary>
    /// 主窗口：打开时启动WS服务，关闭时停止
    /// </summary>
    public class MainForm : Form
    {
        private WebSocketService webSocketService;

        public MainForm()
        {
            this.Text = "CNISClient";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // 由UI线程的同步上下文执行各服务
            webSocketService = new WebSocketService(SynchronizationContext.Current);
            webSocketService.Run();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The field is set only in OnLoad, so this relies on the form having been loaded
            // before it closes.
            webSocketService.Stop();
            base.OnFormClosed(e);
        }
    }
}
