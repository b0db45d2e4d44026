/*
 * Starts the Windows Forms client as one instance per executable path. Unhandled exceptions from
 * the UI thread, other threads and unobserved tasks go to log4net. If GetRunningInstance finds
 * another process running from the same file, Main exits. Otherwise it configures logging,
 * launches the optional monitor process and runs MainForm. The handlers are attached before that
 * check, so a failure during it still reaches them.
 */
using CNISClient.Forms;
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CNISClient
{
    static class Program
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Program));

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // 设置线程异常统一处理：捕获未处理异常，防止UI线程被终止而导致程序崩溃
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // With CatchException set above, UI-thread exceptions land here and are only logged,
            // so the message loop keeps running.
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            // A second copy launched from the same path takes the else branch and never creates a
            // window.
            if (Program.GetRunningInstance() == null)
            {
                // 读取log4net配置文件
                log4net.Config.XmlConfigurator.Configure(new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\log4net.config"));

                // 启动守护进程 CNISClientMoniter.exe
                string monitorPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CNISClientMoniter.exe");
                if (File.Exists(monitorPath))
                {
                    var existMonitor = Process.GetProcessesByName("CNISClientMoniter");
                    // The monitor starts only when its executable sits beside this one and no
                    // process of that name is running, so restarting the client does not spawn a
                    // second monitor.
                    if (existMonitor == null || existMonitor.Length == 0)
                    {
                        ProcessStartInfo monitorPsi = new ProcessStartInfo
                        {
                            FileName = monitorPath,
                            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                            UseShellExecute = true
                        };
                        try
                        {
                            Process.Start(monitorPsi);
                        }
                        catch (Exception ex)
                        {
                            log.Error("启动守护进程失败", ex);
                            // 守护进程可选，守护进程启动失败不阻塞主程序
                        }
                    }
                }

                // Both calls must run before any window is created, which is why they come before
                // new MainForm().
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainForm());
            }
            else
            {
                // Application.Exit() 会关闭所有 Form 并退出消息循环
                Application.Exit();
            }
        }

        private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            log.Error("发生未捕获异常：", e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            log.Error("发生未捕获异常：", (Exception)e.ExceptionObject);
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            log.Error("发生未捕获异常：", e.Exception);
        }

        public static Process GetRunningInstance()
        {
            Process currentProcess = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);
            foreach (Process process in processes)
            {
                // A match needs the same process name, a different ID and the same executable
                // path. Slashes in the assembly location become backslashes to match the module
                // path's form. Two copies of the exe in different folders therefore do not block
                // each other.
                if (process.Id != currentProcess.Id && Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == process.MainModule.FileName)
                {
                    return process;
                }
            }
            return null;
        }
    }
}
