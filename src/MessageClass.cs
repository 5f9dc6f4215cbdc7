/*
 * Plain data holders. RequestParams carries the credentials and identifiers that ApiClass puts
 * into each query string. RequestBody carries the transaction and customer details taken from the
 * caller's JSON and shown in the payment window. Every value, amounts included, is a string.
 */
using Newtonsoft.Json.Linq;

namespace Paytm
{
    /// <summary>
    /// In the code here, FetchParamValues sets, and getURL reads, only serviceUserId, passCode,
    /// rootOrderNo, transType and skewCode.
    /// </summary>
    public class RequestParams
    {
        public string id { get; set; }
        public string serviceUserId { get; set; }
        public string passCode { get; set; }
        public string rootOrderNo { get; set; }
        public string transType { get; set; }
        public string outletId { get; set; }
        public string otp { get; set; }
        public string skewCode { get; set; }
    }
    

    public class RequestBody
    {
        public string productname { get; set; }
        public string billId { get; set; }
        public string amount { get; set; }
        public string amountFromPos { get; set; }
        public string mobileNumber { get; set; }
        public string custName { get; set; }
        public string custpin { get; set; }
        public string custCardNo { get; set; }
        public string machineName { get; set; }
        public string operatorName { get; set; }
        public string unpaidBalance { get; set; }
        public string message { get; set; }
        public string status { get; set; }
        public string transType { get; set; }
        public string refundId { get; set; }
        /// <summary>
        /// cardNo comes before pinno in the parameter list, and they map to custCardNo and custpin.
        /// amountFromPos copies amt at construction and fills the window's amount box.
        /// unpaidBalance always starts as "0".
        /// </summary>
        public RequestBody(string prdName, string billId, string amt, string mobNo, string name, string cardNo, string pinno,
            string macName, string oprName, string transtype, string refundId)
        {
            productname = prdName;
            this.billId = billId;
            amount = amt;
            amountFromPos = amount;
            mobileNumber = mobNo;
            custName = name;
            machineName = macName;
            operatorName = oprName;
            custCardNo = cardNo;
            custpin = pinno;
            transType = transtype;
            this.refundId = refundId;
            unpaidBalance = "0";
        }
    }
}
