/*
 * Runs a secure WebSocket server on the loopback address that parses each incoming message as JSON
 * and hands the recognised "action" values to service objects. Run first checks that the root and
 * intermediate CA certificates are in the current user's stores, then loads or regenerates the
 * server certificate. It then reads the saved config, routes Fleck logging into log4net and starts
 * listening. Device loading and each service's Run are pushed onto the thread behind the given
 * SynchronizationContext with Send, so the socket callback waits for them. The "config" action
 * replaces and saves the shared Config, which the "ca", "hs" and "cdss" actions later read to pick
 * a device library, and Stop closes whatever devices the fields hold.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using CNISClient.CA.CAInterface.Device;
using CNISClient.CDSS.CDSSInterface.Device;
using CNISClient.HS.HSInterface.Device;
using Fleck;
using log4net;
using log4net.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PdfiumViewer;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;
using CNISClient.Utils;

namespace CNISClient.Services
{
    /// <summary>
    /// Holds one Fleck server and the most recently loaded CA, HS and CDSS device, which are shared
    /// by every connection.
    /// </summary>
    public class WebSocketService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(WebSocketService));
        /// <summary>
        /// Send blocks the calling socket thread until the work has run on this context, so a
        /// device field is set before the code after Send reads it. Post is used only for the error
        /// box, which is not waited for.
        /// </summary>
        private SynchronizationContext syncCtx;
        /// <summary>
        /// Holds the whole last "config" request, including its "action" key. It stays null until a
        /// config file is read or a config request arrives. The device cases read flat keys from
        /// it, such as "CADevice.assemblyName".
        /// </summary>
        public JObject Config { get; set; }
        /// <summary>
        /// Only a file name; GetConfigPath joins it to the directory of the running executable.
        /// </summary>
        private string configFile = "config.json";
        private WebSocketServer server;
        /// <summary>
        /// Each matching request replaces this field, and Stop closes whatever instance it holds at
        /// that time.
        /// </summary>
        CNISClient.CA.CAInterface.Device.CADevice caDevice = null;
        CNISClient.HS.HSInterface.Device.HSDevice hsDevice = null;
        CNISClient.CDSS.CDSSInterface.Device.CDSSDevice cdssDevice = null;
        string serverCertPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server.p12");
        /// <summary>
        /// One password from the app settings, used to open all three certificate files below.
        /// </summary>
        string serverCertPass = System.Configuration.ConfigurationManager.AppSettings["ServerCertPassword"];
        string caCertPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExampleRootCA.cer");
        string intermediateCaCertPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExampleIntermediateCA.p12");
        /// <summary>
        /// Used with FindBySubjectName, which matches any certificate whose subject name contains
        /// this text.
        /// </summary>
        string caCertCN = "ExampleRootCA";
        string intermediateCaCertCN = "Example Intermediate CA";
        public WebSocketService(SynchronizationContext syncCtx)
        {
            this.syncCtx = syncCtx;
        }
        /// <summary>
        /// The order matters: certificates, then config, then logging, then Start. The server needs
        /// a certificate before it starts, and message handlers read Config as soon as requests
        /// arrive.
        /// </summary>
        public void Run()
        {
            X509Certificate2 certificate = null;
            try
            {
                // 1. 安装证书
                var rootStore = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
                // Opened read-write because a missing CA certificate is added to the store in the
                // same step.
                rootStore.Open(OpenFlags.ReadWrite);
                // The last argument, false, means expired or untrusted matches still count as
                // present, so nothing is installed in that case.
                if (rootStore.Certificates.Find(X509FindType.FindBySubjectName, caCertCN, false).Count == 0)
                {
                    X509Certificate2 caCertificate = new X509Certificate2(caCertPath, serverCertPass);
                    rootStore.Add(caCertificate);
                }
                rootStore.Close();

                // The intermediate CA goes in the current user's CertificateAuthority store, not
                // the Root store, and is checked the same way.
                var intermediateStore = new X509Store(StoreName.CertificateAuthority, StoreLocation.CurrentUser);
                intermediateStore.Open(OpenFlags.ReadWrite);
                if (intermediateStore.Certificates.Find(X509FindType.FindBySubjectName, intermediateCaCertCN, false).Count == 0)
                {
                    X509Certificate2 intermediateCaCertificate = new X509Certificate2(intermediateCaCertPath, serverCertPass);
                    intermediateStore.Add(intermediateCaCertificate);
                }
                intermediateStore.Close();

                // 2. 读取服务端证书
                certificate = new X509Certificate2(serverCertPath, serverCertPass);
            }
            catch (Exception e)
            {
                // Any failure in the store steps or in reading server.p12 lands here and leaves
                // certificate null. The block below then regenerates the certificate, even if the
                // file exists.
                log.Error("加载证书server.p12发生异常", e);
            }
            // Regenerates when the certificate is missing or expires in under 60 days. For
            // example, 30 days left gives 30 < 60 and a new file, 90 days left keeps the file, and
            // an already expired one gives a negative count and is replaced.
            if (certificate == null || (certificate.NotAfter - DateTime.Now).TotalDays < 60)
            {
                // 生成服务端证书
                byte[] certBytes =  CertificateUtils.GenerateServerCertificate();
                // 保存服务端证书，即server.p12文件
                File.WriteAllBytes(serverCertPath, certBytes);
                // 再次读取
                certificate = new X509Certificate2(serverCertPath, serverCertPass);
            }

            log.InfoFormat("准备启动WS服务：{0}", "wss://127.0.0.1:33444");

            // Loaded after the certificate and before Start so the first request already sees the
            // saved settings.
            readConfFromDisk();

            // 设置日志
            var logger = LogManager.GetLogger(typeof(FleckLog));
            // Maps Fleck's levels onto the log4net logger; Info and any other level fall to the
            // default branch.
            FleckLog.LogAction = (level, message, ex) =>
            {
                switch (level)
                {
                    case LogLevel.Debug:
                        logger.Debug(message, ex);
                        break;
                    case LogLevel.Error:
                        logger.Error(message, ex);
                        break;
                    case LogLevel.Warn:
                        logger.Warn(message, ex);
                        break;
                    default:
                        logger.Info(message, ex);
                        break;
                }
            };
            // 设置日志级别
            FleckLog.Level = LogLevel.Warn;
            // 所有已连接的器户端
            var allSockets = new List<IWebSocketConnection>();
            // 启动WS服务，只在本机回环地址上监听（服务端证书也只签给127.0.0.1和localhost）
            server = new WebSocketServer("wss://127.0.0.1:33444", false);
            // Lets Fleck restart listening after a listener error instead of leaving the server
            // stopped.
            server.RestartAfterListenError = true;
            // Must be set before Start for the wss scheme to serve TLS.
            server.Certificate = certificate;
            // The lambda runs once for each new connection and attaches that connection's open,
            // close and message callbacks.
            server.Start(socket =>
            {
                // 连接成功回调
                socket.OnOpen = () =>
                {
                    Console.WriteLine("Open!");
                    // The list is locked because Fleck can raise open and close callbacks for
                    // different connections on different threads.
                    lock (allSockets) allSockets.Add(socket);
                };
                // 连接关闭回调
                socket.OnClose = () =>
                {
                    Console.WriteLine("Close!");
                    lock (allSockets) allSockets.Remove(socket);
                };
                // 接收到消息回调
                socket.OnMessage = e =>
                {
                    // Covers parsing and dispatch. Errors not handled inside a case are logged and
                    // shown in a message box, and the client gets no reply.
                    try
                    {
                        // 收到了WS服务推送的消息
                        log.InfoFormat("收到请求：{0}", e);
                        // Throws on text that is not a JSON object, which sends control to the
                        // outer catch.
                        JObject o = JObject.Parse(e);
                        // A missing "action" gives null, which falls to the default case.
                        string action = (string)o["action"];
                        switch (action)
                        {
                            case "config": // 设置层
                                {
                                    // The whole request becomes the new Config and is written to
                                    // disk at once. Later device requests on any connection see
                                    // these values.
                                    Config = o;
                                    // 保存配置
                                    writeConfToDisk();
                                    // 配置升级URL
                                    syncCtx.Send(state =>
                                    {
                                        // Runs on the context thread; Send makes the socket thread
                                        // wait until the updater call returns.
                                        AutoUpdaterDotNET.AutoUpdater.Start((string)Config["updateUrl"]);
                                    }, null);
                                }
                                break;
                            case "report":
                                {
                                    // The service is built here with the connection. Its Run
                                    // executes through ReportRun on the context thread, and the
                                    // message callback waits for it.
                                    var service = new ReportService(socket);
                                    syncCtx.Send(ReportRun, new { service = service, data = o });
                                }
                                break;
                            case "ca":
                                {
                                    try
                                    {
                                        // 加载CA类库
                                        string assemblyName = "", fullClassName = "", initParam = "";
                                        // Both the assembly and the class key must exist and be
                                        // non-blank; otherwise empty strings go to GetDevice. If
                                        // Config is still null, ContainsKey throws, and the catch
                                        // below replies with that message.
                                        if (Config.ContainsKey("CADevice.assemblyName") &&
                                            !string.IsNullOrWhiteSpace((string)Config["CADevice.assemblyName"])&&
                                            Config.ContainsKey("CADevice.fullClassName") &&
                                            !string.IsNullOrWhiteSpace((string)Config["CADevice.fullClassName"])) {
                                            assemblyName = (string)Config["CADevice.assemblyName"];
                                            fullClassName = (string)Config["CADevice.fullClassName"];
                                        }
                                        // ToString on the token gives the raw text for a string
                                        // value and JSON text for an object. For example,
                                        // {"port":1} is passed on as that JSON, not as a parsed
                                        // object.
                                        if (Config.ContainsKey("CADevice.initParam")&& Config["CADevice.initParam"]!=null) {
                                            initParam = Config["CADevice.initParam"].ToString();
                                        }
                                        
                                        if (log.IsDebugEnabled)
                                        {
                                            log.DebugFormat("准备加载CA设备: assemblyName={0}, fullClassName={1}", assemblyName, fullClassName);
                                        }
                                        syncCtx.Send(state =>
                                        {
                                            // The device is created on the context thread and
                                            // stored in the shared field, replacing any earlier
                                            // one.
                                            caDevice = CADeviceManager.GetDevice(assemblyName, fullClassName,initParam);
                                        }, null);
                                        // A null device is turned into an exception so it takes
                                        // the same error reply path as a load failure.
                                        if (caDevice == null)
                                        {
                                            throw new Exception(string.Format("加载CA设备失败, 请检查CA配置是否正确，assemblyName={0}，fullClassName={1}，initParam={2}", assemblyName, fullClassName, initParam));
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                        log.ErrorFormat("加载CA设备失败: {0}\n{1}", e1.Message, e1.StackTrace);
                                        // The reply is the request echoed back with "data" set to
                                        // null and the error text in "message".
                                        o["data"] = null;
                                        o["message"] = e1.Message;
                                        socket.Send(o.ToString());
                                        // Returns from the message callback, so no service is
                                        // built and the outer catch shows no message box.
                                        return;
                                    }
                                    // The service receives the device just loaded, read from the
                                    // field after Send has completed.
                                    var service = new CAService(socket, caDevice);
                                    syncCtx.Send(CARun, new { service = service, data = o });
                                }
                                break;
                            case "hs":
                                {
                                    try
                                    {
                                        // 加载HS类库
                                        string assemblyName = "", fullClassName = "", initParam = "";
                                        // Same rules as the CA case, using the "HSDevice." keys.
                                        if (Config.ContainsKey("HSDevice.assemblyName") &&
                                            !string.IsNullOrWhiteSpace((string)Config["HSDevice.assemblyName"])&&
                                            Config.ContainsKey("HSDevice.fullClassName") &&
                                            !string.IsNullOrWhiteSpace((string)Config["HSDevice.fullClassName"])) {
                                            assemblyName = (string)Config["HSDevice.assemblyName"];
                                            fullClassName = (string)Config["HSDevice.fullClassName"];
                                        }
                                        if (Config.ContainsKey("HSDevice.initParam") && Config["HSDevice.initParam"]!=null) {
                                            initParam = Config["HSDevice.initParam"].ToString();
                                        }
                                        if (log.IsDebugEnabled)
                                        {
                                            log.DebugFormat("准备加载手签设备: assemblyName={0}, fullClassName={1}", assemblyName, fullClassName);
                                        }
                                        syncCtx.Send(state =>
                                        {
                                            // Stored in the shared hsDevice field, which Stop
                                            // closes.
                                            hsDevice = HSDeviceManager.GetDevice(assemblyName, fullClassName,initParam);
                                        }, null);
                                        if (hsDevice == null)
                                        {
                                            throw new Exception(string.Format("加载手签设备失败, 请检查HS配置是否正确，assemblyName={0}，fullClassName={1}，initParam={2}", assemblyName, fullClassName, initParam));
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                        // Replies with the echoed request, null "data" and the
                                        // error text, then returns without building HSService.
                                        log.ErrorFormat("加载手签设备失败: {0}\n{1}", e1.Message, e1.StackTrace);
                                        o["data"] = null;
                                        o["message"] = e1.Message;
                                        socket.Send(o.ToString());
                                        return;
                                    }
                                    var service = new HSService(socket, hsDevice);
                                    syncCtx.Send(HSRun, new { service = service, data = o });
                                }
                                break;
                            case "cdss":
                                {
                                    try
                                    {
                                        // 加载CDSS类库
                                        String assemblyName = "", fullClassName = "", initParam = "";
                                        if (Config.ContainsKey("CDSSDevice.assemblyName") &&
                                            !string.IsNullOrWhiteSpace((string)Config["CDSSDevice.assemblyName"])&&
                                            Config.ContainsKey("CDSSDevice.fullClassName") &&
                                            !string.IsNullOrWhiteSpace((string)Config["CDSSDevice.fullClassName"]))
                                        {
                                            assemblyName = (string)Config["CDSSDevice.assemblyName"];
                                            fullClassName = (string)Config["CDSSDevice.fullClassName"];
                                            // Unlike the CA and HS cases, initParam is read only
                                            // when both names are set. A missing key gives null
                                            // here rather than an empty string.
                                            initParam = Config["CDSSDevice.initParam"]?.ToString();
                                        }
                                        if (log.IsDebugEnabled)
                                        {
                                            log.DebugFormat("准备加载临床决策支持设备: assemblyName={0}, fullClassName={1}", assemblyName, fullClassName);
                                        }
                                        syncCtx.Send(state =>
                                        {
                                            // Stored in the shared cdssDevice field, which Stop
                                            // closes.
                                            cdssDevice = CDSSDeviceManager.GetDevice(assemblyName, fullClassName, initParam);
                                        }, null);
                                        if (cdssDevice == null)
                                        {
                                            throw new Exception(string.Format("加载临床决策支持设备失败, 请检查CDSS配置是否正确，assemblyName={0}，fullClassName={1}，initParam={2}", assemblyName, fullClassName, initParam));
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                        // Replies with the echoed request, null "data" and the
                                        // error text, then returns without building CDSSService.
                                        log.ErrorFormat("加载临床决策支持设备失败: {0}\n{1}", e1.Message, e1.StackTrace);
                                        o["data"] = null;
                                        o["message"] = e1.Message;
                                        socket.Send(o.ToString());
                                        return;
                                    }
                                    var service = new CDSSService(socket, cdssDevice);
                                    syncCtx.Send(CDSSRun, new { service = service, data = o });
                                }
                                break;
                            case "sys":
                                {
                                    // Needs no device; only the connection and the request are
                                    // passed on.
                                    var service = new SysService(socket);
                                    syncCtx.Send(SysRun, new { service = service, data = o });
                                }
                                break;
                            case "app":
                                {
                                    // Needs no device, the same as the "sys" case.
                                    var service = new AppService(socket);
                                    syncCtx.Send(AppRun, new { service = service, data = o });
                                }
                                break;
                            // An unknown or missing action is ignored, and nothing is sent back.
                            default:
                                break;
                        }
                    }
                    catch (Exception e0)
                    {
                        // Post does not wait, so the socket thread is not held while the modal box
                        // is open.
                        log.ErrorFormat("处理WS信息失败: {0}\n{1}", e0.Message, e0.StackTrace);
                        syncCtx.Post(state =>
                        {
                            System.Windows.Forms.MessageBox.Show(e0.Message, "错误提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }, null);
                    }
                };
            });
            // Logged once Start has returned.
            log.Info("启动WS服务成功");
        }
        /// <summary>
        /// The server is disposed before the devices are closed, so new requests stop reaching the
        /// device cases first. A Stop before Run only closes devices, since server is still null.
        /// </summary>
        public void Stop()
        {
            if (server != null)
            {
                server.Dispose();
            }
            if (caDevice != null)
            {
                caDevice.Close();
            }
            if (hsDevice != null)
            {
                hsDevice.Close();
            }
            if (cdssDevice != null)
            {
                cdssDevice.Close();
            }
        }
        /**
         * 从硬盘读取配置文件
         */
        private void readConfFromDisk()
        {
            try
            {
                // With no file, Config keeps its current value, which is null at startup. A parse
                // error is logged and also leaves Config unchanged.
                if (System.IO.File.Exists(GetConfigPath()))
                {
                    this.Config = JObject.Parse(System.IO.File.ReadAllText(GetConfigPath()));
                }
            }
            catch (Exception e0)
            {
                log.Error("从硬盘读取配置发生异常", e0);
            }
        }
        /**
        * 将配置保存到硬盘
        */
        private void writeConfToDisk()
        {
            try
            {
                // A null Config is not written. Otherwise the file is overwritten with the JSON
                // text of the whole object.
                if (this.Config != null)
                {
                    System.IO.File.WriteAllText(GetConfigPath(), this.Config.ToString());
                }
            }
            catch (Exception e0)
            {
                log.Error("将配置写到磁盘发生异常", e0);
            }
        }

        /**
         * 获取配置文件路径
         */
        private string GetConfigPath()
        {
            // For example, an executable at C:\App\client.exe gives C:\App\config.json.
            return System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\" + this.configFile;
        }

        /// <summary>
        /// The state is an anonymous object built at the Send call. It is read through dynamic
        /// because anonymous types have no usable name, and the "as" casts give null if the member
        /// has another type.
        /// </summary>
        private void ReportRun(object state)
        {
            var service = ((dynamic)state).service as ReportService;
            service.Run(((dynamic)state).data as JObject);
        }
        /// <summary>
        /// Runs CAService with the request on the context thread, after the caDevice field has been
        /// set.
        /// </summary>
        private void CARun(object state)
        {
            var service = ((dynamic)state).service as CAService;
            service.Run(((dynamic)state).data as JObject);
        }
        /// <summary>
        /// Runs HSService with the request on the context thread, after the hsDevice field has been
        /// set.
        /// </summary>
        private void HSRun(object state)
        {
            var service = ((dynamic)state).service as HSService;
            service.Run(((dynamic)state).data as JObject);
        }
        /// <summary>
        /// Runs CDSSService with the request on the context thread, after the cdssDevice field has
        /// been set.
        /// </summary>
        private void CDSSRun(object state)
        {
            var service = ((dynamic)state).service as CDSSService;
            service.Run(((dynamic)state).data as JObject);
        }
        /// <summary>
        /// Same unpacking for the "sys" action, running SysService on the context thread.
        /// </summary>
        private void SysRun(object state)
        {
            var service = ((dynamic)state).service as SysService;
            service.Run(((dynamic)state).data as JObject);
        }
        /// <summary>
        /// Same unpacking for the "app" action, running AppService on the context thread.
        /// </summary>
        private void AppRun(object state)
        {
            var service = ((dynamic)state).service as AppService;
            service.Run(((dynamic)state).data as JObject);
        }
    }
}
