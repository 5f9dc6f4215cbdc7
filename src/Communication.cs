/*
 * Sends HTTP GET or POST requests with HttpWebRequest, accepting gzip or deflate replies, reads
 * the whole body and deserializes it with Json.NET. Any exception becomes a JObject with code
 * "400", status "failure" and the message prefixed by the method name, so callers get an object
 * instead of an exception. This covers a failed connection, a non-success HTTP status (which
 * GetResponse throws as WebException) and a body that is not JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Paytm
{
    class Communication
    {
        public object Get(string uri)
        {
            object result = new object();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

                using (HttpWebResponse httpWebResponse = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream stream = httpWebResponse.GetResponseStream())
                    {
                        using (StreamReader streamReader = new StreamReader(stream))
                        {
                            string response = streamReader.ReadToEnd();
                            // Deserializing to object yields a JObject for a JSON object and a
                            // JArray for an array. Callers later cast the result to JObject.
                            result = JsonConvert.DeserializeObject<object>(response);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                JObject failure = new JObject();
                failure["code"] = "400";
                failure["status"] = "failure";
                failure["message"] = "[Get] " + ex.Message;
                return failure;
            }

            return result;
        }
        /// <summary>
        /// contentType and method default to a JSON POST, but any verb that accepts a body can be
        /// passed.
        /// </summary>
        public object Post(string uri, string data,
                  string contentType = "application/json", string method = "POST")
        {
            object result = new object();
            try
            {
                // ContentLength is set from the UTF-8 byte count, not the character count, so a
                // character such as "é" counts as two bytes.
                byte[] dataBytes = Encoding.UTF8.GetBytes(data);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                request.ContentLength = dataBytes.Length;
                request.ContentType = contentType;
                request.Method = method;

                // The request stream must be written and disposed before GetResponse is called;
                // otherwise the body is not sent.
                using (Stream requestBody = request.GetRequestStream())
                {
                    requestBody.Write(dataBytes, 0, dataBytes.Length);
                }

                using (HttpWebResponse httpWebResponse = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream stream = httpWebResponse.GetResponseStream())
                    {
                        using (StreamReader streamReader = new StreamReader(stream))
                        {
                            string response = streamReader.ReadToEnd();
                            result = JsonConvert.DeserializeObject<object>(response);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                JObject failure = new JObject();
                failure["code"] = "400";
                failure["status"] = "failure";
                failure["message"] = "[Post] " + ex.Message;
                return failure;
            }
            return result;
        }
    }
}
