/*
 * Builds service URLs from a config file and database-derived credentials, sends GET or POST calls
 * through Communication, and returns the parsed JSON or a failure object. The constructor must run
 * first, because it fills the static requestParam from database lookups, and getURL reads that
 * field on every call. Errors do not propagate as exceptions. They come back as a JObject with
 * code "400", the exception message and status "failure".
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.Configuration;

namespace Paytm
{
    public class ApiClass
    {
        private Communication comm;
        /// <summary>
        /// Static, so every ApiClass instance shares it. Each construction overwrites it, which
        /// changes the parameters that earlier instances send as well.
        /// </summary>
        public static RequestParams requestParam;
        public RequestBody requestBody;
        public SQLModel sqlmodel;

        /// <summary>
        /// productname is not used here. The lookups go through PaytmIntegrationClass.pd, which
        /// must already exist. If they fail, requestParam becomes null, getURL then returns "", and
        /// the Communication call returns its own failure object.
        /// </summary>
        public ApiClass(RequestBody requestBody,string productname)
        {
            try
            {
                comm = new Communication();
                this.requestBody = requestBody;
                requestParam = FetchParamValues(requestParam, this.requestBody.transType);

            }
            catch (Exception e)
            {
            }
        }
        public object getRequest(string apiBaseURL)
        {
            JObject response = new JObject();
            try
            {
                // The empty OTP keeps getURL from adding an otp parameter.
                string URI = getURL(apiBaseURL, requestParam,"");
                object respData = comm.Get(URI);
                // ParseResponse passes any non-null reply through unchanged.
                respData = ParseResponse(respData);
                return respData;
            }
            catch (Exception e)
            {
                response["code"] = "400";
                response["message"] = e.Message;
                response["status"] = "failure";
                return response;
            }
        }
        public object postRequest(string requestBody, string apiBaseURL,string OTP)
        {
            JObject response = new JObject();
            try
            {
                string URI = getURL(apiBaseURL, requestParam,OTP);
                object respData = comm.Post(URI, requestBody, "application/json", "POST");
                respData = ParseResponse(respData);
                return respData;
            }
            catch (Exception e)
            {
                response["code"] = "400";
                response["message"] = e.Message;
                response["status"] = "failure";
                return response;
            }
        }
        /// <summary>
        /// request is a config key, not a URL. Its value is glued between alertURL and the query
        /// string with no separator, so for alertURL A and key value P the result is A + P +
        /// "serviceUserId=...". All values are appended exactly as they are.
        /// </summary>
        public string getURL(string request, RequestParams requestParam,string OTP)
        {
            try
            {
                // Opening the file as a mapped configuration reads its appSettings regardless of
                // the host application's own config file.
                var configMap = new ConfigurationFileMap(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "PaytmIntegration.config"));
                Configuration config = ConfigurationManager.OpenMappedMachineConfiguration(configMap);
                string alertURL = config.AppSettings.Settings["alertURL"].Value;


                string postParams = "serviceUserId=" + requestParam.serviceUserId + "&passCode=" + requestParam.passCode + "&rootOrderNo=" + requestParam.rootOrderNo
                  + "&transactionType=" + requestParam.transType + "&skewCode=" + requestParam.skewCode;
                // OTP must not be null; an empty string simply omits the otp parameter.
                if(OTP.Length>0)
                {
                    postParams = postParams + "&otp=" + OTP;
                }

                string urlPath = config.AppSettings.Settings[request].Value;

                string url = alertURL + urlPath + postParams;
                return url;
            }
            catch (Exception e)
            {
            }
            // Reached after any exception, for example a missing config key, whose Settings entry
            // is null so reading Value throws.
            return "";

        }
        /// <summary>
        /// The incoming requestParam is ignored and replaced by a new object. Its fields are filled
        /// by three single-value queries on the base database, and any exception returns null.
        /// </summary>
        public RequestParams FetchParamValues(RequestParams requestParam,string type)
        {
            try
            {
                requestParam = new RequestParams();
                requestParam.serviceUserId = PaytmIntegrationClass.pd.getValueFromTbl("select TOP 1 addon_service_user_id from addon_saas_config where addon_prod_code = 720", PaytmIntegrationClass.pd.baseDbName);
                requestParam.passCode = PaytmIntegrationClass.pd.getValueFromTbl("select TOP 1 addon_passcode from addon_saas_config where addon_prod_code = 720", PaytmIntegrationClass.pd.baseDbName);
                // Hyphens are removed from the value read, so "12-34" is sent as "1234".
                requestParam.rootOrderNo = PaytmIntegrationClass.pd.getValueFromTbl("select MSM_RAD_LIC_NO from med_shop_mast where msm_default = 1", PaytmIntegrationClass.pd.baseDbName).Replace("-", "");
                requestParam.skewCode = "720";
                requestParam.transType = type; 

            }
            catch (Exception e)
            {
                requestParam = null;
            }
            return requestParam;
        }
        /// <summary>
        /// A non-null reply is returned unchanged; a null reply yields an empty JObject.
        /// </summary>
        public object ParseResponse(object response)
        {
            JObject res = new JObject();
            try
            {
                if (response != null)
                {
                    return response;
                }
            }
            catch (Exception e)
            {
                res["code"] = "400";
                res["message"] = e.Message;
                res["status"] = "failure";
                return res;
            }
            return res;
        }
    }
}
