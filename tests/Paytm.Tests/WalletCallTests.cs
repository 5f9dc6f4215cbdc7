using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using PaytmGateway;
using Xunit;

namespace Paytm.Tests
{
    // The window's calls, made through ApiClass and JSONFormat as UserControl1 makes them, against the wallet server stand-in.
    public class WalletCallTests : IDisposable
    {
        private HttpListener gateway;

        public WalletCallTests()
        {
            // This is reset for every test because pd is static and FailedShopLookupSendsNoRequest
            // sets it to null.
            PaytmIntegrationClass.pd = new payConnectDatalayer.payConnectDatalayer("RPOS7", false);
            gateway = Gateway.Start("http://localhost:5000/");
        }

        public void Dispose()
        {
            gateway.Close();
        }

        private static RequestBody sale(string billId, string transType)
        {
            // Only the bill id and the transaction type vary between tests; the sixth argument is
            // the card number and the seventh the PIN.
            return new RequestBody("RPOS7", billId, "70", "9876543210", "Anil", "6071", "4402", "COUNTER-PC1", "RAVI", transType, "");
        }

        private static JObject post(RequestBody requestBody, string urlKey, string otp)
        {
            JArray wallets = new JArray(new JObject { ["type"] = "Food", ["amount"] = "50" }, new JObject { ["type"] = "Gift", ["amount"] = "20" });
            JSONFormat jSON = new JSONFormat(wallets, requestBody);
            // Only the reply's status object, holding code, success and message, is returned.
            return (JObject)((JObject)new ApiClass(requestBody, "RPOS7").postRequest(jSON.JSONString(), urlKey, otp))["status"];
        }

        [Fact]
        public void WalletListNamesTheShopsSubWallets()
        {
            JObject response = (JObject)new ApiClass(sale("B100", "WITHDRAW"), "RPOS7").getRequest("postGetWalletURL");

            Assert.Equal(new[] { "Food", "Gift", "Fuel" }, ((JArray)response["subWallets"]).Select(i => i.ToString()));
        }

        [Fact]
        public void PayTakesTheRightOtpAndRefusesAWrongOne()
        {
            JObject paid = post(sale("B101", "WITHDRAW"), "postRedeemAmtURL", "4826");
            JObject refused = post(sale("B102", "WITHDRAW"), "postRedeemAmtURL", "1111");

            Assert.Equal("200", (string)paid["code"]);
            Assert.True((bool)paid["success"]);
            Assert.Equal("Bill B101 paid: Food 50, Gift 20", (string)paid["message"]);
            Assert.False((bool)refused["success"]);
            Assert.Equal("Invalid OTP", (string)refused["message"]);
        }

        [Fact]
        public void AddOnASalesReturn()
        {
            JObject added = post(sale("B103", "DEPOSIT"), "postAddAmtURL", "");

            Assert.True((bool)added["success"]);
            Assert.Equal("Bill B103 added: Food 50, Gift 20", (string)added["message"]);
        }

        [Fact]
        public void CancelIsAnsweredAsCancelled()
        {
            JObject cancelled = post(sale("B104", "WITHDRAW"), "postCancelAmtURL", "");

            Assert.True((bool)cancelled["success"]);
            Assert.Equal("Transaction cancelled", (string)cancelled["message"]);
        }

        [Fact]
        public void StatusAfterAPayAndForAnUnknownBill()
        {
            post(sale("B105", "WITHDRAW"), "postRedeemAmtURL", "4826");

            JObject known = post(sale("B105", "WITHDRAW"), "postGetSubWalletURL", "");
            JObject unknown = post(sale("B106", "WITHDRAW"), "postGetSubWalletURL", "");

            Assert.Equal("Bill B105 paid: Food 50, Gift 20", (string)known["message"]);
            Assert.Equal("202", (string)unknown["code"]);
        }

        [Fact]
        public void FailedShopLookupSendsNoRequest()
        {
            // With no datalayer, getRequest is expected to answer code 400 with a message tagged
            // [Get] rather than throw.
            PaytmIntegrationClass.pd = null;

            JObject response = (JObject)new ApiClass(sale("B108", "WITHDRAW"), "RPOS7").getRequest("postGetWalletURL");

            Assert.Equal("400", (string)response["code"]);
            Assert.StartsWith("[Get]", (string)response["message"]);
        }

        [Fact]
        public void ServerStoppedAnswersCode400()
        {
            // With no listener on the port, both calls are expected to return a 400 status tagged
            // with their method instead of throwing.
            gateway.Close();
            ApiClass apiclass = new ApiClass(sale("B107", "WITHDRAW"), "RPOS7");

            JObject got = (JObject)apiclass.getRequest("postGetWalletURL");
            JObject posted = (JObject)apiclass.postRequest(new JSONFormat(sale("B107", "WITHDRAW")).JSONString(), "postRedeemAmtURL", "4826");

            Assert.Equal("400", (string)got["code"]);
            Assert.StartsWith("[Get]", (string)got["message"]);
            Assert.Equal("400", (string)posted["code"]);
            Assert.StartsWith("[Post]", (string)posted["message"]);
        }
    }
}
