/*
 * Checks the "hs" HandSign call end to end through a live client. Each test first sends a config
 * whose hsInit string turns the preview on or off, then sends the HandSign request. The reply is
 * read back by function name and must carry action "ca", the request id that Send returned, and a
 * signData equal to the SHA-256 hex of the sent data.
 */
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace CNISClient.Tests
{
    [Collection("client")]
    public class HSServiceTests
    {
        /// <summary>
        /// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, so the 32-byte
        /// digest becomes a 64-character string that is compared directly with signData.
        /// </summary>
        private static string Sha256(string data)
        {
            using (var sha = SHA256.Create())
            {
                var hex = new StringBuilder();
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(data))) hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }

        [Fact]
        public void HandSign_signs_directly_without_preview()
        {
            using (var client = new Client())
            {
                // The config goes out before the HandSign request, so the preview is already off
                // when the request is handled.
                client.Send(ClientFixture.Config(hsInit: "{\"preview\":false}"));
                // Send returns the id that the reply must echo in webapp_request_id.
                int id = client.Send(new JObject { ["action"] = "hs", ["type"] = "fun", ["fun"] = "HandSign", ["data"] = "abc", ["signerName"] = "Li Lei", ["showType"] = "report" });
                var reply = client.Receive("HandSign");
                Assert.Equal("ca", (string)reply["action"]);
                Assert.Equal(id, (int)reply["webapp_request_id"]);
                Assert.Equal(Sha256("abc"), (string)reply["data"]["signData"]);
            }
        }

        [Fact]
        public void HandSign_with_preview_shows_the_report_and_signs()
        {
            using (var client = new Client())
            {
                // Preview is on here, with x and y offsets, and showParams points the preview at a
                // PDF on the report server.
                client.Send(ClientFixture.Config(hsInit: "{\"preview\":true,\"x\":40,\"y\":30}"));
                int id = client.Send(new JObject { ["action"] = "hs", ["type"] = "fun", ["fun"] = "HandSign", ["data"] = "record 7", ["signerName"] = "Li Lei", ["showType"] = "report",
                    ["showParams"] = new JObject { ["reportUrl"] = ClientFixture.ReportServer + "report.pdf", ["reportType"] = "pdf" } });
                var reply = client.Receive("HandSign");
                Assert.Equal("ca", (string)reply["action"]);
                Assert.Equal(id, (int)reply["webapp_request_id"]);
                Assert.Equal(Sha256("record 7"), (string)reply["data"]["signData"]);
                // With a preview, the reply must also carry a signature picture next to the hash.
                Assert.NotNull((string)reply["data"]["signPic"]);
            }
        }
    }
}
