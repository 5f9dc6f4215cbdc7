/*
 * Turns a RequestBody into the JSON payload posted to the service. The payload is a body object
 * holding a nested customer object plus bill, amount, machine, operator, transaction type and
 * refund fields. One constructor also adds the subWallet array. JSONString serializes body using
 * JToken's default indented formatting.
 */
using Newtonsoft.Json.Linq;

namespace Paytm
{
    public class JSONFormat
    {
        public JObject customer { get; set; }
        public JObject body { get; set; }
        /// <summary>
        /// subWallets is built by UserControl1.getRequestBody, one object per wallet with type and
        /// amount.
        /// </summary>
        public JSONFormat(JArray subWallets, RequestBody requestBody)
        {
            customer = new JObject();
            body = new JObject();

            // String fields that are null become JSON null values.
            customer["mobile"] = requestBody.mobileNumber;
            customer["name"] = requestBody.custName;
            customer["pin"] = requestBody.custpin;
            customer["cardNo"] = requestBody.custCardNo;
            body["customer"] = customer;
            body["subWallet"] = subWallets;
            body["billId"] = requestBody.billId;
            body["amount"] = requestBody.amount;
            body["machineName"] = requestBody.machineName;
            body["operatorName"] = requestBody.operatorName;
            body["transactionType"] = requestBody.transType;
            body["refundId"] = requestBody.refundId;
        }
        /// <summary>
        /// This overload omits the subWallet key entirely rather than sending an empty array.
        /// </summary>
        public JSONFormat(RequestBody requestBody)
        {
            customer = new JObject();
            body = new JObject();

            customer["mobile"] = requestBody.mobileNumber;
            customer["name"] = requestBody.custName;
            customer["pin"] = requestBody.custpin;
            customer["cardNo"] = requestBody.custCardNo;
            body["customer"] = customer;
            body["billId"] = requestBody.billId;
            body["amount"] = requestBody.amount;
            body["machineName"] = requestBody.machineName;
            body["operatorName"] = requestBody.operatorName;
            body["transactionType"] = requestBody.transType;
            body["refundId"] = requestBody.refundId;
        }

        public string JSONString()
        {
            return body.ToString();
        }
    }

}
