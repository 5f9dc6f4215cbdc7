/*
 * Entry point that takes a JSON transaction request and returns a JSON string with status and
 * message. It builds a RequestBody, shows the payment window on a separate STA thread, waits for
 * the window to close, then turns the window's result into the reply. The static pd data layer is
 * created here and read by ApiClass when the window's control is built, so PerformTransaction must
 * run before any ApiClass exists. The waiting thread and the window thread share the static res
 * and Notclosed fields. Input and output are logged, with the customer pin masked.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using payConnectDatalayer;

namespace Paytm
{
    public  class PaytmIntegrationClass
    {
        public SQLModel sqlmodel;
        private static JObject res;
        private static JObject result;
        /// <summary>
        /// volatile makes the spin loop in PerformTransaction see the write from the window thread
        /// rather than a cached value.
        /// </summary>
        private static volatile bool Notclosed;
        public static payConnectDatalayer.payConnectDatalayer pd;

        public RequestBody requestBody { get; set; }
        public string r { get; set; }
        private String productname = "";
        /// <summary>
        /// These fields are static, so each new instance resets the state that all instances share.
        /// </summary>
        public PaytmIntegrationClass()
        {
            res = new JObject();
            result = new JObject();
            Notclosed = true;
        }

        public string PerformTransaction(string jsonIp)
        {
            try
            {
                // ProductName, billId, Amount, TransactionType, RefundId and customer with mobile,
                // cardNo, pin and name are required. A missing key makes SelectToken return null,
                // ToString then throws, and the catch below returns a failure reply.
                var input = JObject.Parse(jsonIp);
                // Only the deep copy is masked, so the real pin still reaches RequestBody.
                JObject loggedInput = (JObject)input.DeepClone();
                JObject loggedCustomer = loggedInput["customer"] as JObject;
                if (loggedCustomer != null && loggedCustomer["pin"] != null)
                {
                    loggedCustomer["pin"] = "****";
                }
                log(loggedInput.ToString());
                productname = input.SelectToken("ProductName").ToString();
                bool isClientOffline = false;
                try
                {
                    // The flag is optional; an absent or non-boolean value leaves it false.
                    isClientOffline = Convert.ToBoolean(input.SelectToken("isClientOffline").ToString());
                }
                catch { }
                pd = new payConnectDatalayer.payConnectDatalayer(productname, isClientOffline);
                string billId = input.SelectToken("billId").ToString();
                string amount = input.SelectToken("Amount").ToString();
                string transtype = input.SelectToken("TransactionType").ToString();
                string refundid = input.SelectToken("RefundId").ToString();
                
                var customer = input.SelectToken("customer");
                string mobile = customer["mobile"].ToString();
                string cardno = customer["cardNo"].ToString();
                string pin = customer["pin"].ToString();
                string name = customer["name"].ToString();
                
                string machineName = "";
                string operatorName = "";

                // clientdet is optional. If it, or either of its keys, is missing, both names are
                // read from the database instead, overwriting a machineName that may already have
                // been set.
                try
                {
                    var clientdet = input.SelectToken("clientdet");
                    //"clientdet":{"machineName":"SERVE","operatorName":"SYS"},
                    machineName = clientdet["machineName"].ToString();
                    operatorName = clientdet["operatorName"].ToString();
                }
                catch
                {
                    machineName = pd.getValueFromTbl("select cn_sys_name from counter_name where cn_ctr_code = 'SERVE'", pd.baseDbName);
                    operatorName= pd.getValueFromTbl("select TOP 1 mah_tran_user from med_aud_header order by  audit_rowid desc", pd.AudDbName);
                }

                requestBody = new RequestBody(productname, billId, amount, mobile, name, cardno, pin, machineName, operatorName, transtype,refundid);

                // A WPF window needs an STA thread, and the calling thread may not be one.
                System.Threading.Thread thread = new System.Threading.Thread(show);
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();

                // Spins without sleeping until show clears Notclosed after the window closes.
                do
                {

                } while (Notclosed);
                
                if (res != null)
                {
                    
                    // res normally holds the service reply, whose status object has success and
                    // message. If the control stored a flat failure object instead, status is a
                    // string, this cast throws, and the catch returns that object with the
                    // exception text as message.
                    JObject status = (JObject)res["status"];
                    if (status != null)
                    {
                        var message = status["message"];
                       
                        // A missing success key throws here and goes to the catch. A success reply
                        // whose message contains "transaction cancelled", in any case, is still
                        // reported as failure.
                        if (status["success"].ToString().ToUpper() == "TRUE")
                        {
                            if (message.ToString().ToUpper().Contains("TRANSACTION CANCELLED"))
                            {
                                result["status"] = "failure";
                            }
                            else
                            {
                                result["status"] = "success";
                            }
                        }
                        else
                        {
                            result["status"] = "failure";
                        }
                        result["message"] = message;
                    }
                    else
                    {
                        result["status"] = "failure";
                        result["message"] = "Transaction Cancelled.";
                    }
                   
                    log(result.ToString());

                    thread.Abort();
                    return result.ToString();
                }
                else
                {
                    result["status"] = "failure";
                    result["message"] = "Transaction Cancelled.";

                    log(result.ToString());
                    
                    thread.Abort();
                    return result.ToString();
                }

            }
            catch (Exception e)
            {
                // res may still hold the window's reply, so its other fields are returned
                // alongside the overwritten status and message.
                res["status"] = "failure";
                res["message"] = e.Message;

                log(res.ToString());
                return res.ToString();
            }
        }
       
        /// <summary>
        /// ShowDialog blocks until the window closes, whether UserControl1 closes it or the user
        /// does. res is copied before Notclosed is cleared because the waiting thread reads res as
        /// soon as the flag drops.
        /// </summary>
        public void show()
        {
            UserControl1 paymentControl = new UserControl1(requestBody, productname);
            var window = new System.Windows.Window
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                WindowStyle = WindowStyle.ToolWindow,
                Title = "EvveVo Paytm Wallet Payment",
                ResizeMode = ResizeMode.NoResize, // Prevent window resizing
                Height = 355,
                Width = 500,
                SizeToContent = SizeToContent.Manual,
                Content = paymentControl,
                Focusable = true
            };
            window.Activate();
            window.Focus();
            
            window.ShowDialog();
            res = paymentControl.result;
            Notclosed = false;
        }
        /// <summary>
        /// Logger errors are swallowed so that logging cannot interrupt a transaction.
        /// </summary>
        public void log(string msg)
        {
            try
            {
                var Logger = new clsLogs("Paytm");
                Logger.info(msg);
            }
            catch
            {
            }

        }
        
    }
}
