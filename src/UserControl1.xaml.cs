/*
 * Content of the payment window. On construction it fetches the wallet list, fills the form and,
 * by transaction type, sets up either PAY mode, which needs an OTP, or ADD mode, which has no OTP.
 * Buttons and keys lead to DoOperation, which posts the form as JSON to a configured URL key and
 * stores the reply in result. It then closes the window, shows an error and restores the form, or
 * polls through CheckStatus while the reply has code 202. PaytmIntegrationClass reads result after
 * the window closes. failedCount and responseStatus are static and shared by all instances.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

namespace Paytm
{
    public partial class UserControl1 : System.Windows.Controls.UserControl
    {
        ApiClass apiclass;
        public JObject result { get; set; }
        public RequestBody requestBody { get; set; }
        private List<SubWallet> subwallet { get; set; }
        /// <summary>
        /// Either "PAY" or "ADD", set once in the constructor; it decides which keys submit and
        /// which URL key is posted.
        /// </summary>
        public string state;
        /// <summary>
        /// Counts polling rounds in CheckStatus; pay, Add and cancel reset it to 0 before each
        /// operation.
        /// </summary>
        public static int failedCount { get; set; }
        public static string responseStatus { get; set; }
        public UserControl1(RequestBody requestBody,string productname)
        {
            try
            {
                InitializeComponent();
                failedCount = 0;
                result = new JObject();
                this.requestBody = requestBody;
                apiclass = new ApiClass(this.requestBody,productname);
                subwallet = new List<SubWallet>();
                // The reply must hold a subWallets array. A failure object lacks one, so the loop
                // throws, the catch records an "[Initialize]" message, and the list, form fields
                // and mode are left unset.
                JObject response = (JObject)apiclass.getRequest("postGetWalletURL");
                foreach (var walletName in (JArray)response["subWallets"])
                {
                    SubWallet wallet = new SubWallet();
                    wallet.name = walletName.ToString();
                    // Each wallet is sent with amount "0" unless its price is changed through the
                    // list.
                    wallet.price = "0";
                    subwallet.Add(wallet);
                }
                ListWallet.ItemsSource = subwallet;
                textCustName.Text = requestBody.custName;
                textMobileNumber.Text = requestBody.mobileNumber;
                tbxAmt.Text = requestBody.amountFromPos;
                tbxOTP.Focusable = true;


                responseStatus = "RETRY";
                // The type is upper-cased, so "withdraw" in any case selects PAY; every other type
                // selects ADD and hides the OTP box. A null type throws into the catch.
                if (requestBody.transType.ToUpper()=="WITHDRAW")
                {
                    //redeem
                    btnPay.Visibility = Visibility.Visible;                   
                    state = "PAY";
                }
                else
                {
                    //accumulate
                    btnAdd.Visibility = Visibility.Visible;
                    tbxOTP.Visibility = Visibility.Hidden;
                    textOTP.Visibility = Visibility.Hidden;
                    state = "ADD";  //add
                }

            }
            catch (Exception e)
            {
                result["status"] = "failure";
                result["message"] = "[Initialize] "+ e.Message;
            }

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is attached to the whole window, so the shortcuts work wherever focus is
            // inside it.
            Window.GetWindow(this).KeyDown += HandleKeyPress;

        }
        private void HandleKeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F1 submits only in PAY and F2 only in ADD, while Enter submits in either mode.
            // Escape or F3 posts a cancel request.
            if (e.Key == Key.F1 || e.Key == Key.F2 || e.Key == Key.Return)
            {
                if (state == "PAY" && e.Key == Key.F2)
                {
                    System.Windows.MessageBox.Show("Add amount will work on sales return only.", "Payment", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                else if (state == "ADD" && e.Key == Key.F1)
                {
                    System.Windows.MessageBox.Show("Pay amount will work on sales only.", "Payment", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                string otp = "";
                if (state == "PAY")
                {
                    otp = tbxOTP.Text;
                    if (otp.Length == 0)
                    {
                        System.Windows.MessageBox.Show("Please enter the OTP.", "Payment", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                }


                if (state == "PAY")
                {
                    pay(otp);
                }
                else
                {
                    Add(otp);
                }
            }
            else if ((e.Key == Key.Escape || e.Key == Key.F3))
            {
                cancel();
            }
        }
        /// <summary>
        /// Rejects typed input that contains any non-digit character.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void btnPay_Click(object sender, RoutedEventArgs e)
        {
            string otp = tbxOTP.Text;
            if (otp.Length == 0)
            {
                System.Windows.MessageBox.Show("Please enter the OTP.", "Payment", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            pay(otp);
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            Add("");
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            cancel();            
        }
        /// <summary>
        /// Reads every SubWallet in the list and emits {type: name, amount: price}.
        /// </summary>
        private JArray getRequestBody()
        {
            JArray wallets = new JArray();
            foreach (var item in ListWallet.Items)
            {
                JObject wallet = new JObject();
                SubWallet actualItem = (SubWallet)item;
                wallet["type"] = actualItem.name;
                wallet["amount"] = actualItem.price;
                wallets.Add(wallet);
            }
            return wallets;
        }

        /// <summary>
        /// urlKey is a config key that ApiClass.getURL resolves to a path. The reply must contain a
        /// status object with code and success. A flat failure object makes indexing status throw,
        /// so the catch shows the message and restores the form. Outcomes: "200" with success
        /// "true" sets SUCCESS and closes; "200" with any other success shows the message and
        /// restores the form; "202" sets RETRY and polls; any other code sets FAILURE and closes.
        /// </summary>
        private void DoOperation(string urlKey,string otp)
        {
            try
            {
                gridPaymentWait.Visibility = Visibility.Visible;
                gridPayment.Visibility = Visibility.Hidden;
                gridShortcut.Visibility = Visibility.Hidden;
                // Lets the wait grid repaint before the blocking HTTP call.
                System.Windows.Forms.Application.DoEvents();
                JSONFormat jSON = new JSONFormat(getRequestBody(), requestBody);
                object response = apiclass.postRequest(jSON.JSONString(), urlKey,otp);
                result = (JObject)response;
                var status = result["status"];

                if (status["code"].ToString().ToLower() == "200")
                {
                    if (status["success"].ToString().ToLower() == "true")
                    {
                        responseStatus = "SUCCESS";
                        Window.GetWindow(this).Close();
                    }
                    else
                    {
                        responseStatus = "FAILURE";
                        System.Windows.MessageBox.Show(status["message"].ToString(), "Payment", MessageBoxButton.OK, MessageBoxImage.Warning);
                        gridPaymentWait.Visibility = Visibility.Hidden;
                        gridPayment.Visibility = Visibility.Visible;
                        gridShortcut.Visibility = Visibility.Visible;
                    }
                }
                else if (status["code"].ToString() == "202")
                {
                    responseStatus = "RETRY";
                    CheckStatus();
                }
                else
                {
                    responseStatus = "FAILURE";
                    Window.GetWindow(this).Close();
                }
            }
            catch (Exception e)
            {
                // This overwrites the reply's status object with a plain string.
                result["status"] = "failure";
                result["message"] = "[DoOperation] " + e.Message;
                System.Windows.MessageBox.Show(result["message"].ToString(), "Payment", MessageBoxButton.OK, MessageBoxImage.Warning);
                gridPaymentWait.Visibility = Visibility.Hidden;
                gridPayment.Visibility = Visibility.Visible;
                gridShortcut.Visibility = Visibility.Visible;
            }
        }
        private void pay(string OTP)
        {
            try
            {
                failedCount = 0;
                // Redeem posts the OTP the user typed.
                DoOperation("postRedeemAmtURL",OTP);
            }
            catch (Exception e)
            {
                result["status"] = "failure";
                result["message"] = "[Pay] " + e.Message;
            }
        }

        /// <summary>
        /// Each round waits about ten seconds (100 sleeps of 100 ms, with DoEvents keeping the
        /// window responsive), increments failedCount, and queries status again. A further 202
        /// reply nests another CheckStatus call. Starting from 0, the fourth wait raises the shared
        /// count to 4 and closes the window. Every outer loop then exits at its while test, so
        /// polling lasts about forty seconds in all.
        /// </summary>
        private void CheckStatus()
        {

            try
            {
                while (failedCount <= 3)
                {

                    for (int wait = 0; wait < 100; wait++)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(100);
                    }
                    failedCount++;
                    
                    if (failedCount >3)
                    {
                        Window.GetWindow(this).Close();
                        break;
                    }
                    else if(responseStatus!="RETRY")
                    {
                        break;
                    }
                    else
                    {
                        DoOperation("postGetSubWalletURL", "");
                    }
                }
            }
            catch (Exception e)
            {
                result["status"] = "failure";
                result["message"] = "[CheckStatus] " + e.Message;
            }
        }
        private void Add(string OTP)
        {
            try
            {
                failedCount = 0;
                DoOperation("postAddAmtURL",OTP);
            }
            catch (Exception e)
            {
                result["status"] = "failure";
                result["message"] = "[Add] " + e.Message;
            }
        }
        private void cancel()
        {

            try
            {
                failedCount = 0;
                // A cancel reply goes through the same outcomes as any other, so a 200 reply
                // without success leaves the window open.
                DoOperation("postCancelAmtURL","");
            }
            catch (Exception e)
            {
                result["status"] = "failure";
                result["message"] = "[Cancel] " + e.Message;
            }
        }

        /// <summary>
        /// Posts to the status URL and closes the window whatever the reply contains; result keeps
        /// the reply for the caller.
        /// </summary>
        private void check()
        {
            JSONFormat jSON = new JSONFormat(getRequestBody(), requestBody);
            object response = apiclass.postRequest(jSON.JSONString(), "postGetSubWalletURL","");
            result = (JObject)response;
            if (result.ToString().ToUpper().Contains("200"))
            {
                var window = Window.GetWindow(this);
                window.Close();
            }
            else
            {
                var window = Window.GetWindow(this);
                window.Close();
            }
        }

        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Application.DoEvents();
              check();
        }
    }



    /// <summary>
    /// One wallet row: name comes from the service's subWallets list, and price is sent as the
    /// amount for that wallet.
    /// </summary>
    public class SubWallet
    {
        public string name { get; set; }
        public string price { get; set; }
    }
}
