/*
 * Sends the app action's Logout function over the program's WebSocket and checks the replies. With
 * userInfo, the reply echoes the action and the request id and carries true. Without userInfo, it
 * carries the text false and a non-empty message.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace CNISClient.Tests
{
    [Collection("client")]
    public class AppServiceTests
    {
        [Fact]
        public void Logout_replies_true_with_the_request_id()
        {
            using (var client = new Client())
            {
                int id = client.Send(new JObject { ["action"] = "app", ["type"] = "fun", ["fun"] = "Logout", ["userInfo"] = new JObject { ["nm"] = "Li Lei", ["empNo"] = "E01" } });
                var reply = client.Receive("Logout");
                Assert.Equal("app", (string)reply["action"]);
                Assert.Equal(id, (int)reply["webapp_request_id"]);
                Assert.True((bool)reply["data"]);
            }
        }

        [Fact]
        public void Logout_without_userInfo_replies_false_with_a_message()
        {
            var reply = ClientFixture.Call(new JObject { ["action"] = "app", ["type"] = "fun", ["fun"] = "Logout" });
            // Compared as a string: a JSON boolean false would read as "False" through this cast,
            // so the reply's data must be the lowercase text.
            Assert.Equal("false", (string)reply["data"]);
            Assert.False(string.IsNullOrEmpty((string)reply["message"]));
        }
    }
}
