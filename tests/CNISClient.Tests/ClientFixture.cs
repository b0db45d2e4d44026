/*
 * Starts the program once for all tests in the "client" collection. MainForm runs on a background
 * STA thread with its own message loop, and the constructor waits up to 60 seconds for the form's
 * Shown event. After that it starts the Python report server and blocks until the server's first
 * stdout line. Tests then talk to the program only through Client WebSocket connections; Call
 * sends an optional config and then the request on one connection. UI helpers marshal work onto
 * MainForm's thread and poll there, and the reflection helpers reach private fields and methods of
 * forms and controls.
 */
using CNISClient.Forms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Authentication;
using System.Threading;
using System.Windows.Forms;
using WebSocketSharp;
using Xunit;

namespace CNISClient.Tests
{
    /// <summary>
    /// Starts the program as Program.Main does (MainForm on an STA thread, which runs
    /// WebSocketService) and the report server stand-in, once for all tests.
    /// </summary>
    public class ClientFixture : IDisposable
    {
        public const string ReportServer = "http://127.0.0.1:8090/files/";
        public static readonly string RepoDir = FindRepoDir();
        public MainForm MainForm;
        private Process reportServer;

        public ClientFixture()
        {
            // Logging is configured from log4net.config beside the test binaries before the form
            // starts.
            log4net.Config.XmlConfigurator.Configure(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config")));
            var shown = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                MainForm = new MainForm();
                // The handler is attached before Application.Run, so the Shown event cannot fire
                // unobserved.
                MainForm.Shown += (s, e) => shown.Set();
                Application.Run(MainForm);
            });
            // Windows Forms expects an STA thread. Marking the thread as background keeps it from
            // holding the test process open after the tests end.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(shown.WaitOne(TimeSpan.FromSeconds(60)), "MainForm did not start");
            // Output is redirected, and stderr is drained asynchronously. The blocking ReadLine
            // then holds the fixture until the server has printed a line, so no test requests
            // files before that.
            reportServer = Process.Start(new ProcessStartInfo("python3", Path.Combine(RepoDir, "stubs", "ReportServer", "report_server.py")) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            reportServer.BeginErrorReadLine();
            reportServer.StandardOutput.ReadLine();
        }

        /// <summary>
        /// Sends config (devices by the stand-in assembly) and then the request on one
        /// connection, so the config is in force, and returns the request's reply.
        /// </summary>
        public static JObject Call(JObject request, JObject config = null)
        {
            using (var client = new Client())
            {
                if (config != null) client.Send(config);
                client.Send(request);
                return client.Receive((string)request["fun"]);
            }
        }

        /// <summary>
        /// caInit and hsInit replace the default initParam JSON for the CA and HS devices; the CDSS
        /// device always gets a plain string.
        /// </summary>
        public static JObject Config(string caInit = null, string hsInit = null)
        {
            // updateUrl points at the report server's none.xml.
            var config = new JObject { ["action"] = "config", ["updateUrl"] = "http://127.0.0.1:8090/files/none.xml" };
            foreach (var device in new[] { "CA", "HS", "CDSS" })
            {
                config[device + "Device.assemblyName"] = "CNISClient.StubDevices";
                config[device + "Device.fullClassName"] = "CNISClient.StubDevices.Stub" + device + "Device";
            }
            config["CADevice.initParam"] = JObject.Parse(caInit ?? "{\"userId\":\"u01\",\"empName\":\"Li Lei\",\"empIdNo\":\"110101199001011234\"}");
            config["HSDevice.initParam"] = JObject.Parse(hsInit ?? "{\"preview\":false}");
            config["CDSSDevice.initParam"] = "cdss";
            return config;
        }

        /// <summary>
        /// Runs on the UI thread and returns the open form of type T, waiting for it to open.
        /// </summary>
        public T WaitForm<T>() where T : Form
        {
            // FirstOrDefault yields null until a form of type T is open, which WaitUntil treats as
            // keep waiting.
            return (T)WaitUntil(() => Application.OpenForms.OfType<T>().FirstOrDefault());
        }

        public object OnUi(Func<object> func)
        {
            // Control.Invoke runs func on the thread that owns MainForm, blocks until it finishes,
            // and returns its result.
            return MainForm.Invoke(func);
        }

        public object WaitUntil(Func<object> func, int seconds = 60)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
            {
                var value = OnUi(func);
                // Both null and a boxed false mean keep polling, every 200 ms. So a bool predicate
                // works, as does a lookup that returns null; any other value, even 0, ends the
                // wait and is returned.
                if (value != null && !false.Equals(value)) return value;
                Thread.Sleep(200);
            }
            throw new TimeoutException("Waited in vain");
        }

        public static object Field(object target, string name)
        {
            // Searches fields declared on the runtime type, public or not; a private field of a
            // base class is not found this way.
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static void Invoke(object target, string name, params object[] args)
        {
            // Matches only non-public instance methods, by the runtime types of args; with no args
            // it finds a parameterless method.
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);
        }

        public void Dispose()
        {
            // Closing MainForm on its own thread ends Application.Run on the STA thread.
            MainForm.Invoke(new Action(MainForm.Close));
            if (!reportServer.HasExited) reportServer.Kill();
        }

        private static string FindRepoDir()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
            return dir.FullName;
        }
    }

    /// <summary>
    /// A web app's connection: wss://127.0.0.1:33444 with the program's self-made certificate.
    /// </summary>
    public class Client : IDisposable
    {
        /// <summary>
        /// Static, so request ids stay unique across every Client in the run. The first id is 1,
        /// and Interlocked keeps ids distinct even if clients send from several threads.
        /// </summary>
        private static int nextId;
        private WebSocket socket = new WebSocket("wss://127.0.0.1:33444/");
        private BlockingCollection<JObject> messages = new BlockingCollection<JObject>();

        public Client()
        {
            socket.SslConfiguration.EnabledSslProtocols = SslProtocols.Tls12;
            // Every server certificate is accepted, since the program presents a self-made one.
            socket.SslConfiguration.ServerCertificateValidationCallback = (s, c, ch, e) => true;
            // Messages arrive on the socket library's thread and are queued here for Receive to
            // take on the test thread.
            socket.OnMessage += (s, e) => messages.Add(JObject.Parse(e.Data));
            socket.Connect();
        }

        /// <summary>
        /// Sends a message with a new request id, which is returned.
        /// </summary>
        public int Send(JObject message)
        {
            int id = Interlocked.Increment(ref nextId);
            message["webapp_request_id"] = id;
            socket.Send(message.ToString());
            return id;
        }

        /// <summary>
        /// The next message whose fun is the given one.
        /// </summary>
        public JObject Receive(string fun, int seconds = 60)
        {
            JObject message;
            // Messages with another fun are taken and dropped. The timeout applies to each wait,
            // so the total wait can exceed seconds while other messages keep arriving.
            while (messages.TryTake(out message, TimeSpan.FromSeconds(seconds)))
            {
                if (fun == (string)message["fun"]) return message;
            }
            throw new TimeoutException("No reply " + fun);
        }

        public void Dispose()
        {
            socket.Close();
        }
    }

    /// <summary>
    /// xUnit creates one ClientFixture for every class marked with this collection and runs those
    /// classes' tests one after another, not in parallel.
    /// </summary>
    [CollectionDefinition("client")]
    public class ClientCollection : ICollectionFixture<ClientFixture>
    {
    }
}
