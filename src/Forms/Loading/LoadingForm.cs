/*
 * A borderless, topmost splash window that shows a picture and a tip text. CloseOrder disposes it
 * from any thread, marshalling onto the form's own thread when needed.
 */
using System.Windows.Forms;

namespace CNISClient.Forms.Loading {
    public partial class LoadingForm : Form {

        public delegate void SetUISomeInfo();

        public LoadingForm(string text) {
            InitializeComponent();
            if (!string.IsNullOrWhiteSpace(text)) {
                this.lblTip.Text = text;
            }
        }

        /// <summary>
        /// Closing by the user disposes the form as well, so a later CloseOrder finds IsDisposed
        /// and does nothing.
        /// </summary>
        private void LoadingForm_FormClosing(object sender, FormClosingEventArgs e) {
            if (!IsDisposed) {
                this.Dispose(true);
            }
        }

        public void CloseOrder() {
            //INVOKE
            if (this.InvokeRequired) {
                SetUISomeInfo info = () => {

                    while (!IsHandleCreated) {
                        //do nothing.
                    }

                    if (IsDisposed) { return; }

                    if (!IsDisposed) {
                        Dispose();
                    }
                };
                Invoke(info);
            } else {
                //normal
                if (IsDisposed) { return; }
                if (!IsDisposed) {
                    Dispose();
                }
            }
        }
    }
}
