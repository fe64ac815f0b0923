/*
 * Wraps a RapNet REST service that publishes scan videos. The constructor builds one RestClient
 * from resource settings and optional proxy settings. Each public method builds a JSON request
 * under api/VSP/Videos, sends it synchronously and reads back an envelope with "errors" and "data"
 * objects. Before each call the code checks Globals.work_Online and Utils.CheckInternet, then logs
 * the URL, the request parameters without the ProviderCode header, and the raw response. An
 * errorCode of "0" is read as success. Results come back as RapnetAPIResult, except
 * ValidateRapnetID, which returns a fixed message string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RestSharp;
using RestSharp.Serialization.Json;
using RestSharp.Authenticators;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using System.Net;

namespace CyreRel
{
    public class RapnetAPI
    {
        private readonly System.Uri baseUrl;
        /// <summary>
        /// Shared by every request; its BaseUrl and proxy are set once in the constructor and never
        /// changed afterwards.
        /// </summary>
        private RestClient client;
        private string _userToken;
        /// <summary>
        /// Copied from settings at construction, so a later change to RapnetIDNumber is seen only
        /// by a new RapnetAPI instance; DeleteVideo and ValidateRapnetID take their account ID as
        /// an argument instead.
        /// </summary>
        private string _accountID;
        /// <summary>
        /// Overwritten by CreateVideo and UpdateVideo with the scan's Name just before the body is
        /// built, so it only holds the value most recently sent.
        /// </summary>
        private string _vendorStockNumber;
        public RapnetAPI()
        {
            // Relative paths such as "api/VSP/Videos" are resolved against this base, so the
            // resource value must be an absolute URI or the Uri constructor throws here.
            baseUrl = new System.Uri(CyreRel.Properties.Resources.rapnetServerPath);
            _userToken = CyreRel.Properties.Resources.rapnetServerToken;
            // Called before the client exists; it only reads settings and sends nothing over the
            // network.
            _accountID = getAccountID();

            client = new RestClient();
            client.BaseUrl = baseUrl;
            if (Globals.settings.ProxyEnable)
            {
                client.Proxy = new WebProxy(Globals.settings.ProxyIP)
                {
                    BypassProxyOnLocal = false
                };
                // Without a domain the credential carries only the user name and password; when
                // ProxyEnableDomain is set, ProxyDomain is added as the third part.
                if (!Globals.settings.ProxyEnableDomain)
                {
                    client.Proxy.Credentials = new NetworkCredential(Globals.settings.UsernameProxy, Globals.settings.PasswordProxy);
                }
                else
                {
                    client.Proxy.Credentials = new NetworkCredential(Globals.settings.UsernameProxy, Globals.settings.PasswordProxy, Globals.settings.ProxyDomain);
                }
            }
            // ServicePointManager is process-wide, so this forces TLS 1.2 on every later
            // HttpWebRequest-based connection in the application, not just on this client.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        private string getAccountID()
        {
            return Globals.settings.RapnetIDNumber;
        }

        /// <summary>
        /// Returns the account's video list as one raw string taken from data.videos. There is no
        /// try/catch, so a missing key, a parse failure or a failed connection check reaches the
        /// caller as an exception instead of a Failure result.
        /// </summary>
        public RapnetAPIResult GetAccountVideos()
        {
            if (Globals.work_Online)
            {
                bool bInternetState = Utils.CheckInternet();
                if (bInternetState)
                {

                    string url = "api/VSP/Videos/" + _accountID;
                    RestRequest request = new RestRequest(url, Method.GET);
                    request.RequestFormat = DataFormat.Json;
                    request.AddHeader("Content-Type", "application/json; charset=utf-8");
                    request.AddHeader("ProviderCode", _userToken);

                    Utils.LogInfo("RapnetAPI/Get Account Videos: URL: " + url);

                    // Every request parameter except the ProviderCode header is logged; the
                    // Content-Type header is still included.
                    string requestToLog = JsonConvert.SerializeObject(request.Parameters.Where(p => p.Name != "ProviderCode").ToList());
                    Utils.LogInfo("RapnetAPI/Get Account Videos: request: " + requestToLog);
                    IRestResponse response = client.Execute(request);
                    string responseToLog = response.Content;
                    Utils.LogInfo("RapnetAPI/Get Account Videos: response: " + responseToLog);

                    var deserial = new JsonDeserializer();
                    // The response must be a JSON object whose members are flat string maps;
                    // indexing a missing "errors", "errorCode" or "errorMessage" throws
                    // KeyNotFoundException.
                    var jsonObject = deserial.Deserialize<Dictionary<string, Dictionary<string, string>>>(response);
                    string errorCode = jsonObject["errors"]["errorCode"];
                    string errorMessage = jsonObject["errors"]["errorMessage"];

                    // The code is compared as text, so only exactly "0" counts as success; any
                    // other text goes to int.Parse, which throws if it is not numeric.
                    if (errorCode == "0")
                    {
                        if (jsonObject["data"].ContainsKey("videos"))
                        {
                            string videosList = jsonObject["data"]["videos"];
                            return new RapnetAPIResult { ErrorCode = int.Parse(errorCode), Message = errorMessage, Status = StatusEnum.Success, Data = videosList };
                        }
                    }
                    else
                    {
                        return new RapnetAPIResult { ErrorCode = int.Parse(errorCode), Message = errorMessage, Status = StatusEnum.Failure };
                    }
                }
                else
                {
                    Utils.LogInfo("RapnetAPI/GetAccountVideos: *** ERROR! *** no internet connection");
                    throw new Exception("no internet connection");
                }
            }
            else
            {
                Utils.LogInfo("RapnetAPI/GetAccountVideos: offline version - no api call need");
                // Offline mode reports Success with ErrorCode -1 and no Data, so the caller sees
                // no failure.
                return new RapnetAPIResult { ErrorCode = -1, Message = "", Status = StatusEnum.Success };
            }

            // Reached when errorCode is "0" but data has no videos key; the caller then gets
            // Success with ErrorCode -1 and Data null.
            return new RapnetAPIResult { ErrorCode = -1, Message = "", Status = StatusEnum.Success };
        }

        /// <summary>
        /// Registers videoURL with the server for this scan and returns the server-assigned
        /// VideoID. Any exception during the request, including missing keys and int.Parse
        /// failures, becomes ErrorCode -1 with a fixed message. The offline and no-connection cases
        /// fall through to the final -1 Failure.
        /// </summary>
        public RapnetAPIResult CreateVideo(NewScan scanData, string videoURL)
        {
            if (Globals.work_Online)
            {
                bool bInternetState = Utils.CheckInternet();
                if (bInternetState)
                {
                    try
                    {
                        Utils.LogInfo("RapnetAPI/CreateVideo: URL: " + videoURL);

                        string url = "api/VSP/Videos";
                        RestRequest request = new RestRequest(url, Method.POST);
                        request.RequestFormat = DataFormat.Json;
                        request.AddHeader("Content-Type", "application/json; charset=utf-8");
                        request.AddHeader("ProviderCode", _userToken);

                        string videoUrl = videoURL;
                        string lab = scanData.Lab; //from scanData structure
                        string certNum = scanData.Cert_Number; //from scanData structure
                        // This side effect on the shared field happens before the request is sent,
                        // even if the call later fails.
                        _vendorStockNumber = scanData.Name;

                        // The anonymous object's property names become the JSON field names in the
                        // body, for example
                        // {"videoUrl":…,"accountId":…,"vendorStockNumber":…,"laboratory":…,"certificateNumber":…}.
                        request.AddBody(new { videoUrl = videoUrl, accountId = _accountID, vendorStockNumber = _vendorStockNumber, laboratory = lab, certificateNumber = certNum });

                        // This uses JavaScriptSerializer where the other methods use JsonConvert;
                        // only the logged text differs.
                        string requestToLog = (new JavaScriptSerializer()).Serialize(request.Parameters.Where(p => p.Name != "ProviderCode").ToList());
                        Utils.LogInfo("RapnetAPI/Create a video: URL: " + url);
                        Utils.LogInfo("RapnetAPI/Create a video: request: " + requestToLog);
                        IRestResponse response = client.Execute(request);
                        string responseToLog = response.Content;
                        Utils.LogInfo("RapnetAPI/create a video: response: " + responseToLog);

                        var deserial = new JsonDeserializer();
                        var jsonObject = deserial.Deserialize<Dictionary<string, Dictionary<string, string>>>(response);
                        string errorCode = jsonObject["errors"]["errorCode"];
                        string errorMessage = jsonObject["errors"]["errorMessage"];

                        if (errorCode == "0")
                        {

                            // diamondID is only logged, together with whether it is blank; it is
                            // not put into the result.
                            if (jsonObject["data"].ContainsKey("diamondID"))
                            {
                                string diamondId = jsonObject["data"]["diamondID"];
                                Utils.LogInfo("RapnetAPI", "INFO", "diamondID Value (" + diamondId + ") isNull Check Result = " + String.IsNullOrWhiteSpace(diamondId).ToString() + " .");
                            }

                            if (jsonObject["data"].ContainsKey("videoID"))
                            {
                                string videoID = jsonObject["data"]["videoID"];
                                // videoID arrives as text and is parsed; a value such as "12a"
                                // throws, and the catch turns it into the -1 failure.
                                return new RapnetAPIResult { ErrorCode = int.Parse(errorCode), Message = errorMessage, Status = StatusEnum.Success, VideoID = int.Parse(videoID) };
                            }
                        }
                        else
                        {
                            return new RapnetAPIResult { ErrorCode = int.Parse(errorCode), Message = errorMessage, Status = StatusEnum.Failure };
                        }
                    }
                    catch (Exception)
                    {
                        return new RapnetAPIResult { ErrorCode = -1, Message = "Unable to get Data from RapNet", Status = StatusEnum.Failure };
                    }
                }
                else
                {
                    Utils.LogInfo("RapnetAPI/CreateVideo: *** ERROR! *** no internet connection");
                }
            }
            else
            {
                Utils.LogInfo("RapnetAPI/CreateVideo: offline version - no api call need");
            }

            // Reached when offline, when the connection check fails, or when a zero errorCode
            // comes without a videoID.
            return new RapnetAPIResult { ErrorCode = -1, Message = "", Status = StatusEnum.Failure };
        }

        /// <summary>
        /// Sends a PUT with the same body as CreateVideo plus videoId. On success it returns the
        /// rapnetVideoID it was given rather than a value read from the response, and it needs no
        /// particular key under data.
        /// </summary>
        public RapnetAPIResult UpdateVideo(NewScan scanData, string videoURL, int rapnetVideoID)
        {
            if (Globals.work_Online)
            {
                bool bInternetState = Utils.CheckInternet();
                if (bInternetState)
                {

                    try
                    {
                        Utils.LogInfo("RapnetAPI/UpdateVideo: URL: " + videoURL);

                        string url = "api/VSP/Videos";
                        RestRequest request = new RestRequest(url, Method.PUT);
                        request.RequestFormat = DataFormat.Json;
                        request.AddHeader("Content-Type", "application/json; charset=utf-8");
                        request.AddHeader("ProviderCode", _userToken);

                        int videoId = rapnetVideoID;
                        string videoUrl = videoURL;
                        string lab = scanData.Lab; //from scanData structure
                        string certNum = scanData.Cert_Number; //from scanData structure
                        // This overwrites the shared field, just as CreateVideo does.
                        _vendorStockNumber = scanData.Name;

                        request.AddBody(new { videoId = videoId, videoUrl = videoUrl, accountId = _accountID, vendorStockNumber = _vendorStockNumber, laboratory = lab, certificateNumber = certNum });

                        string requesetToLog = JsonConvert.SerializeObject(request.Parameters.Where(p => p.Name != "ProviderCode").ToList());
                        Utils.LogInfo("RapnetAPI/Update a video: URL: " + url);
                        Utils.LogInfo("RapnetAPI/Update a video: request: " + requesetToLog);
                        IRestResponse response = client.Execute(request);
                        string responseToLog = response.Content;
                        Utils.LogInfo("RapnetAPI/Update a video: response: " + responseToLog);

                        var deserial = new JsonDeserializer();
                        var jsonObject = deserial.Deserialize<Dictionary<string, Dictionary<string, string>>>(response);
                        string errorCode = jsonObject["errors"]["errorCode"];
                        string errorMessage = jsonObject["errors"]["errorMessage"];

                        if (errorCode == "0")
                        {
                            // This lookup still needs a "data" member; without one it throws and
                            // the catch returns the -1 failure.
                            if (jsonObject["data"].ContainsKey("diamondID"))
                            {
                                string diamondId = jsonObject["data"]["diamondID"];
                                Utils.LogInfo("RapnetAPI", "INFO", "diamondID Value (" + diamondId + ") isNull Check Result = " + String.IsNullOrWhiteSpace(diamondId).ToString() + " .");
                            }
                            return new RapnetAPIResult { ErrorCode = int.Parse(errorCode), Message = errorMessage, Status = StatusEnum.Success, VideoID = videoId };
                        }
                        else
                        {
                            return new RapnetAPIResult { ErrorCode = int.Parse(errorCode), Message = errorMessage, Status = StatusEnum.Failure };
                        }
                    }
                    catch (Exception)
                    {
                        return new RapnetAPIResult { ErrorCode = -1, Message = "Unable to get Data from RapNet", Status = StatusEnum.Failure };
                    }
                }
                else
                {
                    Utils.LogInfo("RapnetAPI/UpdateVideo: *** ERROR! *** no internet connection");
                }
            }
            else
            {
                Utils.LogInfo("RapnetAPI/UpdateVideo: offline version - no api call need");
            }

            // Reached only offline or when the connection check fails; any server answer returns
            // earlier.
            return new RapnetAPIResult { ErrorCode = -1, Message = "", Status = StatusEnum.Failure };
        }

        /// <summary>
        /// A zero scan1VideoID skips the request entirely. Offline or without a connection, the
        /// result is also ErrorCode -1 with "Nothing to delete", so that message does not by itself
        /// mean the ID was zero.
        /// </summary>
        public RapnetAPIResult DeleteVideo(int scan1VideoID, string settingsRapnetIDNumber /*Account ID = settingsRapnetIDNumber*/)
        {
            if (scan1VideoID != 0)
            {
                if (Globals.work_Online)
                {
                    bool bInternetState = Utils.CheckInternet();
                    if (bInternetState)
                    {

                        try
                        {
                            // The account ID comes from the argument, not from _accountID; for
                            // example 57 and "1234" give "api/VSP/Videos/57/1234".
                            string url = string.Format("api/VSP/Videos/{0}/{1}", scan1VideoID, settingsRapnetIDNumber);
                            RestRequest request = new RestRequest(url, Method.DELETE);
                            request.RequestFormat = DataFormat.Json;
                            request.AddHeader("Content-Type", "application/json; charset=utf-8");
                            request.AddHeader("ProviderCode", _userToken);

                            Utils.LogInfo("RapnetAPI/Delete video: URL: " + url);

                            string requestToLog = JsonConvert.SerializeObject(request.Parameters.Where(p => p.Name != "ProviderCode").ToList());
                            Utils.LogInfo("RapnetAPI/Delete video: request: " + requestToLog);
                            IRestResponse response = client.Execute(request);
                            string responseToLog = response.Content;
                            Utils.LogInfo("RapnetAPI/Delete video: response: " + responseToLog);

                            var deserial = new JsonDeserializer();
                            var jsonObject = deserial.Deserialize<Dictionary<string, Dictionary<string, string>>>(response);
                            string errorCode = jsonObject["errors"]["errorCode"];
                            string errorMessage = jsonObject["errors"]["errorMessage"];

                            if (errorCode == "0")
                            {
                                return new RapnetAPIResult { ErrorCode = int.Parse(errorCode), Message = errorMessage, Status = StatusEnum.Success };
                            }
                            else
                            {
                                return new RapnetAPIResult { ErrorCode = int.Parse(errorCode), Message = errorMessage, Status = StatusEnum.Failure };
                            }
                        }
                        catch (Exception)
                        {
                            return new RapnetAPIResult { ErrorCode = -1, Message = "Unable to get Data from RapNet", Status = StatusEnum.Failure };
                        }
                    }
                    else
                    {
                        Utils.LogInfo("RapnetAPI/DeleteVideo: *** ERROR! *** no internet connection");
                    }
                }
                else
                {
                    Utils.LogInfo("RapnetAPI/DeleteVideo: offline version - no api call need");
                }
            }

            return new RapnetAPIResult { ErrorCode = -1, Message = "Nothing to delete", Status = StatusEnum.Failure };
        }

        /// <summary>
        /// Checks an account ID by requesting its video list. It returns "Validation succeed" when
        /// the response has no errors member or its errorCode parses to zero. Otherwise it returns
        /// one of four fixed failure or status messages.
        /// </summary>
        public string ValidateRapnetID(string RapnetID)
        {
            if (Globals.work_Online)
            {
                bool bInternetState = Utils.CheckInternet();
                if (bInternetState)
                {
                    try
                    {
                        string url = "api/VSP/Videos/" + RapnetID;
                        RestRequest request = new RestRequest(url, Method.GET);
                        request.RequestFormat = DataFormat.Json;
                        request.AddHeader("Content-Type", "application/json; charset=utf-8");
                        request.AddHeader("ProviderCode", _userToken);

                        Utils.LogInfo("RapnetAPI/Check if user exist: URL: " + url);

                        string requestToLog = JsonConvert.SerializeObject(request.Parameters.Where(p => p.Name != "ProviderCode").ToList());
                        Utils.LogInfo("RapnetAPI/Check if user exist: request: " + requestToLog);
                        IRestResponse response = client.Execute(request);
                        string responseToLog = response.Content;
                        Utils.LogInfo("RapnetAPI/Check if user exist: response: " + responseToLog);

                        var deserial = new JsonDeserializer();
                        var jsonObject = deserial.Deserialize<Dictionary<string, Dictionary<string, string>>>(response);

                        // A response without an errors member is treated as valid.
                        if (jsonObject.ContainsKey("errors"))
                        {
                            string errorCode = jsonObject["errors"]["errorCode"];
                            string errorMessage = jsonObject["errors"]["errorMessage"];

                            // The comparison is numeric, so "0" and "00" both pass; text that is
                            // not a number throws and ends in the catch below.
                            if (int.Parse(errorCode) != 0)
                            {
                                return "Rapnet Account ID is not valid. Please try again"; 
                            }
                        }
                        return "Validation succeed";
                    }
                    catch (Exception error)
                    {
                        Utils.LogInfo("RapnetAPI/Check if user exist: *** ERROR! *** " + error.Message);
                        return "There was a problem with Rapnet website, Please try again later";
                        
                    }
                }
                else
                {
                    Utils.LogInfo("RapnetAPI/Check if user exist: *** ERROR! *** no internet connection");
                    return "No internet connection";
                }
            }
            else
            {
                Utils.LogInfo("RapnetAPI/Check if user exist: offline version - no api call need");
                // Offline mode skips validation and returns this marker string instead of a
                // success or failure message.
                return "Offline";
            }            
        }
    }

    /// <summary>
    /// Outcome of a RapnetAPI call. ErrorCode holds the server code or -1 for a locally produced
    /// result, and -1 can come with either Success or Failure, so Status must be read on its own.
    /// VideoID is filled by CreateVideo and UpdateVideo, and Data only by GetAccountVideos.
    /// </summary>
    public class RapnetAPIResult
    {
        public int ErrorCode { get; set; }
        public string Message { get; set; }
        public StatusEnum Status { get; set; }
        public int VideoID { get; set; }
        public string Data { get; set; }
        public string ScanName { get; set; }
    }


}
