using System.Threading;

namespace CNISClient.Forms.Loading {
    /// <summary>
    /// Shows at most one splash. It runs modal on its own STA background thread, so it keeps
    /// painting while the caller's thread is busy.
    /// </summary>
    class LoadingHelper {

        static readonly object syncLock = new object();

        static LoadingForm loadingForm = null;

        // Set once the splash is shown, so that its window exists and Invoke works on it.
        static readonly AutoResetEvent formShown = new AutoResetEvent(false);

        LoadingHelper() { }

        public static void Show() {
            Show(null);
        }
        public static void Show(string text) {
            lock (syncLock) {
                if (loadingForm != null) { return; }
                Thread t = new Thread(() => ShowForm(text)) { IsBackground = true };
                // Windows Forms windows need an STA thread.
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
                // Returns once the splash is shown, so a Hide right after finds it.
                formShown.WaitOne();
            }
        }

        private delegate void CloseDelegate();

        private static void ShowForm(string text) {
            if (loadingForm != null) {
                loadingForm.CloseOrder();
                loadingForm = null;
            }
            //LoadingForm initian UI must be in UI thread
            LoadingForm form = loadingForm = new LoadingForm(text);
            loadingForm.TopMost = true;
            loadingForm.Shown += (sender, e) => formShown.Set();
            // Application.Run runs this thread's message loop until the form closes; unlike
            // ShowDialog, it leaves the other threads' windows enabled under Mono. IsBackground
            // lets the process exit without waiting for it.
            System.Windows.Forms.Application.Run(loadingForm);
            // The user may have closed the splash itself; a later Show then opens a new one.
            lock (syncLock) {
                if (loadingForm == form) { loadingForm = null; }
            }
        }


        public static void Hide() {
            Thread.Sleep(50);
            if (loadingForm == null) {
                return;
            }
            lock (syncLock) {
                Thread.Sleep(50);
                if (loadingForm == null) {
                    return;
                }
                Thread.Sleep(50);
                // The form must be closed on the thread that created it.
                loadingForm.Invoke(new CloseDelegate(CloseFormInternal));
            }
        }

        private static void CloseFormInternal() {
            loadingForm.CloseOrder();
            loadingForm = null;
        }
    }
}
