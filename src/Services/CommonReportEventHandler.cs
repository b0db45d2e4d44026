/*
 * Print event handler for a PDF report preview. Begin and Page only log. PrintEnd turns the page
 * data into a page-to-primary-keys map and sends it through ReportService.Send, so it carries the
 * original request id and arrives before the Preview reply. printedPages and primaryKeysOfPage
 * must be assigned before printing ends.
 */
using Newtonsoft.Json.Linq;
using log4net;

using System.Collections.Generic;
using System.Drawing.Printing;
using Fleck;

namespace CNISClient.Services
{
    /// <summary>
    /// 通用的报表事件处理程序：每次打印结束时，向Application发送打印的页码及页上的主键
    /// </summary>
    public class CommonReportEventHandler
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CommonReportEventHandler));
        private IWebSocketConnection socket; //用于向Application发送socket消息
        private JObject param;

        /// <summary>
        /// 每页（页码从1开始）上的主键，打印结束时由报表预览窗体赋值
        /// </summary>
        public Dictionary<int, List<string>> primaryKeysOfPage;

        /// <summary>
        /// 打印的页码（从1开始），打印结束时由报表预览窗体赋值
        /// </summary>
        public int[] printedPages;

        public CommonReportEventHandler(IWebSocketConnection socket, JObject param)
        {
            this.socket = socket;
            this.param = param;
        }

        public void Report_PrintBegin(object sender, PrintEventArgs e)
        {
            log.Info("开始打印报表：" + param["report"]);
        }

        public void Report_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (log.IsDebugEnabled) log.Debug("打印报表页：" + param["report"]);
        }

        public void Report_PrintEnd(object sender, PrintEventArgs e)
        {
            // 页码 -> { primaryKey: [主键] }
            JObject pages = new JObject();
            // Pages are reported in printedPages order, and a duplicate page number overwrites its
            // own entry.
            foreach (int page in printedPages)
            {
                JObject item = new JObject();
                // A page with no key list gets an empty array; e.g. printedPages {1,3} with keys
                // {1:["a"]} gives {"1":{"primaryKey":["a"]},"3":{"primaryKey":[]}}.
                item["primaryKey"] = new JArray(primaryKeysOfPage.ContainsKey(page) ? primaryKeysOfPage[page] : new List<string>());
                pages[page.ToString()] = item;
            }
            JObject result = new JObject();
            result["type"] = "fun";
            result["fun"] = "PrintEnd";
            result["data"] = pages;
            log.Info("打印报表结束：" + param["report"] + " " + pages.ToString(Newtonsoft.Json.Formatting.None));
            ReportService.Send(socket, result, param);
        }
    }
}
