using System;
using System.Drawing;
using System.Windows.Forms;

namespace CNISClient.Controls {
    /// <summary>
    /// A TextBox that shows a grey italic hint while it is empty and unfocused.
    /// </summary>
    public class PlaceHolderTextBox : TextBox {

        public string PlaceHolderText {
            get { return _placeHolderText; }
            set {
                _placeHolderText = value;
                // Setting the hint shows it at once only if the box is empty.
                SetPlaceholder();
            }
        }

        private string _placeHolderText;
        private bool _isPlaceHolder = true;

        /// <summary>
        /// base.Text holds the hint while it is shown, so this returns empty then and callers never
        /// read the hint as input. Setting any text but the hint itself ends the hint, as typing does.
        /// </summary>
        public new string Text {
            get { return _isPlaceHolder ? string.Empty : base.Text; }
            set {
                if (value != PlaceHolderText) { RemovePlaceHolder(); }
                base.Text = value;
            }
        }

        public PlaceHolderTextBox() {
            this.GotFocus += new EventHandler(RemovePlaceHolder);
            this.LostFocus += new EventHandler(SetPlaceholder);
        }

        private void SetPlaceholder() {
            // The hint is filled only when there is no real text, so leaving focus keeps the
            // user's input.
            if (string.IsNullOrEmpty(base.Text)) {
                base.Text = PlaceHolderText;
                this.ForeColor = Color.Gray;
                this.Font = new Font(this.Font, FontStyle.Italic);

                _isPlaceHolder = true;
            }
        }

        private void RemovePlaceHolder() {
            if (_isPlaceHolder) {
                base.Text = "";
                this.ForeColor = SystemColors.WindowText;
                this.Font = new Font(this.Font, FontStyle.Regular);

                _isPlaceHolder = false;
            }
        }

        private void SetPlaceholder(object sender, EventArgs e) {
            SetPlaceholder();
        }

        private void RemovePlaceHolder(object sender, EventArgs e) {
            RemovePlaceHolder();
        }
    }
}
