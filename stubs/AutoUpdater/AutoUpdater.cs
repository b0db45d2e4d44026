// Stand-in for Autoupdater.NET (not served here): the one member CNISClient calls. Start reads
// the update XML at the URL (<item><version>1.2.0.0</version><url>...</url></item>), compares the
// version with the running program's and, when it is newer, asks the user and opens the url.
using log4net;
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AutoUpdater));

        /// <summary>
        /// Checks for an update in the background. A URL that cannot be read is logged.
        /// </summary>
        public static void Start(string appCast)
        {
            Version installed = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                    {
                        doc.LoadXml(client.DownloadString(appCast));
                    }
                    Version version = new Version(doc.SelectSingleNode("item/version").InnerText.Trim());
                    string url = doc.SelectSingleNode("item/url").InnerText.Trim();
                    log.InfoFormat("Update check: installed {0}, available {1}", installed, version);
                    if (version > installed && MessageBox.Show(string.Format("There is a new version {0} available (installed {1}). Download it now?", version, installed),
                        "Update available", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                    {
                        Process.Start(url);
                    }
                }
                catch (Exception e)
                {
                    log.Error("Update check failed, url=" + appCast, e);
                }
            });
        }
    }
}
