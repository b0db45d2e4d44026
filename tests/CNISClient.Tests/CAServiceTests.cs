/*
 * Tests the ca action's functions through the running program, each call on its own connection
 * after a config that points the devices at the stub assembly. Signatures and timestamps are made
 * first and then verified, both against the data they were made for and against altered data, so
 * each test checks a make-then-verify round trip. The last two tests vary the config itself: a
 * changed initParam, and a CA device whose assembly name is removed.
 */
using Newtonsoft.Json.Linq;
using System;
using Xunit;

namespace CNISClient.Tests
{
    [Collection("client")]
    public class CAServiceTests
    {
        /// <summary>
        /// Extra fields are merged into the base request, and a fresh default Config is sent first,
        /// so every call starts from the same device setup whatever earlier tests configured.
        /// </summary>
        private static JObject Ca(string fun, JObject fields = null)
        {
            var request = new JObject { ["action"] = "ca", ["type"] = "fun", ["fun"] = fun };
            if (fields != null) request.Merge(fields);
            return ClientFixture.Call(request, ClientFixture.Config());
        }

        [Fact]
        public void Signature_verifies_for_its_data_and_not_for_altered_data()
        {
            var single = Ca("Signature", new JObject { ["data"] = "体温 36.5" });
            string signData = (string)single["data"]["signData"];
            Assert.Equal("ca", (string)single["action"]);

            // Array data with a dataPk gives one result per item, and the second item's signData
            // is verified against "b" further down.
            var batch = Ca("Signature", new JObject { ["data"] = new JArray("a", "b"), ["dataPk"] = "pk1" });
            Assert.Equal(2, ((JArray)batch["data"]).Count);

            // The same text verifies; changing one digit of it makes the same signData fail, so
            // the signature is bound to the exact data.
            Assert.True((bool)Ca("VerifySignature", new JObject { ["orginData"] = "体温 36.5", ["signData"] = signData })["data"]);
            Assert.False((bool)Ca("VerifySignature", new JObject { ["orginData"] = "体温 37.5", ["signData"] = signData })["data"]);
            Assert.True((bool)Ca("VerifySignature", new JObject { ["orginData"] = "b", ["signData"] = batch["data"][1]["signData"] })["data"]);
        }

        [Fact]
        public void Timestamp_verifies_for_its_data_only()
        {
            string timestamp = (string)Ca("Timestamp", new JObject { ["data"] = "record 1" })["data"]["timestamp"];
            // For the stamped data, the verify reply's data is text containing the configured
            // empName; for other data, it is null.
            Assert.Contains("Li Lei", (string)Ca("VerifyTimestamp", new JObject { ["orginData"] = "record 1", ["timestamp"] = timestamp })["data"]);
            Assert.Null((string)Ca("VerifyTimestamp", new JObject { ["orginData"] = "record 2", ["timestamp"] = timestamp })["data"]);
        }

        [Fact]
        public void SignatureAndTimestamp_gives_both_and_both_verify()
        {
            var result = Ca("SignatureAndTimestamp", new JObject { ["data"] = "record 3" })["data"];
            Assert.True((bool)Ca("VerifySignature", new JObject { ["orginData"] = "record 3", ["signData"] = result["signData"] })["data"]);
            Assert.NotNull((string)Ca("VerifyTimestamp", new JObject { ["orginData"] = "record 3", ["timestamp"] = result["timestamp"] })["data"]);
        }

        [Fact]
        public void GetUserPic_returns_bare_base64_of_the_seal()
        {
            string pic = (string)Ca("GetUserPic", new JObject { ["empName"] = "Li Lei" })["data"];
            Assert.DoesNotContain(",", pic);
            // A comma would mark a data-URL prefix, so its absence means bare base64; the decoded
            // bytes must start with 0x89.
            Assert.Equal(0x89, Convert.FromBase64String(pic)[0]);
        }

        [Fact]
        public void Device_is_kept_while_its_names_stay_the_same()
        {
            // The two configs differ only in initParam; the assembly and class names match. The
            // second reply still shows u01, so the device made for the first call is kept rather
            // than rebuilt from the new userId.
            var first = ClientFixture.Call(new JObject { ["action"] = "ca", ["type"] = "fun", ["fun"] = "StartLogin" }, ClientFixture.Config());
            var config = ClientFixture.Config("{\"userId\":\"u02\",\"empName\":\"Wang\"}");
            var second = ClientFixture.Call(new JObject { ["action"] = "ca", ["type"] = "fun", ["fun"] = "StartLogin" }, config);
            Assert.Equal("u01", (string)first["data"]["userId"]);
            Assert.Equal("u01", (string)second["data"]["userId"]);
        }

        [Fact]
        public void Without_a_configured_device_the_reply_has_no_data_and_a_message()
        {
            var config = ClientFixture.Config();
            // With no assembly name the CA device cannot be loaded. The reply must still carry a
            // data key holding JSON null, since reading Type from a missing key would throw.
            config.Remove("CADevice.assemblyName");
            var reply = ClientFixture.Call(new JObject { ["action"] = "ca", ["type"] = "fun", ["fun"] = "Signature", ["data"] = "abc" }, config);
            Assert.Equal(JTokenType.Null, reply["data"].Type);
            Assert.Contains("加载CA设备失败", (string)reply["message"]);
        }
    }
}
