/*
 * Checks that the JSON built by JSONFormat carries the customer's card number and PIN in its
 * customer object, with and without a sub-wallet array.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace Paytm.Tests
{
    public class JSONFormatTests
    {
        [Fact]
        public void BodyCarriesTheCustomersPinAndCardNumber()
        {
            // The test expects the sixth argument back as cardNo and the seventh as pin.
            RequestBody requestBody = new RequestBody("RPOS7", "B200", "70", "9876543210", "Anil", "6071", "4402", "COUNTER-PC1", "RAVI", "WITHDRAW", "");

            // The loop applies the same assertions to both constructors.
            foreach (JSONFormat jSON in new[] { new JSONFormat(new JArray(), requestBody), new JSONFormat(requestBody) })
            {
                JObject customer = (JObject)JObject.Parse(jSON.JSONString())["customer"];
                Assert.Equal("4402", (string)customer["pin"]);
                Assert.Equal("6071", (string)customer["cardNo"]);
            }
        }
    }
}
