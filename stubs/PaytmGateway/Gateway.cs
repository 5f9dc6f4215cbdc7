// Stand-in for the Paytm wallet server that alertURL in PaytmIntegration.config names, which can't be had here.
// It checks the shop's values against gateway.json beside it, lists the sub-wallets, pays with the OTP, adds,
// cancels and answers a bill's status, each answer computed from the request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace PaytmGateway
{
    public class Gateway
    {
        static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://localhost:5000/";
            Start(prefix);
            Console.WriteLine("Paytm wallet server stand-in on " + prefix + "; Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix)
        {
            JObject settings = JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(Gateway).Assembly.Location), "gateway.json")));
            Dictionary<string, JObject> answers = new Dictionary<string, JObject>();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch
                    {
                        return;
                    }
                    JObject answer;
                    try
                    {
                        answer = Answer(context.Request, settings, answers);
                    }
                    catch (Exception e)
                    {
                        answer = Status("400", false, e.Message);
                    }
                    byte[] data = Encoding.UTF8.GetBytes(answer.ToString());
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static JObject Answer(HttpListenerRequest request, JObject settings, Dictionary<string, JObject> answers)
        {
            foreach (string key in new[] { "serviceUserId", "passCode", "rootOrderNo" })
            {
                if (request.QueryString[key] != (string)settings[key])
                {
                    return Status("401", false, "Unknown shop: " + key + " does not match");
                }
            }
            string call = request.HttpMethod + " " + request.Url.AbsolutePath.Trim('/');
            if (call == "GET wallets")
            {
                return new JObject(new JProperty("subWallets", settings["subWallets"]));
            }
            JObject body = JObject.Parse(new StreamReader(request.InputStream).ReadToEnd());
            string billId = (string)body["billId"];
            string amounts = string.Join(", ", (body["subWallet"] ?? new JArray()).Select(w => w["type"] + " " + w["amount"]));
            JObject answer;
            switch (call)
            {
                case "POST redeem":
                    answer = request.QueryString["otp"] == (string)settings["otp"]
                        ? Status("200", true, "Bill " + billId + " paid: " + amounts)
                        : Status("200", false, "Invalid OTP");
                    answers[billId] = answer;
                    return answer;
                case "POST add":
                    answer = Status("200", true, "Bill " + billId + " added: " + amounts);
                    answers[billId] = answer;
                    return answer;
                case "POST cancel":
                    return Status("200", true, "Transaction cancelled");
                case "POST status":
                    return answers.TryGetValue(billId, out answer) ? answer : Status("202", false, "Transaction pending");
            }
            return Status("404", false, "No such call: " + call);
        }

        static JObject Status(string code, bool success, string message)
        {
            return new JObject(new JProperty("status", new JObject(new JProperty("code", code), new JProperty("success", success), new JProperty("message", message))));
        }
    }
}
