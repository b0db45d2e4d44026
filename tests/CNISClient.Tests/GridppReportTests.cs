/*
 * Drives the Grid++ report preview and design windows through the running program. Each test sends
 * a report request over a Client, waits for the window on the UI thread, and reads private
 * controls by reflection. It then closes the window and only afterwards expects the reply to the
 * original request, since the reply arrives once the window is gone. Two tests skip the WebSocket:
 * one calls the designer's private query builder directly, and one exercises the loading notice's
 * static Show and Hide.
 */
using CNISClient.Forms.Loading;
using CNISClient.Forms.Report.Gridpp;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CNISClient.Tests
{
    [Collection("client")]
    public class GridppReportTests
    {
        /// <summary>
        /// Injected by xUnit; it is the single program instance shared by the whole collection.
        /// </summary>
        private readonly ClientFixture fixture;

        public GridppReportTests(ClientFixture fixture)
        {
            this.fixture = fixture;
        }

        private static JObject Preview(string buttons)
        {
            // buttons is a '|'-separated list of button names; both URLs point at files served by
            // the report server.
            return new JObject { ["action"] = "report", ["type"] = "fun", ["fun"] = "Preview", ["reportType"] = "gridpp", ["title"] = "Patients of W1", ["buttons"] = buttons,
                ["reportUrl"] = ClientFixture.ReportServer + "patients.grf", ["dataUrl"] = ClientFixture.ReportServer + "patients.xml" };
        }

        [Fact]
        public void Preview_loads_layout_and_data_from_the_server_and_shows_the_records()
        {
            using (var client = new Client())
            {
                client.Send(Preview("Refresh|+Print"));
                var form = fixture.WaitForm<GridppReportPreviewForm>();
                var viewer = ClientFixture.Field(form, "axGRPrintViewer1");
                // The message label is hidden once loading ends, so rows are counted only after
                // that.
                fixture.WaitUntil(() => !((Label)ClientFixture.Field(form, "lblMsg")).Visible);
                Assert.Equal("Patients of W1", fixture.OnUi(() => form.Text));
                // The records in patients.xml should give three rows in the viewer's grid.
                Assert.Equal(3, fixture.OnUi(() => ((DataGridView)ClientFixture.Field(viewer, "grid")).Rows.Count));
                fixture.OnUi(() => { form.Close(); return null; });
                Assert.True((bool)client.Receive("Preview")["data"]);
            }
        }

        [Fact]
        public void Preview_with_an_unknown_button_replies_false_with_a_message()
        {
            // An unknown button name makes the reply false, and its message names the unknown
            // button.
            var reply = ClientFixture.Call(Preview("Close|nosuch"));
            Assert.False((bool)reply["data"]);
            Assert.Contains("nosuch", (string)reply["message"]);
        }

        private GridppReportDesignForm Design(Client client)
        {
            string layout = File.ReadAllText(Path.Combine(ClientFixture.RepoDir, "stubs", "ReportServer", "files", "patients.grf"));
            // The layout travels as base64 of its UTF-8 text. requestId 5 must come back as
            // RequestId in the change message.
            client.Send(new JObject { ["action"] = "report", ["type"] = "fun", ["fun"] = "Design", ["reportId"] = "r1", ["reportName"] = "Patients", ["requestId"] = 5,
                ["reportContent"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(layout)) });
            return fixture.WaitForm<GridppReportDesignForm>();
        }

        /// <summary>
        /// Runs on the UI thread: edits the designer's private layout text box, then calls the
        /// parameterless private handler named by click, and returns the designer for later checks.
        /// </summary>
        private object Edit(GridppReportDesignForm form, string from, string to, string click)
        {
            return fixture.OnUi(() =>
            {
                var designer = ClientFixture.Field(form, "axGRDesigner1");
                var text = (TextBox)ClientFixture.Field(designer, "layoutText");
                text.Text = text.Text.Replace(from, to);
                ClientFixture.Invoke(designer, click);
                return designer;
            });
        }

        [Fact]
        public void Design_save_sends_the_changed_content_back()
        {
            using (var client = new Client())
            {
                var form = Design(client);
                Edit(form, "Title=Patients", "Title=Ward patients", "OnSaveClick");
                // Saving sends an OnReportChange message on the same connection, ahead of the
                // Design reply that follows the close.
                var change = client.Receive("OnReportChange");
                Assert.Equal("r1", (string)change["data"]["ReportId"]);
                Assert.Equal(5, (int)change["data"]["RequestId"]);
                Assert.Contains("Title=Ward patients", Encoding.UTF8.GetString(Convert.FromBase64String((string)change["data"]["ReportContent"])));
                fixture.OnUi(() => { form.Close(); return null; });
                Assert.True((bool)client.Receive("Design")["data"]);
            }
        }

        [Fact]
        public void Design_data_request_runs_the_query_with_its_parameter_and_loads_the_records()
        {
            using (var client = new Client())
            {
                var form = Design(client);
                // Switching the WARD parameter from W1 to W2 and previewing reruns the query,
                // which gives two rows instead of three.
                var designer = Edit(form, "Parameter.WARD=W1", "Parameter.WARD=W2", "OnPreviewClick");
                Assert.Equal(2, fixture.OnUi(() => ((DataGridView)ClientFixture.Field(designer, "grid")).Rows.Count));
                // The designer's changed flag is cleared before Close so the form closes with no
                // unsaved edits pending.
                fixture.OnUi(() => { ((Axgrdes6Lib.AxGRDesigner)designer).Dirty = false; form.Close(); return null; });
                Assert.True((bool)client.Receive("Design")["data"]);
            }
        }

        [Fact]
        public void Design_query_items_hold_the_master_and_the_detail_query_with_whole_parameter_names()
        {
            var report = new gregn6Lib.GridppReportClass();
            // WARD is a prefix of WARD_BED. The expected SQL proves whole-name substitution:
            // :WARD_BED becomes '02', not 'W1'_BED, which replacing :WARD first would give.
            report.LoadFromStr("QuerySQL=select count(*) N from patient where Ward = :WARD\nDetail.QuerySQL=select Name from patient where Ward = :WARD and Bed = :WARD_BED\nParameter.WARD=W1\nParameter.WARD_BED=02");
            var items = (List<ReportQueryItem>)fixture.OnUi(() =>
            {
                // The form is built and disposed on the UI thread; its private BuildFromSelfSQL is
                // called by reflection with the loaded report.
                using (var form = new GridppReportDesignForm("r2", "Patients", null, 6))
                {
                    return typeof(GridppReportDesignForm).GetMethod("BuildFromSelfSQL", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(gregn6Lib.GridppReport) }, null).Invoke(form, new object[] { report });
                }
            });
            Assert.Equal(new[] { "Master", "Detail" }, items.Select(i => i.recordsetName));
            // Parameter values are put in quotes, and the master query comes first.
            Assert.Equal("select count(*) N from patient where Ward = 'W1'", items[0].querySQL);
            Assert.Equal("select Name from patient where Ward = 'W1' and Bed = '02'", items[1].querySQL);
        }

        [Fact]
        public void Loading_notice_closes_on_a_Hide_right_after_Show_and_opens_again_after_the_user_closed_it()
        {
            // LoadingHelper is not public, so it is fetched by name from LoadingForm's assembly;
            // Show and Hide are parameterless static methods.
            var helper = typeof(LoadingForm).Assembly.GetType("CNISClient.Forms.Loading.LoadingHelper");
            Action<string> call = name => helper.GetMethod(name, Type.EmptyTypes).Invoke(null, null);
            Func<object> open = () => fixture.OnUi(() => Application.OpenForms.OfType<LoadingForm>().Count());
            Func<LoadingForm> current = () => (LoadingForm)helper.GetField("loadingForm", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

            // These are called from the test thread, not the UI thread. Two Shows and an immediate
            // Hide must leave no notice open after one second, so neither a pending nor a
            // duplicate form survives.
            call("Show");
            call("Show");
            call("Hide");
            Thread.Sleep(1000);
            Assert.Equal(0, open());

            call("Show");
            var form = current();
            // This simulates the user closing the notice. The helper's static field must return to
            // null before the next Show opens a fresh form, and Hide clears it at once.
            form.Invoke(new Action(form.Close));
            fixture.WaitUntil(() => current() == null, 10);
            call("Show");
            Assert.Equal(1, open());
            call("Hide");
            Assert.Null(current());
        }
    }
}
