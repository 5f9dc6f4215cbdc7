/*
 * Gives PerformTransaction input that has only a product name and a PIN. It expects a failure
 * answer with a message, and a Paytm.log beside the assembly that shows the PIN as four asterisks,
 * never its digits.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Paytm.Tests
{
    public class PerformTransactionTests
    {
        [Fact]
        public void InputWithoutItsFieldsFailsAndLogsThePinMasked()
        {
            string logPath = Path.Combine(Path.GetDirectoryName(typeof(PaytmIntegrationClass).Assembly.Location), "Paytm.log");
            // Deleting the log first means the assertions see only what this call writes.
            File.Delete(logPath);
            string answer = new PaytmIntegrationClass().PerformTransaction("{\"ProductName\":\"RPOS7\",\"customer\":{\"pin\":\"80417\"}}");

            JObject result = JObject.Parse(answer);
            Assert.Equal("failure", (string)result["status"]);
            Assert.False(string.IsNullOrEmpty((string)result["message"]));
            string log = File.ReadAllText(logPath);
            // The space after the colon means the logged JSON must be indented.
            Assert.Contains("\"pin\": \"****\"", log);
            Assert.DoesNotContain("80417", log);
        }
    }
}
