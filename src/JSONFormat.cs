using Newtonsoft.Json.Linq;

namespace Paytm
{
    public class JSONFormat
    {
        public JObject obj1 { get; set; }
        public JObject obj2 { get; set; }
        public JSONFormat(JArray ja, RequestBody requestBody)
        {
            obj1 = new JObject();
            obj2 = new JObject();

            obj1["mobile"] = requestBody.mobileNumber;
            obj1["name"] = requestBody.custName;
            obj1["pin"] = requestBody.custpin;
            obj1["cardNo"] = requestBody.custCardNo;
            obj2["customer"] = obj1;
            obj2["subWallet"] = ja;
            obj2["billId"] = requestBody.billId;
            obj2["amount"] = requestBody.amount;
            obj2["machineName"] = requestBody.machineName;
            obj2["operatorName"] = requestBody.operatorName;
            obj2["transactionType"] = requestBody.transType;
            obj2["refundId"] = requestBody.refundId;
        }
        public JSONFormat(RequestBody requestBody)
        {
            obj1 = new JObject();
            obj2 = new JObject();

            obj1["mobile"] = requestBody.mobileNumber;
            obj1["name"] = requestBody.custName;
            obj1["pin"] = requestBody.custpin;
            obj1["cardNo"] = requestBody.custCardNo;
            obj2["customer"] = obj1;
            obj2["billId"] = requestBody.billId;
            obj2["amount"] = requestBody.amount;
            obj2["machineName"] = requestBody.machineName;
            obj2["operatorName"] = requestBody.operatorName;
            obj2["transactionType"] = requestBody.transType;
            obj2["refundId"] = requestBody.refundId;
        }

        public string JSONString()
        {
            return obj2.ToString();
        }
    }

}
