/*
 * Drives the pdf Preview call through a live client and reaches into the ReportPreviewForm's
 * private controls and handlers through ClientFixture.Field and Invoke. xUnit injects the shared
 * fixture, and tests in the "client" collection run one after another. A test sends a request,
 * waits for the form, polls until the document has loaded, and then checks the page shown, the
 * print settings, the printed file and the PrintEnd reply. It closes the form at the end because
 * the Preview reply arrives only after that.
 */
using CNISClient.Controls;
using CNISClient.Forms.Report.Common;
using Newtonsoft.Json.Linq;
using PdfiumViewer;
using System;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CNISClient.Tests
{
    [Collection("client")]
    public class PdfReportTests
    {
        private readonly ClientFixture fixture;

        public PdfReportTests(ClientFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Builds a pdf Preview request with a 210 by 297 paper size; callers add locationKeyword
        /// or locationPage, or replace reportType.
        /// </summary>
        private static JObject Preview(string report)
        {
            return new JObject { ["action"] = "report", ["type"] = "fun", ["fun"] = "Preview", ["reportType"] = "pdf", ["report"] = report, ["PaperWidth"] = 210, ["PaperLength"] = 297 };
        }

        [Fact]
        public void Preview_opens_on_the_keyword_page_and_prints_the_chosen_pages_with_their_keys()
        {
            using (var client = new Client())
            {
                var request = Preview(ClientFixture.ReportServer + "report.pdf");
                request["locationKeyword"] = "Discharge summary";
                client.Send(request);
                var form = fixture.WaitForm<ReportPreviewForm>();
                var viewer = (PdfViewer)ClientFixture.Field(form, "pdfViewer");
                // The page is read only once the viewer holds a document and the total-page label
                // shows 3.
                fixture.WaitUntil(() => viewer.Document != null && ((Label)ClientFixture.Field(form, "lblTotalPage")).Text == "3");
                // Renderer.Page is zero-based, so 2 means the keyword was found on the third page.
                Assert.Equal(2, fixture.OnUi(() => viewer.Renderer.Page));

                // Snapshots the files in $HOME/PDF with their write times so that a new or
                // rewritten PDF can be told apart after printing.
                string outDir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
                Directory.CreateDirectory(outDir);
                var before = Directory.GetFiles(outDir).ToDictionary(f => f, f => File.GetLastWriteTime(f));
                Duplex duplex = Duplex.Default;
                // Captures the PrintDocument's duplex setting when printing begins, which lets the
                // combo box choice be checked.
                form.OnPrintBegin += (s, e) => duplex = ((PrintDocument)s).PrinterSettings.Duplex;
                // Every control change and the direct btnPrint_Click call run on the UI thread;
                // the Assert on Text confirms that the placeholder box kept "1,3".
                fixture.OnUi(() =>
                {
                    ((RadioButton)ClientFixture.Field(form, "rdAppointPage")).Checked = true;
                    ((ComboBox)ClientFixture.Field(form, "cmbDuplex")).SelectedIndex = 1;
                    var pages = (PlaceHolderTextBox)ClientFixture.Field(form, "txtAppointPage");
                    pages.Text = "1,3";
                    Assert.Equal("1,3", pages.Text);
                    ClientFixture.Invoke(form, "btnPrint_Click", form, EventArgs.Empty);
                    return null;
                });
                // Duplex combo index 1 must map to Horizontal.
                Assert.Equal(Duplex.Horizontal, duplex);

                var printEnd = client.Receive("PrintEnd");
                // PrintEnd data is keyed by the printed page numbers in order, and each page
                // carries its own primaryKey array.
                Assert.Equal(new[] { "1", "3" }, ((JObject)printEnd["data"]).Properties().Select(p => p.Name));
                Assert.Equal(new[] { "A001" }, printEnd["data"]["1"]["primaryKey"].ToObject<string[]>());
                Assert.Equal(new[] { "C003", "C004" }, printEnd["data"]["3"]["primaryKey"].ToObject<string[]>());

                string printed = null;
                // Polls every 200 ms for up to 150 tries, about 30 s, for a PDF that is new or
                // whose write time changed.
                for (int i = 0; i < 150 && printed == null; i++)
                {
                    Thread.Sleep(200);
                    printed = Directory.GetFiles(outDir, "*.pdf").FirstOrDefault(f => !before.ContainsKey(f) || before[f] != File.GetLastWriteTime(f));
                }
                Assert.NotNull(printed);
                // Waits a second before loading so the file has time to be fully written.
                Thread.Sleep(1000);
                using (var document = PdfDocument.Load(printed))
                {
                    // Two pages: page 1 and page 3 of the report.
                    Assert.Equal(2, document.PageCount);
                }

                fixture.OnUi(() => { form.Close(); return null; });
                // Closing the form triggers the Preview reply with data true.
                Assert.True((bool)client.Receive("Preview")["data"]);
            }
        }

        [Fact]
        public void Preview_clamps_a_page_past_the_end_to_the_last_page()
        {
            using (var client = new Client())
            {
                var request = Preview(ClientFixture.ReportServer + "report.pdf");
                // Page 9 is past the end of the three-page report; the expected Page 2 is the last
                // zero-based index.
                request["locationPage"] = 9;
                client.Send(request);
                var form = fixture.WaitForm<ReportPreviewForm>();
                var viewer = (PdfViewer)ClientFixture.Field(form, "pdfViewer");
                fixture.WaitUntil(() => viewer.Document != null && ((Label)ClientFixture.Field(form, "lblTotalPage")).Text == "3");
                Assert.Equal(2, fixture.OnUi(() => viewer.Renderer.Page));
                fixture.OnUi(() => { form.Close(); return null; });
                client.Receive("Preview");
            }
        }

        [Fact]
        public void Preview_of_an_unknown_report_type_replies_false_with_a_message()
        {
            // Sent as a single call with no preview form; an unknown type must get data false and
            // a message that names the type.
            var request = Preview("report.xls");
            request["reportType"] = "xls";
            var reply = ClientFixture.Call(request);
            Assert.False((bool)reply["data"]);
            Assert.Contains("xls", (string)reply["message"]);
        }

        [Fact]
        public void Preview_of_a_missing_file_shows_the_failure_text()
        {
            using (var client = new Client())
            {
                // The path does not exist, yet the form still opens, shows the fixed failure text
                // in lblMsg, and a Preview reply still follows once the form is closed.
                client.Send(Preview("/no/such/report.pdf"));
                var form = fixture.WaitForm<ReportPreviewForm>();
                var message = (Label)ClientFixture.Field(form, "lblMsg");
                fixture.WaitUntil(() => message.Text == "未能正确加载报表数据");
                fixture.OnUi(() => { form.Close(); return null; });
                Assert.Equal("Preview", (string)client.Receive("Preview")["fun"]);
            }
        }
    }
}
