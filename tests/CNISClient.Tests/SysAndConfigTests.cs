/*
 * Checks system-level behaviour of the running client: saving the config together with the update
 * check, the listening address, the version reply, and how SwitchCDSSPage validates patientInfo.
 * The update test starts an HttpListener that answers exactly one request with version XML and
 * returns the requested path. It then sends a config that carries an updateUrl and a marker along
 * with a GetVersion call.
 */
using CNISClient.Forms;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace CNISClient.Tests
{
    [Collection("client")]
    public class SysAndConfigTests
    {
        [Fact]
        public void Config_is_saved_and_the_update_check_reads_its_xml()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8097/");
            listener.Start();
            try
            {
                var served = Task.Run(() =>
                {
                    var context = listener.GetContext();
                    byte[] xml = Encoding.UTF8.GetBytes("<item><version>0.9.0.0</version><url>http://127.0.0.1:8097/setup.exe</url></item>");
                    context.Response.OutputStream.Write(xml, 0, xml.Length);
                    context.Response.Close();
                    return context.Request.Url.AbsolutePath;
                });
                var config = ClientFixture.Config();
                config["updateUrl"] = "http://127.0.0.1:8097/update.xml";
                // A fresh GUID marker proves that config.json was written by this call rather than
                // left over from an earlier one.
                config["marker"] = Guid.NewGuid().ToString();
                ClientFixture.Call(new JObject { ["action"] = "sys", ["type"] = "fun", ["fun"] = "GetVersion" }, config);

                // Allows up to 30 s for the client to fetch the XML, and it must request exactly
                // /update.xml.
                Assert.True(served.Wait(TimeSpan.FromSeconds(30)), "the update XML was not read");
                Assert.Equal("/update.xml", served.Result);
                // config.json is read from the folder of the running process's main module.
                string configFile = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "config.json");
                Assert.Equal((string)config["marker"], (string)JObject.Parse(File.ReadAllText(configFile))["marker"]);
            }
            finally
            {
                // Stopping in finally frees the port even when an assert fails.
                listener.Stop();
            }
        }

        [Fact]
        public void Server_listens_on_the_loopback_address_only()
        {
            // Collects every active TCP listener on 33444; the distinct addresses must be exactly
            // the IPv4 loopback, so an any-address or IPv6 binding fails.
            var listeners = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Where(e => e.Port == 33444).ToList();
            Assert.Equal(new[] { IPAddress.Loopback }, listeners.Select(e => e.Address).Distinct());
        }

        [Fact]
        public void GetVersion_answers_the_program_version()
        {
            var reply = ClientFixture.Call(new JObject { ["action"] = "sys", ["type"] = "fun", ["fun"] = "GetVersion" });
            Assert.Equal("sys", (string)reply["action"]);
            // The expected version comes from MainForm's assembly.
            Assert.Equal(typeof(MainForm).Assembly.GetName().Version.ToString(), (string)reply["data"]);
        }

        [Fact]
        public void SwitchCDSSPage_replies_true_and_false_for_a_patientInfo_that_is_no_object()
        {
            var request = new JObject { ["action"] = "cdss", ["type"] = "fun", ["fun"] = "SwitchCDSSPage", ["pageSource"] = "nursing", ["recordType"] = "vitalSign", ["recordAction"] = "save",
                ["patientInfo"] = new JObject { ["patientId"] = "P001" }, ["recordData"] = new JObject { ["temperature"] = 36.5 } };
            // The first call also sends a config; an object patientInfo gives data true.
            var reply = ClientFixture.Call(request, ClientFixture.Config());
            Assert.Equal("cdss", (string)reply["action"]);
            Assert.True((bool)reply["data"]);

            // A plain string patientInfo must give data false with a non-empty message.
            request["patientInfo"] = "P001";
            reply = ClientFixture.Call(request);
            Assert.False((bool)reply["data"]);
            Assert.False(string.IsNullOrEmpty((string)reply["message"]));
        }
    }
}
