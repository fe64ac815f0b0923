using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Serialization.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace CyreRel
{
    /// <summary>
    /// Holds one RestClient plus the feature map and request-name table; no method takes a lock,
    /// and several rewrite the public _userToken field from settings before each call, so
    /// concurrent callers share that field.
    /// </summary>
    public class GalrodorAPI
    {
        /// <summary>
        /// Stays null when Globals.settings is missing or showMode is on; the RestClient below is
        /// still created with that null base address.
        /// </summary>
        private readonly Uri baseUrl;

        /// <summary>
        /// Token placed in request bodies. Many methods overwrite it from Globals.settings.token
        /// just before building a request, while GetCertificate, GetGiaPDF, GetCertificateRawData
        /// and both Sydelor removal methods read it as it stands, so they send whatever an earlier
        /// call or the constructor left here, which may be null.
        /// </summary>
        public string _userToken;
        /// <summary>
        /// Shared by every backend method and, in RemoveScanFromSydelor, by parallel workers at the
        /// same time; calls to the labs' own hosts build short-lived clients of their own instead.
        /// </summary>
        private readonly RestClient client;

        /// <summary>
        /// Maps each APIRequist value to a backend resource name; two of the three strings match
        /// the resources that getGiaData and GetWebsiteStatus request directly.
        /// </summary>
        public Dictionary<APIRequist, string> APIRequistKeyValues;

        public bool IsPublicCamera { get; set; }

        /// <summary>
        /// Feature flags keyed by the Features enum, all seeded false in the constructor.
        /// GetFeatures() only rewrites keys it finds by walking this map, so a feature never seeded
        /// is never set, and GetFeatures(feature) then hits a missing key and answers false through
        /// its catch.
        /// </summary>
        public ConcurrentDictionary<Features, bool> DicFeatures { get; set; }
        public ConcurrentDictionary<Features, bool> WebSiteFeatures { get; set; }

        /// <summary>
        /// Builds the client in a fixed order: base address from resources unless in show mode,
        /// then the optional proxy, then the feature seeds and the request-name table. userToken is
        /// only stored; no request is sent here.
        /// </summary>
        public GalrodorAPI(string userToken = null)
        {
            // Reads the server address from the compiled resources and logs it; show mode skips
            // this block entirely.
            if (Globals.settings != null && !Globals.settings.showMode)
            {
                baseUrl = new Uri(Properties.Resources.serverPath);
                Utils.LogInfo("Connect to " + baseUrl?.ToString());
            }

            _userToken = userToken;
            client = new RestClient { BaseUrl = baseUrl };


            // Proxy
            try
            {
                 // The proxy is applied only when enabled in settings and Utils.CheckInternet
                 // succeeds at construction time; a later change in either does not reconfigure
                 // this client. Any exception while reading settings or building the proxy is
                 // printed to the console and construction carries on.
                 if (Globals.settings.ProxyEnable && Utils.CheckInternet())
                {
                    var _proxy = new WebProxy(Globals.settings.ProxyIP) { BypassProxyOnLocal = false };
                    client.Proxy = _proxy;
                    // A fixed browser-style User-Agent is set only on the proxy path; direct
                    // connections keep RestSharp's default agent.
                    client.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                    // Two credential forms: username and password alone, or with ProxyDomain added
                    // when ProxyEnableDomain is set. Credentials are attached after the proxy is
                    // given to the client, which still takes effect because the client holds the
                    // same WebProxy object.
                    if (!Globals.settings.ProxyEnableDomain)
                    {
                        _proxy.Credentials = new NetworkCredential(
                           Globals.settings.UsernameProxy,
                           Globals.settings.PasswordProxy);
                    }
                    else
                    {
                        _proxy.Credentials = new NetworkCredential(
                           Globals.settings.UsernameProxy,
                           Globals.settings.PasswordProxy,
                           Globals.settings.ProxyDomain);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            // Every listed feature starts disabled, so until GetFeatures runs,
            // GetFeatures(feature) reports false. Only the keys added here take part in later
            // updates, because GetFeatures walks this map rather than the server's list.
            DicFeatures = new ConcurrentDictionary<Features, bool>();
            DicFeatures.TryAdd(Features.ModifyScanLink, false);
            DicFeatures.TryAdd(Features.B2C, false);
            DicFeatures.TryAdd(Features.ProToolKit, false);
            DicFeatures.TryAdd(Features.ProToolKit, false);
            DicFeatures.TryAdd(Features.B2CDuplicate, false);
            DicFeatures.TryAdd(Features.ConvertToVideo, false);
            DicFeatures.TryAdd(Features.Rapnet, false);
            DicFeatures.TryAdd(Features.Margins, false);
            DicFeatures.TryAdd(Features.Website, false);
            DicFeatures.TryAdd(Features.AutoCrop, false);
            DicFeatures.TryAdd(Features.PublicCamera, false);
            DicFeatures.TryAdd(Features.SydelorOnly, false);
            DicFeatures.TryAdd(Features.Labs, false);
            DicFeatures.TryAdd(Features.Social, false);
            DicFeatures.TryAdd(Features.videoNameAsScanName, false);

            // Endpoint names keyed by APIRequist, built once per instance.
            APIRequistKeyValues = new Dictionary<APIRequist, string>()
            {
                {APIRequist.GiaData, "getGiaData" },
                {APIRequist.webSitePlan, "getWebPlan" },
                {APIRequist.webSiteStatus, "getWebStatus" }
            };
        }

        /// <summary>
        /// Asks the backend for website status using the saved token. Returns an empty dictionary
        /// when Utils.CheckInternet fails or when the body cannot be read as a flat
        /// string-to-string JSON object; otherwise the parsed pairs.
        /// </summary>
        public Dictionary<string, string> GetWebsiteStatus()
        {
            var results = new Dictionary<string, string>();

            if (Utils.CheckInternet())
            {
                var userToken = Globals.settings.token;

                RestRequest request = new RestRequest("getWebStatus", Method.GET);
                request.RequestFormat = RestSharp.DataFormat.Json;
                request.AddHeader("Content-type", "application/json; charset=utf-8");
                request.AddParameter("token", userToken);

                // Execute reports transport failures on the response object rather than throwing,
                // so a dead connection shows up only through the content handed to the
                // deserializer below.
                var response = client.Execute(request);
                var deserializer = new JsonDeserializer();
                var serializer = new JavaScriptSerializer();

                try
                {
                    results = deserializer.Deserialize<Dictionary<string, string>>(response);
                }
                catch (Exception ex)
                {
                    return results;
                }
            }

            return results;
        }

        /// <summary>
        /// Fetches stored GIA data for the current token. Unlike GetWebsiteStatus it does not check
        /// the connection first. The token is converted with ToString, so a null token throws
        /// before any request is made, while a body that cannot be parsed gives an empty
        /// dictionary.
        /// </summary>
        public Dictionary<string, string> getGiaData()
        {
            var request = new RestRequest("getGiaData", Method.GET);
            request.AddParameter("token", Globals.settings.token.ToString());
            var response = client.Execute(request);
            var deserializer = new JsonDeserializer();
            var serializer = new JavaScriptSerializer();
            var results = new Dictionary<string, string>();
            try
            {
                results = deserializer.Deserialize<Dictionary<string, string>>(response);

            }
            catch (Exception ex)
            {
                return results;
            }
            return results;
        }

        /// <summary>
        /// Sends the key with the token as a JSON body via PUT. The result is true whenever Execute
        /// returns, whatever status the server sends, because the response is never inspected; it
        /// is false only if building or running the request throws.
        /// </summary>
        public bool setGiaData(string giaKey)
        {
            var request = new RestRequest("setGiaData", Method.PUT);
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("Content-type", "application/json; charset=utf-8");
            request.AddBody(new { token = Globals.settings.token.ToString(), key = giaKey });
            try
            {

                var response = client.Execute(request);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Always returns a new empty list; no request is made.
        /// </summary>
        public List<string> GetSupportedLabs()
        {
            return new List<string>();
        }

        /// <summary>
        /// Activates an account: posts the activation code, email and device uuid, and returns the
        /// token field of the reply. Returns null when offline or when the reply has no token key.
        /// The deserialize call has no try around it, so a body that is not a JSON object of
        /// strings throws to the caller.
        /// </summary>
        public string ActiveUser(string activeCode, string email)
        {

            if (Utils.CheckInternet())
            {
                var request = new RestRequest("user", Method.POST);
                request.RequestFormat = RestSharp.DataFormat.Json;
                request.AddHeader("Content-type", "application/json; charset=utf-8");
                request.AddBody(new { active_code = activeCode, email = email, uid = Globals.settings?.uuid });
                var response = client.Execute(request);
                var deserializer = new JsonDeserializer();
                var result = deserializer.Deserialize<Dictionary<string, string>>(response);
                if (result.ContainsKey("token"))
                    return result["token"];
                else
                    return null;
            }
            else
                return null;

        }

        /// <summary>
        /// Downloads all scans for this device and token as NewScan objects. Parsing uses
        /// JavaScriptSerializer on the raw content instead of the RestSharp deserializer, and any
        /// parse error gives null rather than an empty list, so callers must handle null.
        /// </summary>
        public List<NewScan> GetScansFromServer(int userId = 0)
        {
            var request = new RestRequest("getAllScansData");
            request.Method = Method.GET;
            request.AddParameter("uid", Globals.settings.uuid.ToString());
            request.AddParameter("token", Globals.settings.token.ToString());

            var response = client.Execute(request);
            var deserializer = new JsonDeserializer();
            var serializer = new JavaScriptSerializer();
            List<NewScan> diaCloudScans = null;
            try
            {
                diaCloudScans = serializer.Deserialize<List<NewScan>>(response.Content);
            }
            catch (Exception ex)
            {
                return null;
            }

            return diaCloudScans;

        }

        /// <summary>
        /// Same request as GetScansFromServer but returns only the number of scans as text. There
        /// are three kinds of result: the count such as "12", "0" when the body fails to parse, and
        /// a readable no-connection message when Utils.CheckInternet fails, so callers cannot treat
        /// the result as a number without checking it.
        /// </summary>
        public string GetScansCountFromServer(int userId = 0)
        {
            if (Utils.CheckInternet())
            {
                var request = new RestRequest("getAllScansData");
                request.Method = Method.GET;
                request.AddParameter("uid", Globals.settings.uuid.ToString());
                request.AddParameter("token", Globals.settings.token.ToString());

                var response = client.Execute(request);
                var deserializer = new JsonDeserializer();
                var serializer = new JavaScriptSerializer();
                List<NewScan> diaCloudScansCount = null;
                try
                {
                    diaCloudScansCount = serializer.Deserialize<List<NewScan>>(response.Content);

                }
                catch (Exception ex)
                {
                    return "0";
                }

                return diaCloudScansCount.Count.ToString();
            }
            else
                return "No Internet Connection...";
        }

        /// <summary>
        /// Pushes the chosen spin interval to the user record with a PUT on the user resource,
        /// sending token and uuid with it. Nothing is parsed; the reply is only logged, so a
        /// rejected update goes unnoticed by the caller.
        /// </summary>
        public void UpdateUserSpinOnServer(string SpinSpeed)
        {
            var userToken = Globals.settings.token;
            var request = new RestRequest("user", Method.PUT);
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("Content-type", "application/json; charset=utf-8");
            request.AddBody(new { token = userToken, uid = Globals.settings.uuid, spinInterval = SpinSpeed });
            var response = client.Execute(request);
            Utils.LogInfo("TorberioAPI/UpdateUserSpinOnServer: response=" + response.Content);
        }

        /// <summary>
        /// Reads spin_interval from the server and, when present, stores it in settings and saves
        /// the whole settings map through NewScansDB.UpdateSettings. The value must be an integer
        /// string: int.Parse throws on "1.5" or "", and neither the parse nor the deserialize is
        /// caught, so such errors reach the caller.
        /// </summary>
        public void UpdateUserSpinFromServer()
        {
            var userToken = Globals.settings.token;

            var request = new RestRequest("getSpeed", Method.GET);
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("Content-type", "application/json; charset=utf-8");
            request.AddParameter("token", userToken);
            var response = client.Execute(request);
            var deserializer = new JsonDeserializer();
            var result = deserializer.Deserialize<Dictionary<string, string>>(response);
            if (result.ContainsKey("spin_interval"))
            {
                var speed = result["spin_interval"].ToString();
                Globals.settings.spinInterval = int.Parse(speed);
                NewScansDB.UpdateSettings(Globals.settings.ToDictionary());
            }
            Utils.LogInfo("TorberioAPI/UpdateUserSpinFromServer: response=" + response.Content);
        }

        /// <summary>
        /// Posts one email through the backend's emailtest resource with the current token;
        /// message_type defaults to "normal". The reply is logged and not checked.
        /// </summary>
        public void SendMailApi(string to, string from, string subject, string message, string message_type = "normal")
        {
            var userToken = Globals.settings.token;

            var request = new RestRequest("emailtest", Method.POST);
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("Content-type", "application/json; charset=utf-8");
            request.AddBody(new
            {
                token = userToken,
                to = to,
                from = from,
                subject = subject,
                message = message,
                messageType = message_type
            });
            var response = client.Execute(request);
            Utils.LogInfo("TorberioAPI/SendMailApi: response=" + response.Content);
        }

        /// <summary>
        /// Same email call with the file at attPath attached and message_type defaulting to
        /// "error". Every exception, including a missing file, ends in the empty catch, so the
        /// caller gets no signal either way.
        /// </summary>
        public void SendMailWithAttachmentApi(string to, string from, string subject, string message, string attPath, string message_type = "error")
        {
            try
            {
                // The attachment is read as text and encoded as ASCII before base64, so any
                // character outside ASCII becomes '?' in the sent bytes.
                var base64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(File.ReadAllText(attPath)));
                var userToken = Globals.settings.token;

                var request = new RestRequest("emailtest", Method.POST);
                request.RequestFormat = RestSharp.DataFormat.Json;
                request.AddHeader("Content-type", "application/json; charset=utf-8");
                request.AddBody(new
                {
                    token = userToken,
                    to = to,
                    from = from,
                    subject = subject,
                    message = message,
                    attachment = base64,
                    messageType = message_type
                });
                var response = client.Execute(request);
                Utils.LogInfo("TorberioAPI/SendMailWithAttachmentApi: response=" + response.Content);
            }
            catch { };
        }


        /// <summary>
        /// Looks up another user by uid and returns the inner user object. A null or empty uid
        /// returns null without a request, as do parse failures, a null parse result and a reply
        /// without a user key.
        /// </summary>
        public Dictionary<string, string> GetOwnerDetails(string ownerUid = null)
        {
            if (string.IsNullOrEmpty(ownerUid))
                return null;

            Utils.LogInfo("TorberioAPI/GetUser: requesting owner details");

            var request = new RestRequest("getOwnerByUid", Method.GET);
            request.AddParameter("token", Globals.settings.token);
            request.AddParameter("userID", Globals.settings?.uuid);
            request.AddParameter("owner", ownerUid);

            var response = client.Execute(request);
            Utils.LogInfo("TorberioAPI/GetUser: response=" + response.Content);

            var deserializer = new JsonDeserializer();
            Dictionary<string, Dictionary<string, string>> result = null;

            try
            {
                // The reply must be a JSON object whose values are themselves flat objects, such
                // as {"user":{...}}; a plain string value at the top level makes this throw, which
                // is logged and turned into null.
                result = deserializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(response);
            }
            catch (Exception ex)
            {
                Utils.LogInfo("TorberioAPI/GetUser: *** EXCEPTION! *** deserialization failed | Exception details: " + ex);
                return null;
            }

            if (result == null)
            {
                Utils.LogInfo("TorberioAPI/GetUser: *** ERROR! *** bad response");
                return null;
            }

            if (result.ContainsKey("user"))
            {
                return result["user"];
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Gets and Returns the uid that is associated with the user email if there is a user account on server
        /// </summary>
        /// <param name="ownerEmail"></param>
        /// <returns></returns>
        public string GetOwnerUids(string ownerEmail = null)
        {
            // Resolves an email to a server uid using the same nested reply shape as
            // GetOwnerDetails. Empty input returns null before any request is sent.
            if (string.IsNullOrEmpty(ownerEmail))
                return null;

            Utils.LogInfo("TorberioAPI/GetOwnerUids: requesting owner uid");

            var request = new RestRequest("getOwnerByEmail", Method.GET);
            request.AddParameter("token", Globals.settings.token);
            request.AddParameter("userID", Globals.settings?.uuid);
            request.AddParameter("ownerEmail", ownerEmail);

            var response = client.Execute(request);
            Utils.LogInfo("TorberioAPI/GetOwnerUids: response=" + response.Content);

            var deserializer = new JsonDeserializer();
            Dictionary<string, Dictionary<string, string>> result = null;

            try
            {
                result = deserializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(response);
            }
            catch (Exception ex)
            {
                Utils.LogInfo("TorberioAPI/GetOwnerUids: *** EXCEPTION! *** deserialization failed | Exception details: " + ex);
                return null;
            }

            if (result == null)
            {
                Utils.LogInfo("TorberioAPI/GetOwnerUids: *** ERROR! *** bad response");
                return null;
            }

            if (result.ContainsKey("user"))
            {
                // A user object without a uid entry throws KeyNotFoundException here; this lookup
                // sits outside the try, so the caller receives it.
                var uid = result["user"]["uid"];
                Utils.LogInfo("TorberioAPI/GetOwnerUids: Returning uid=" + uid);
                return uid;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the profile and refreshes login state from it. The connection check only logs;
        /// the request is sent either way. On success it updates _userToken, settings.token,
        /// NoInternet and user_active, may create the activation file, and saves settings. It
        /// returns null for parse failures or a server error marker but throws GetUserException
        /// when the reply has no user object, so callers need both checks.
        /// </summary>
        public Dictionary<string, string> GetUser(string Token = null)
        {
            if (!Utils.CheckInternet())
            {
                if (!Globals.work_Online)
                    Utils.LogInfo("TorberioAPI/GetUser: offline version - no internet connection | cant get user's profile");
                else
                    Utils.LogInfo("TorberioAPI/GetUser", "ERROR!", "no internet connection");
            }
            if (!Globals.work_Online)
                Utils.LogInfo("TorberioAPI/GetUser: offline version - internet connection available | getting user's profile");

            // Keeps the token copies aligned: with no argument the saved settings token is used
            // and also stored in _userToken; with an argument it overwrites both the settings
            // value and the field before the request.
            if (string.IsNullOrEmpty(Token))
                Token = _userToken = Globals.settings.token;
            else
                Globals.settings.token =  _userToken = Token;

            Utils.LogInfo("TorberioAPI/GetUser: requesting user's profile");

            var request = new RestRequest("user", Method.GET);
            request.AddParameter("token", Token);
            request.AddParameter("userID", Globals.settings?.uuid);
            // The app version from resources is sent with token and uuid on every profile request.
            request.AddParameter("app_version", Properties.Resources.version.ToString());

            var response = client.Execute(request);
            Utils.LogInfo("TorberioAPI/GetUser: response status=" + response.StatusCode);

            var deserializer = new JsonDeserializer();
            Dictionary<string, Dictionary<string, string>> result = null;

            try
            {
                result = deserializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(response);
            }
            catch (Exception ex)
            {
                Utils.LogInfo("TorberioAPI/GetUser: *** EXCEPTION! *** deserialization failed | Exception details: " + ex);
                return null;
            }

            if (result == null)
            {
                Utils.LogInfo("TorberioAPI/GetUser: *** ERROR! *** bad response");
                return null;
            }

            if (result.ContainsKey("user"))
            {
                var d = result["user"];
                // A user object carrying a scalar key is treated as the server's error form and
                // rejected before any state changes, so the token and settings stay as they were.
                if (d.ContainsKey("scalar"))
                {
                    Utils.LogInfo("TorberioAPI/GetUser: *** ERROR! *** server response error");
                    return null;
                }

                // The token, and, when settings exist, no_internet and active, are read by
                // indexer, so a missing key throws KeyNotFoundException out of this method. The
                // new token replaces the one sent, so later calls use whatever the server issued.
                _userToken = d["token"];
                Utils.LogInfo("TorberioAPI/GetUser: new token received");

                if (Globals.settings != null)
                {
                    Globals.settings.token = d["token"];
                    // no_internet is true for any value except the exact string "0"; for example
                    // "1" and "yes" both give true. GetFeatures later uses this flag to decide
                    // what to enable without a connection.
                    Globals.settings.NoInternet = (d["no_internet"].ToString() == "0" ? false : true);
                    // active has three states: "1" gives true, "0" false, and anything that is not
                    // an integer, such as "", gives null through ToNullableInt. Any other integer,
                    // for example "2" or "-1", also becomes true through Convert.ToBoolean.
                    var active = ToNullableInt(d["active"]);
                    if (active != null)
                    {
                        Globals.settings.user_active = Convert.ToBoolean(active.Value);
                    }
                    else
                    {
                        Globals.settings.user_active = null;
                    }

                    // The activation file is created once; the flag is set afterwards and saved by
                    // WriteUserSettings below, so later logins skip this step. If
                    // CreateActivationFile throws, the flag stays false and the exception leaves
                    // the method.
                    if (!Globals.settings.ActivationFileCreated)
                    {
                        Utils.LogInfo("TorberioAPI/GetUser: activation file not created yet | creating...");
                        Utils.CreateActivationFile();
                        Globals.settings.ActivationFileCreated = true;
                    }

                    Utils.WriteUserSettings();
                }


                return d;
            }
            else
            {
                Utils.LogInfo("TorberioAPI/GetUser: *** ERROR! *** server response not contains user's profile");
                throw new GetUserException("Can't find user's profile");
            }
        }

        /// <summary>
        /// Parses s as an integer or returns null. Examples: "5" gives 5, "-3" gives -3, while
        /// "abc", "", null and "2147483648" give null, the last because it overflows int.
        /// </summary>
        public static int? ToNullableInt(string s)
        {
            int i;
            if (int.TryParse(s, out i)) return i;
            return null;
        }

        /// <summary>
        /// Refreshes every flag in DicFeatures from one source, chosen in order: show mode turns
        /// all on except videoNameAsScanName; an offline build with no connection turns all on; no
        /// connection with settings.NoInternet turns all on except PublicCamera; no connection
        /// without it turns all off; otherwise the server's list decides. A failure while asking
        /// the server leaves all flags off.
        /// </summary>
        public void GetFeatures()
        {
            if (Globals.settings.showMode)
            {
                Utils.LogInfo("TorberioAPI/GetUser: show mode - all features are on");
                // Writing to a ConcurrentDictionary while enumerating it is allowed, unlike with
                // Dictionary, so each loop in this method can update values in place.
                foreach (var item in DicFeatures)
                {
                    DicFeatures[item.Key] = true;
                    if (item.Key == Features.videoNameAsScanName)
                        DicFeatures[item.Key] = false;
                }
            }
            else
            {
                try
                {
                    // work_Online splits the builds: an offline build with no network enables
                    // everything and returns at once, while an offline build that has a network
                    // falls through and asks the server like an online one.
                    if (!Globals.work_Online && !Utils.CheckInternet())
                    {
                        Utils.LogInfo("TorberioAPI/GetFeatures: offline version - no internet connection | cant get features - all features are enabled");
                        foreach (var item in DicFeatures)
                        {
                            DicFeatures[item.Key] = true;
                        }
                        return;
                    }
                    if (!Globals.work_Online)
                        Utils.LogInfo("TorberioAPI/GetUser: offline version - internet connection available | getting features");

                    if (!Utils.CheckInternet())
                    {
                        // settings.NoInternet comes from the last GetUser reply, so this branch
                        // depends on GetUser having run earlier with a connection.
                        if (Globals.settings.NoInternet)
                        {
                            var keys = "";
                            foreach (var item in DicFeatures)
                            {
                                DicFeatures[item.Key] = true;
                                keys = keys + item.Key.ToString() + ",";
                            }
                            DicFeatures[Features.PublicCamera] = false;
                            Utils.LogInfo("TorberioAPI/GetUser: NoInternet feature | no internet connection | all features enabled" + keys);
                            return;
                        }
                        else
                        {
                            Utils.LogInfo("TorberioAPI/GetUser: *** ERROR! *** no internet connection");
                            foreach (var item in DicFeatures)
                            {
                                DicFeatures[item.Key] = false;
                            }
                            return;
                        }
                    }

                    // Only the device uuid is sent with this request; no token goes with it.
                    var request = new RestRequest("user/getAllFeatures", Method.GET);

                    Utils.LogInfo("GalrodorAPI/GetFeatures: userId= " + Globals.settings.uuid.ToString());
                    request.AddParameter("uid", Globals.settings.uuid.ToString());
                    var response = client.Execute(request);
                    Utils.LogInfo("GalrodorAPI/GetFeatures: response: " + response.Content);

                    var deserializer = new JsonDeserializer();
                    Dictionary<string, string> result = null;
                    try
                    {
                        // On a parse failure the flags are cleared here but the method does not
                        // return; result is still null, so the check right after clears them again
                        // and returns.
                        result = deserializer.Deserialize<Dictionary<string, string>>(response);
                    }
                    catch (Exception ex)
                    {
                        Utils.LogInfo("TorberioAPI/GetFeatures: *** EXCEPTION! *** bad response | Exception details: " + ex);
                        foreach (var item in DicFeatures)
                        {
                            DicFeatures[item.Key] = false;
                        }
                    }
                    if (result == null)
                    {
                        Utils.LogInfo("GalrodorAPI/GetFeatures: *** ERROR! *** deserialization failed: No response");
                        foreach (var item in DicFeatures)
                        {
                            DicFeatures[item.Key] = false;
                        }
                        return;
                    }
                    if(!result.ContainsKey("features"))
                    {
                        Utils.LogInfo("GalrodorAPI/GetFeatures: *** ERROR! *** bad response");
                        foreach (var item in DicFeatures)
                        {
                            DicFeatures[item.Key] = false;
                        }
                        return;
                    }

                    Utils.LogInfo("GalrodorAPI/GetFeatures: features=" + result["features"]);
                    // The features value is a comma-separated list of Features enum numbers. A
                    // seeded key is on only if its integer value appears exactly as one list item:
                    // with "1,4", the features whose value is 1 or 4 turn on and the rest off.
                    // Items are not trimmed, so "1, 4" would match only 1.
                    var lstResult = result["features"].Split(',');
                    foreach (var item in DicFeatures)
                    {
                        if (lstResult.Contains(((int)item.Key).ToString()))
                        {
                            DicFeatures[item.Key] = true;
                        }
                        else
                        {
                            DicFeatures[item.Key] = false;
                        }
                    }
                }
                catch (Exception ex)
                {

                    Utils.LogInfo("GalrodorAPI/GetFeatures: ERROR Unable to load features");
                    foreach (var item in DicFeatures)
                    {
                        DicFeatures[item.Key] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns one flag. With fromAPI the whole map is refreshed first, but only when a
        /// connection exists; otherwise the cached value answers. A key that was never seeded, or
        /// any other exception, gives false.
        /// </summary>
        public bool GetFeatures(Features feature, bool fromAPI = false)
        {
            try
            {
                if (fromAPI)
                {
                    if(Utils.CheckInternet())
                        GetFeatures();
                }

                if (Globals.settings.showMode)
                { }

                return DicFeatures[feature];
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the backend to register an upload and returns its reply, which must contain id;
        /// SyncServer also reads share and embed from it. Returns null in an offline build, with no
        /// connection, on a parse failure or when id is missing. size defaults to 0.
        /// </summary>
        public Dictionary<string, string> GenerateAwsPath(string fileName, string path, long size = 0, bool changeBaseUrlShowMode = true)
        {
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    // The instance token is refreshed from settings so the body carries the
                    // current one.
                    _userToken = Globals.settings.token;
                    var request = new RestRequest("newUpload", Method.PUT);
                    request.RequestFormat = RestSharp.DataFormat.Json;
                    request.AddHeader("Content-type", "application/json; charset=utf-8");
                    Utils.LogInfo("GalrodorAPI/GenerateAwsPath: file_name=" + fileName + "; path=" + path + "; awsSize=" + size.ToString());
                    request.AddBody(new { userToken = _userToken, fileName = fileName, path = path, awsSize = size });

                    var response = client.Execute(request);
                    Utils.LogInfo("GalrodorAPI/GenerateAwsPath: response: " + response.Content);

                    var deserializer = new JsonDeserializer();
                    Dictionary<string, string> result = null;
                    try
                    {
                        result = deserializer.Deserialize<Dictionary<string, string>>(response);
                    }
                    catch (Exception ex)
                    {
                        Utils.LogInfo("GalrodorAPI/GenerateAwsPath: *** EXCEPTION! *** bad response | Exception details: " + ex);
                        return null;
                    }
                    // A reply without an id is treated as a refusal and gives null.
                    if (result.ContainsKey("id"))
                        return result;
                    else
                        return null;
                }
                else
                {
                    Utils.LogInfo("GalrodorAPI/GenerateAwsPath: *** ERROR! *** no internet connection");
                    return null;
                }                
            }
            else
            {
                Utils.LogInfo("GalrodorAPI/GenerateAwsPath: offline version - no api call need");
                return null;
            }
        }

        /// <summary>
        /// Re-registers the uploaded scanresult.html for a scan and returns the raw reply text
        /// unchanged. SyncServer reads specific values from it: "-1" and "1" are logged as failures
        /// and "-2" makes it request a new path. The file name is fixed and awsSize is always 0.
        /// </summary>
        public string SyncScanResult(NewScan scan)
        {
            _userToken = Globals.settings.token;
            var uuID = Globals.settings.uuid;
            var request = new RestRequest("syncNewUpload", Method.PUT);
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("Content-type", "application/json; charset=utf-8");
            request.AddBody(new
            {
                userToken = _userToken,
                file_name = "scanresult.html",
                path = scan.AwsFolder,
                awsSize = 0,
                scanId = scan.TorbeRioServerID,
                scanDate = scan.ScanDate.ToString("yyyy-MM-dd h:mm:ss"),
                userId = uuID
            });
            Utils.LogInfo("GalrodorAPI/SyncScanResult: file_name=" + "scanresult.html" + "; path=" + scan.AwsFolder + "; awsSize=" + 0.ToString() + "; scanID=" + scan.TorbeRioServerID + "; scanDate=" + scan.ScanDate.ToString("yyyy-MM-dd h:mm:ss"));

            var response = client.Execute(request);
            Utils.LogInfo("GalrodorAPI/SyncScanResult: response: " + response.Content);

            var deserializer = new JsonDeserializer();
            try
            {
                return response.Content;
            }
            catch (Exception ex)
            {
                Utils.LogInfo("GalrodorAPI/SyncScanResult: *** EXCEPTION! *** bad response | Exception details: " + ex);
                return "-1";
            }
        }

        /// <summary>
        /// Pushes a scan in three separate requests in this order: main details, display defaults,
        /// then B2C options. Company details are not part of this set; UpdateScanCompanyDetails or
        /// UpdateScanDetails send those. Each call repeats its own online and connection checks, so
        /// a connection lost midway leaves the server partly updated.
        /// </summary>
        public void UpdateScanFromTable(NewScan scanResult, ServiceType serviceType)
        {
            UpdateScanMainDetails(scanResult, serviceType);
            UpdateScanDefaults(scanResult, serviceType);
            UpdateScanB2c(scanResult, serviceType);
        }

        /// <summary>
        /// Sends the B2C link and scale settings for one scan, identified through GetScanID for the
        /// chosen storage. Offline builds and missing connections only log; the reply is logged and
        /// not checked.
        /// </summary>
        public void UpdateScanB2c(NewScan scanResult, ServiceType serviceType)
        {
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    _userToken = Globals.settings.token;
                    var request = new RestRequest("corescanb2cupdate", Method.POST);
                    request.RequestFormat = RestSharp.DataFormat.Json;
                    request.AddHeader("Content-type", "application/json; charset=utf-8");
                    // hideLinkId is the inverse of Zoom, so Zoom true sends "0"; changeLinkEnabled
                    // follows GTG directly. b2cScale maps the size label to an index: "50%" to
                    // "0", "75%" to "1", "100%" to "2", "125%" to "3", and any other label,
                    // including null, to "4".
                    request.AddBody(new
                    {
                        token = _userToken,
                        id = GetScanID(scanResult, serviceType),
                        hideLinkId = Convert.ToInt32(!scanResult.Zoom).ToString(),
                        changeLinkEnabled = Convert.ToInt32(scanResult.GTG).ToString(),
                        b2cScale = (scanResult.SizeValue == "50%" ? 0 : scanResult.SizeValue == "75%" ? 1 : scanResult.SizeValue == "100%" ? 2 : scanResult.SizeValue == "125%" ? 3 : 4).ToString()
                    });
                    var response = client.Execute(request);
                    Utils.LogInfo("GalrodorAPI/UpdateScanB2cDetails: response: " + response.Content);
                }
                else
                {
                    Utils.LogInfo("GalrodorAPI/UpdateScanB2cDetails: *** ERROR! *** no internet connection");
                    return;
                }
            }
            else
            {
                Utils.LogInfo("GalrodorAPI/UpdateScanB2cDetails: offline version - no api call need");
            }

        }
        /// <summary>
        /// Sends which pictures and extras the viewer shows for one scan. Each bool becomes "1" or
        /// "0" through Convert.ToInt32, and the spin interval is sent as text.
        /// </summary>
        public void UpdateScanDefaults(NewScan scanResult, ServiceType serviceType)
        {
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    _userToken = Globals.settings.token;
                    var request = new RestRequest("corescandefaultsupdate", Method.POST);
                    request.RequestFormat = RestSharp.DataFormat.Json;
                    request.AddHeader("Content-type", "application/json; charset=utf-8");
                    request.AddBody(new
                    {
                        token = _userToken,
                        id = GetScanID(scanResult, serviceType),
                        companyDetalesAndLogo = Convert.ToInt32(scanResult.CompanyDetalesAndLogo).ToString(),
                        frontPic = Convert.ToInt32(scanResult.FrontPic).ToString(),
                        backPic = Convert.ToInt32(scanResult.BackPic).ToString(),
                        rightPic = Convert.ToInt32(scanResult.RightPic).ToString(),
                        leftPic = Convert.ToInt32(scanResult.LeftPic).ToString(),
                        showCert = Convert.ToInt32(scanResult.ShowCert).ToString(),
                        spinInterval = scanResult.spinIterval.ToString()
                    });
                    var response = client.Execute(request);
                    Utils.LogInfo("GalrodorAPI/UpdateScanDefaults: response: " + response.Content);
                }
                else
                {
                    Utils.LogInfo("GalrodorAPI/UpdateScanDefaults: *** ERROR! *** no internet connection");
                    return;
                }
            }
            else
            {
                Utils.LogInfo("GalrodorAPI/UpdateScanDefaults: offline version - no api call need");
            }
        }
        /// <summary>
        /// Sends the contact block shown with a scan. Each empty scan field falls back to the
        /// account's settings: an empty ContactName becomes first_name, a space and last_name, and
        /// an empty Email becomes the account email in lower case. The logo is always the file name
        /// of the account logo, without its folder.
        /// </summary>
        public void UpdateScanCompanyDetails(NewScan scanResult, ServiceType serviceType)
        {
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    _userToken = Globals.settings.token;
                    var request = new RestRequest("corescancompanydetailsupdate", Method.POST);
                    request.RequestFormat = RestSharp.DataFormat.Json;
                    request.AddHeader("Content-type", "application/json; charset=utf-8");
                    request.AddBody(new
                    {
                        token = _userToken,
                        id = GetScanID(scanResult, serviceType),
                        company_name = string.IsNullOrEmpty(scanResult.CompanyName) ? Globals.settings.company_name : scanResult.CompanyName,
                        contact_name = string.IsNullOrEmpty(scanResult.ContactName) ? Globals.settings.first_name + " " + Globals.settings.last_name : scanResult.ContactName,
                        phone = string.IsNullOrEmpty(scanResult.Phone) ? Globals.settings.phone_number : scanResult.Phone,
                        email = string.IsNullOrEmpty(scanResult.Email) ? Globals.settings.email.ToLower() : scanResult.Email,
                        website = string.IsNullOrEmpty(scanResult.WebSite) ? Globals.settings.website : scanResult.WebSite,
                        company_logo = Path.GetFileName(Globals.settings.company_logo)
                    });
                    var response = client.Execute(request);
                    Utils.LogInfo("GalrodorAPI/UpdateScanCompanyDetails: response: " + response.Content);
                }
                else
                {
                    Utils.LogInfo("GalrodorAPI/UpdateScanCompanyDetails: *** ERROR! *** no internet connection");
                    return;
                }
            }
            else
            {
                Utils.LogInfo("GalrodorAPI/UpdateScanCompanyDetails: offline version - no api call need");
            }
        }
        /// <summary>
        /// Sends the stone and item details of one scan, with the IDs of both partner scans for a
        /// pair and the storage path for the chosen service type.
        /// </summary>
        public void UpdateScanMainDetails(NewScan scanResult, ServiceType serviceType)
        {
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    _userToken = Globals.settings.token;
                    var request = new RestRequest("corescanmaindetails", Method.POST); ;
                    request.RequestFormat = RestSharp.DataFormat.Json;
                    request.AddHeader("Content-type", "application/json; charset=utf-8");

                    var pair1ScanID = "";
                    var Pair2ScanID = "";

                    // Partner IDs come from the local database in the ID scheme that matches the
                    // target. A scan saved to the backend storage but pushed to another service
                    // still sends server IDs; FTP and local targets otherwise send their own IDs.
                    // Only the last branch catches errors from the lookups; there a failure leaves
                    // the IDs empty, which the body turns into "0".
                    if (scanResult.PairScan)
                    {
                        if (scanResult.savedAWS
                            && serviceType != ServiceType.AWS)
                        {
                            var pair1Scan = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan1No.ToString());
                            var pair2Scan = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan2No.ToString());
                            pair1ScanID = pair1Scan.TorbeRioServerID;
                            Pair2ScanID = pair2Scan.TorbeRioServerID;
                        }
                        else if (serviceType == ServiceType.FTP)
                        {
                            var pair1Scan = NewScansDB.GetScanByFTPScanID(scanResult.pair_scan1No.ToString());
                            var pair2Scan = NewScansDB.GetScanByFTPScanID(scanResult.pair_scan2No.ToString());

                            pair1ScanID = pair1Scan.FTPScanID;
                            Pair2ScanID = pair2Scan.FTPScanID;
                        }
                        else if (serviceType == ServiceType.Local)
                        {
                            var pair1Scan = NewScansDB.GetScanByLocalScanIDD(scanResult.pair_scan1No.ToString());
                            var pair2Scan = NewScansDB.GetScanByLocalScanIDD(scanResult.pair_scan2No.ToString());

                            pair1ScanID = pair1Scan.LocalScanID;
                            Pair2ScanID = pair2Scan.LocalScanID;
                        }
                        else
                        {
                            try
                            {
                                var pair1Scan = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan1No.ToString());
                                var pair2Scan = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan2No.ToString());
                                pair1ScanID = pair1Scan.TorbeRioServerID;
                                Pair2ScanID = pair2Scan.TorbeRioServerID;
                            }
                            catch { }

                        }
                    }

                    // The path is filled only when the scan is saved to the same kind of storage
                    // being targeted; for example a scan with savedFTP pushed as ServiceType.AWS
                    // sends an empty awsPath.
                    var awsPath = "";
                    if (scanResult.savedAWS && serviceType == ServiceType.AWS)
                    {
                        awsPath = scanResult.AwsFolder;
                    }
                    else if (scanResult.SavedExternalAws && serviceType == ServiceType.ExternalAWS)
                    {
                        awsPath = scanResult.AWSPath;
                    }
                    else if (scanResult.savedFTP && serviceType == ServiceType.FTP)
                    {
                        awsPath = scanResult.FTPPath;
                    }
                    else if (scanResult.savedLocal && serviceType == ServiceType.Local)
                    {
                        awsPath = scanResult.localPath;
                    }

                    var certFile = "";
                    var certLink = "";
                    var fileNoExt = "";
                    var ext = "";
                    if (!string.IsNullOrWhiteSpace(scanResult.certFile))
                    {
                        certFile = scanResult.certFile;
                        certLink = scanResult.certLink;
                        fileNoExt = Path.GetFileNameWithoutExtension(scanResult.certFile);
                        ext = Path.GetExtension(scanResult.certFile);
                    }

                    var certNumber = "";
                    if (!string.IsNullOrWhiteSpace(scanResult.Cert_Number))
                        certNumber = scanResult.Cert_Number;

                    // certFile goes out as a web-safe bare file name, or "" when none is set,
                    // while certNumber is sent as stored. Empty partner IDs become "0", so a
                    // single scan sends "0" for both.
                    request.AddBody(new
                    {
                        token = _userToken,
                        scanId = GetScanID(scanResult, serviceType),
                        name = scanResult.Name,
                        diamond_shape = scanResult.Shape,
                        diamond_color = scanResult.Color,
                        diamond_weight = scanResult.Weight,
                        diamond_clarity = scanResult.Clarity,
                        lab = scanResult.Lab,
                        comments = scanResult.Comments,
                        certFile = (!string.IsNullOrEmpty(scanResult.certFile)) ? Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)) : "",
                        certNumber = scanResult.Cert_Number,
                        numOfFrames = scanResult.NumOfFrames,
                        pair = (scanResult.PairScan) ? "1" : "0",
                        pair1ScanID = string.IsNullOrEmpty(pair1ScanID) ? "0" : pair1ScanID,
                        pair2ScanID = string.IsNullOrEmpty(Pair2ScanID) ? "0" : Pair2ScanID,
                        awsPath = awsPath,
                        item = scanResult.Item,
                        stype = scanResult.Stype,
                        sbackground = scanResult.SBackground,
                        cut = scanResult.Cut,
                        polish = scanResult.Polish,
                        symmetry = scanResult.Symmetry,
                        fluorescence = scanResult.Fluorescence,
                        depth = scanResult.Depth,
                        measurements = scanResult.Measurements,
                        culet = scanResult.Culet,
                        girdle = scanResult.Girdle,
                        table_diameter = scanResult.Table,
                        rap = scanResult.RAP,
                        carat = scanResult.Ct,
                        metal = scanResult.Metal,
                        setting_type = scanResult.Setting,
                        ctw = scanResult.CTW,
                        brand = scanResult.Brand,
                        catagory = scanResult.Catagory,
                        numOfStones = scanResult.NumOfStones,
                        rapnetvideoID = scanResult.RapnetVideoID,
                        rapnetpair1VideoID = scanResult.RapnetPair1VideoID,
                        rapnetpair2VideoID = scanResult.RapnetPair2VideoID
                    });

                    var response = client.Execute(request);
                    Utils.LogInfo("GalrodorAPI/UpdateScanMainDetails: response: " + response.Content);
                }
                else
                {
                    Utils.LogInfo("GalrodorAPI/UpdateScanMainDetails: *** ERROR! *** no internet connection");
                    return;
                }
            }
            else
            {
                Utils.LogInfo("GalrodorAPI/UpdateScanMainDetails: offline version - no api call need");
            }
        }

        /// <summary>
        /// Pushes every scan field in one coreupdate request: main details, display defaults, B2C
        /// options and company contact data together. Partner IDs and the storage path follow the
        /// same rules as UpdateScanMainDetails. Unlike that method, certFile is sent as the stored
        /// value rather than reduced to a web-safe name.
        /// </summary>
        public void UpdateScanDetails(NewScan scanResult, ServiceType serviceType)
        {
            
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    _userToken = Globals.settings.token;
                    var request = new RestRequest("coreupdate", Method.POST);
                    request.RequestFormat = RestSharp.DataFormat.Json;
                    request.AddHeader("Content-type", "application/json; charset=utf-8");

                    var pair1ScanID = "";
                    var Pair2ScanID = "";

                    if (scanResult.PairScan)
                    {
                        if (scanResult.savedAWS
                            && serviceType != ServiceType.AWS)
                        {
                            var pair1Scan = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan1No.ToString());
                            var pair2Scan = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan2No.ToString());
                            pair1ScanID = pair1Scan.TorbeRioServerID;
                            Pair2ScanID = pair2Scan.TorbeRioServerID;
                        }
                        else if (serviceType == ServiceType.FTP)
                        {
                            var pair1Scan = NewScansDB.GetScanByFTPScanID(scanResult.pair_scan1No.ToString());
                            var pair2Scan = NewScansDB.GetScanByFTPScanID(scanResult.pair_scan2No.ToString());

                            pair1ScanID = pair1Scan.FTPScanID;
                            Pair2ScanID = pair2Scan.FTPScanID;
                        }
                        else if (serviceType == ServiceType.Local)
                        {
                            var pair1Scan = NewScansDB.GetScanByLocalScanIDD(scanResult.pair_scan1No.ToString());
                            var pair2Scan = NewScansDB.GetScanByLocalScanIDD(scanResult.pair_scan2No.ToString());

                            pair1ScanID = pair1Scan.LocalScanID;
                            Pair2ScanID = pair2Scan.LocalScanID;
                        }
                        else
                        {
                            try
                            {
                                var pair1Scan = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan1No.ToString());
                                var pair2Scan = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan2No.ToString());
                                pair1ScanID = pair1Scan.TorbeRioServerID;
                                Pair2ScanID = pair2Scan.TorbeRioServerID;
                            }
                            catch { }

                        }
                    }

                    var awsPath = "";
                    if (scanResult.savedAWS && serviceType == ServiceType.AWS)
                        awsPath = scanResult.AwsFolder;
                    else if (scanResult.SavedExternalAws && serviceType == ServiceType.ExternalAWS)
                        awsPath = scanResult.AWSPath;
                    else if (scanResult.savedFTP && serviceType == ServiceType.FTP)
                        awsPath = scanResult.FTPPath;
                    else if (scanResult.savedLocal && serviceType == ServiceType.Local)
                        awsPath = scanResult.localPath;

                    var certFile = "";
                    var certLink = "";
                    var fileNoExt = "";
                    var ext = "";
                    if (!string.IsNullOrWhiteSpace(scanResult.certFile))
                    {
                        certFile = scanResult.certFile;
                        certLink = scanResult.certLink;
                        fileNoExt = Path.GetFileNameWithoutExtension(scanResult.certFile);
                        ext = Path.GetExtension(scanResult.certFile);
                    }

                    var certNumber = "";
                    if (!string.IsNullOrWhiteSpace(scanResult.Cert_Number))
                        certNumber = scanResult.Cert_Number;

                    // Owner is sent only when it holds a real value; empty, whitespace and the
                    // literal text "NULL" all take the first body, which omits the field rather
                    // than sending it blank. The two bodies are otherwise the same.
                    if (string.IsNullOrWhiteSpace(scanResult.Owner) || scanResult.Owner == "NULL")
                    {
                        request.AddBody(new
                        {
                            token = _userToken,
                            id = GetScanID(scanResult, serviceType),
                            name = scanResult.Name,
                            diamond_shape = scanResult.Shape,
                            diamond_color = scanResult.Color,
                            diamond_weight = scanResult.Weight,
                            diamond_clarity = scanResult.Clarity,
                            lab = scanResult.Lab,
                            comments = scanResult.Comments,
                            certFile = scanResult.certFile,
                            certNumber = scanResult.Cert_Number,
                            numOfFrames = scanResult.NumOfFrames,
                            companyDetalesAndLogo = Convert.ToInt32(scanResult.CompanyDetalesAndLogo).ToString(),
                            company_name = (string.IsNullOrEmpty(scanResult.CompanyName) ? Globals.settings.company_name : scanResult.CompanyName),
                            contact_name = string.IsNullOrEmpty(scanResult.ContactName) ? Globals.settings.first_name + " " + Globals.settings.last_name : scanResult.ContactName,
                            phone = (string.IsNullOrEmpty(scanResult.Phone) ? Globals.settings.phone_number : scanResult.Phone),
                            email = string.IsNullOrEmpty(scanResult.Email) ? Globals.settings.email.ToLower() : scanResult.Email,
                            website = string.IsNullOrEmpty(scanResult.WebSite) ? Globals.settings.website : scanResult.WebSite,
                            frontPic = Convert.ToInt32(scanResult.FrontPic).ToString(),
                            backPic = Convert.ToInt32(scanResult.BackPic).ToString(),
                            rightPic = Convert.ToInt32(scanResult.RightPic).ToString(),
                            leftPic = Convert.ToInt32(scanResult.LeftPic).ToString(),
                            showCert = Convert.ToInt32(scanResult.ShowCert).ToString(),
                            hideLinkId = Convert.ToInt32(!scanResult.Zoom).ToString(),
                            changeLinkEnabled = Convert.ToInt32(scanResult.GTG).ToString(),
                            pair = (scanResult.PairScan) ? "1" : "0",
                            b2cScale = (scanResult.SizeValue == "50%" ? 0 : scanResult.SizeValue == "75%" ? 1 : scanResult.SizeValue == "100%" ? 2 : scanResult.SizeValue == "125%" ? 3 : 4).ToString(),
                            pair1ScanID = string.IsNullOrEmpty(pair1ScanID) ? "0" : pair1ScanID,
                            pair2ScanID = string.IsNullOrEmpty(Pair2ScanID) ? "0" : Pair2ScanID,
                            company_logo = Path.GetFileName(Globals.settings.company_logo),
                            awsPath = awsPath,
                            item = scanResult.Item,
                            stype = scanResult.Stype,
                            sbackground = scanResult.SBackground,
                            cut = scanResult.Cut,
                            polish = scanResult.Polish,
                            symmetry = scanResult.Symmetry,
                            fluorescence = scanResult.Fluorescence,
                            depth = scanResult.Depth,
                            measurements = scanResult.Measurements,
                            culet = scanResult.Culet,
                            girdle = scanResult.Girdle,
                            table_diameter = scanResult.Table,
                            rap = scanResult.RAP,
                            carat = scanResult.Ct,
                            metal = scanResult.Metal,
                            setting_type = scanResult.Setting,
                            ctw = scanResult.CTW,
                            brand = scanResult.Brand,
                            catagory = scanResult.Catagory,
                            numOfStones = scanResult.NumOfStones,
                            rapnetvideoID = scanResult.RapnetVideoID,
                            rapnetpair1VideoID = scanResult.RapnetPair1VideoID,
                            rapnetpair2VideoID = scanResult.RapnetPair2VideoID
                        });
                    }
                    else
                    {
                        request.AddBody(new
                        {
                            token = _userToken,
                            id = GetScanID(scanResult, serviceType),
                            name = scanResult.Name,
                            diamond_shape = scanResult.Shape,
                            diamond_color = scanResult.Color,
                            diamond_weight = scanResult.Weight,
                            diamond_clarity = scanResult.Clarity,
                            lab = scanResult.Lab,
                            comments = scanResult.Comments,
                            certFile = scanResult.certFile,
                            certNumber = scanResult.Cert_Number,
                            numOfFrames = scanResult.NumOfFrames,
                            companyDetalesAndLogo = Convert.ToInt32(scanResult.CompanyDetalesAndLogo).ToString(),
                            company_name = (string.IsNullOrEmpty(scanResult.CompanyName) ? Globals.settings.company_name : scanResult.CompanyName),
                            contact_name = string.IsNullOrEmpty(scanResult.ContactName) ? Globals.settings.first_name + " " + Globals.settings.last_name : scanResult.ContactName,
                            phone = (string.IsNullOrEmpty(scanResult.Phone) ? Globals.settings.phone_number : scanResult.Phone),
                            email = string.IsNullOrEmpty(scanResult.Email) ? Globals.settings.email.ToLower() : scanResult.Email,
                            website = string.IsNullOrEmpty(scanResult.WebSite) ? Globals.settings.website : scanResult.WebSite,
                            frontPic = Convert.ToInt32(scanResult.FrontPic).ToString(),
                            backPic = Convert.ToInt32(scanResult.BackPic).ToString(),
                            rightPic = Convert.ToInt32(scanResult.RightPic).ToString(),
                            leftPic = Convert.ToInt32(scanResult.LeftPic).ToString(),
                            showCert = Convert.ToInt32(scanResult.ShowCert).ToString(),
                            hideLinkId = Convert.ToInt32(!scanResult.Zoom).ToString(),
                            changeLinkEnabled = Convert.ToInt32(scanResult.GTG).ToString(),
                            pair = (scanResult.PairScan) ? "1" : "0",
                            b2cScale = (scanResult.SizeValue == "50%" ? 0 : scanResult.SizeValue == "75%" ? 1 : scanResult.SizeValue == "100%" ? 2 : scanResult.SizeValue == "125%" ? 3 : 4).ToString(),
                            pair1ScanID = string.IsNullOrEmpty(pair1ScanID) ? "0" : pair1ScanID,
                            pair2ScanID = string.IsNullOrEmpty(Pair2ScanID) ? "0" : Pair2ScanID,
                            company_logo = Path.GetFileName(Globals.settings.company_logo),
                            awsPath = awsPath,
                            item = scanResult.Item,
                            stype = scanResult.Stype,
                            sbackground = scanResult.SBackground,
                            cut = scanResult.Cut,
                            polish = scanResult.Polish,
                            symmetry = scanResult.Symmetry,
                            fluorescence = scanResult.Fluorescence,
                            depth = scanResult.Depth,
                            measurements = scanResult.Measurements,
                            culet = scanResult.Culet,
                            girdle = scanResult.Girdle,
                            table_diameter = scanResult.Table,
                            rap = scanResult.RAP,
                            carat = scanResult.Ct,
                            metal = scanResult.Metal,
                            setting_type = scanResult.Setting,
                            ctw = scanResult.CTW,
                            brand = scanResult.Brand,
                            catagory = scanResult.Catagory,
                            numOfStones = scanResult.NumOfStones,
                            rapnetvideoID = scanResult.RapnetVideoID,
                            rapnetpair1VideoID = scanResult.RapnetPair1VideoID,
                            rapnetpair2VideoID = scanResult.RapnetPair2VideoID,
                            Owner = scanResult.Owner
                        });
                    }
                    var response = client.Execute(request);
                    Utils.LogInfo("GalrodorAPI/UpdateScanDetails: response: " + response.Content);
                }
                else
                {
                    Utils.LogInfo("GalrodorAPI/UpdateScanDetails: *** ERROR! *** no internet connection");
                    return;
                }
            }
            else
            {
                Utils.LogInfo("GalrodorAPI/UpdateScanDetails: offline version - no api call need");
            }
        }

        /// <summary>
        /// Returns the Sydelor logo file as base64 in its own image format, or "" when no path is
        /// set or loading fails. Going through Image and saving again re-encodes the picture
        /// instead of copying the file's bytes.
        /// </summary>
        private string GetUserLogo(ScanResult scanResult)
        {
            try
            {
                string logo64 = "";
                string logoPath = scanResult.SydelorLogo;
                if (!string.IsNullOrEmpty(logoPath))
                {
                    using (Image image = Image.FromFile(logoPath))
                    {
                        using (MemoryStream m = new MemoryStream())
                        {
                            image.Save(m, image.RawFormat);
                            logo64 = Convert.ToBase64String(m.ToArray());
                        }
                    }
                }

                return logo64;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns certificate text for the first scan's lab without splitting it into fields:
        /// trimmed XML for the "GIA" name, a JSON object string for "IGI" and the raw XML for
        /// "HRD". Each branch only checks that the text parses. Any failure, an unknown lab or no
        /// connection gives null.
        /// </summary>
        private string GetCertificateRawData(ScanResult scanResult)
        {
            if (!Utils.CheckInternet())
            {
                Utils.LogInfo("GalrodorAPI/GetCertificateRawData: *** ERROR! *** no internet connection");
                return null;
            }

            // ToUpper makes the lab match case-insensitive; a null lab throws here, outside any
            // try.
            var labName = scanResult.scan1.lab.ToUpper();
            Utils.LogInfo("GalrodorAPI/GetCertificateRawData: trying to get certificate");

            var certificateNumber = scanResult.scan1.certificateNum;
            var size = scanResult.scan1.size;

            if (labName == "GIA")
            {
                try
                {
                    var request = new RestRequest("gia", Method.POST);
                    request.RequestFormat = RestSharp.DataFormat.Json;
                    request.AddHeader("Content-type", "application/json; charset=utf-8");
                    request.AddBody(new { userToken = _userToken, reportNumber = certificateNumber, weight = size });

                    Utils.LogInfo("GalrodorAPI/GetCertificateRawData: cert_num=" + certificateNumber + "; weight=" + size);

                    var request11 = client.Execute(request);
                    // The body is HTML-decoded first so escaped angle brackets become real tags
                    // before the tag search below.
                    request11.Content = HttpUtility.HtmlDecode(request11.Content);

                    var xmlDoc = new XmlDocument();

                    var result = request11.Content;

                    // Escaped slashes turn back into plain ones and literal backslash-n pairs are
                    // removed, so closing tags written with an escaped slash can be found.
                    result = result.Replace("\\/", "/");
                    result = result.Replace("\\n", "");
                    // Keeps the text between the first opening return tag and the last closing
                    // one. For a body "ab<return>XYZ</return>", i1 is 2 + 8 = 10 and i2 is 13,
                    // leaving "XYZ".
                    int i1 = result.IndexOf("<return>") + "<return>".Length;
                    int i2 = result.LastIndexOf("</return>");
                    result = result.Substring(i1, i2 - i1);

                    // A fixed 42 leading characters are dropped before parsing; when fewer remain,
                    // Substring throws and the method falls through to null.
                    result = result.Substring(42, result.Length - 42);

                    // LoadXml only proves the text is well-formed; the string, not the document,
                    // is returned.
                    xmlDoc.LoadXml(result);
                    Utils.LogInfo("GalrodorAPI/GetCertificateRawData: XML loaded");

                    return result;
                }
                catch (Exception ex)
                {
                    Utils.LogInfo("GalrodorAPI/GetCertificateRawData: *** EXCEPTION! *** Exception details: " + ex);
                }
            }
            else if (labName == "IGI")
            {
                try
                {
                    Utils.LogInfo("TorberioAPI/GetCertificateRawData: Certificate From IGI");

                    var request = new RestRequest("IGIOnlineReport.asmx/ReportDetail");
                    // A separate client talks to the lab's own host, so the proxy set on the
                    // shared client in the constructor is not applied to this request.
                    var client2 = new RestClient();
                    client2.BaseUrl = new Uri("http://global.igiworldwide.com:8082");
                    request.Method = Method.GET;
                    request.AddParameter("Printno", certificateNumber);
                    var response = client2.Execute(request);

                    var xmlDoc = new XmlDocument();
                    var result = response.Content;
                    xmlDoc.LoadXml(result);
                    // Trim removes brackets only at the ends, so a body wrapping one object in an
                    // array, such as [{...}], becomes {...}; the parse below rejects anything that
                    // is still not a single object, and the method then returns null.
                    string json = xmlDoc.InnerText.Trim('[').Trim(']');
                    
                    try
                    {
                        // Convert String to Json Object
                        Newtonsoft.Json.Linq.JObject json2 = Newtonsoft.Json.Linq.JObject.Parse(json);
                        return json;
                    }
                    catch (Exception ex)
                    {
                        Utils.LogInfo("GalrodorAPI/GetCertificateRawData: *** EXCEPTION! *** Exception details: " + ex);
                    }
                }

                catch (Exception ex)
                {
                    Utils.LogInfo("GalrodorAPI/GetCertificateRawData: *** EXCEPTION! *** Exception details: " + ex);
                }
            }
            else if (labName == "HRD")
            {
                try
                {
                    Utils.LogInfo("TorberioAPI/GetCertificateRawData: Certificate From HRD");
                    
                    var request = new RestRequest("index.php");
                    var client2 = new RestClient();
                    client2.BaseUrl = new Uri("https://my.hrdantwerp.com/");
                    request.Method = Method.GET;
                    request.AddParameter("id", 46);
                    request.AddParameter("number", certificateNumber);
                    request.AddParameter("auth", "YOUR_HRD_AUTH_KEY");


                    var response = client2.Execute(request);
                    Utils.LogInfo("GalrodorAPI/GetCertificateRawData: HRD response: " + response.Content);
                    var xmlDoc = new XmlDocument();
                    var result = response.Content;
                    // Parsed only as a check; the raw response text is returned unchanged.
                    xmlDoc.LoadXml(result);

                    Utils.LogInfo("GalrodorAPI/GetCertificateRawData: XML loaded");

                    return result;
                }

                catch (Exception ex)
                {
                    Utils.LogInfo("GalrodorAPI/GetCertificateRawData: *** EXCEPTION! *** Exception details: " + ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Asks the backend to drop each listed scan from Sydelor, in parallel on the shared
        /// client. Each scan's SydelorDiamondID is reset to 0 and UploadToSydelor cleared as soon
        /// as Execute returns, whatever the server answered; only an exception keeps a scan's old
        /// values. The token is taken from _userToken as it stands.
        /// </summary>
        public void RemoveScanFromSydelor(List<ScanResult> scanResults)
        {
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    // Parallel.ForEach blocks until every scan has been handled, so the method
                    // returns only after all requests finish.
                    Parallel.ForEach(scanResults, scanResult =>
                    {
                        try
                        {
                            var request = new RestRequest("removeFromSydelor", RestSharp.Method.POST);
                            request.RequestFormat = RestSharp.DataFormat.Json;
                            request.AddHeader("Content-type", "application/json; charset=utf-8");
                            request.AddBody(new
                            {
                                userToken = _userToken,
                                diamondId = scanResult.SydelorDiamondID,
                            });

                            var response = client.Execute(request);
                            scanResult.SydelorDiamondID = 0;
                            scanResult.UploadToSydelor = false;
                            Utils.LogInfo("GalrodorAPI/RemoveScanFromSydelor: response: " + response.Content);
                        }
                        catch (Exception ex)
                        {
                            Utils.LogInfo("GalrodorAPI/RemoveScanFromSydelor", "ERROR", "Unable to remove diamonds from sydelor. Msg:" + ex.Message);
                        }
                    });
                }
                else
                {
                    Utils.LogInfo("GalrodorAPI/RemoveScanFromSydelor: *** ERROR! *** no internet connection");
                    return;
                }
            }
            else
            {
                Utils.LogInfo("GalrodorAPI/RemoveScanFromSydelor: offline version - no api call need");
            }
        }
        /// <summary>
        /// Assigns an owner uid to a scan id on the server after refreshing the token from
        /// settings; errors are logged and the reply is not checked.
        /// </summary>
        public void UpdateScanOwner(string scan_id, string ownerUid)
        {
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    _userToken = Globals.settings.token;
                    try
                    {
                        var request = new RestRequest("updateOwner", Method.POST);
                        request.RequestFormat = RestSharp.DataFormat.Json;
                        request.AddHeader("Content-type", "application/json; charset=utf-8");
                        request.AddBody(new
                        {
                            userToken = _userToken,
                            scan_id = scan_id,
                            owner = ownerUid
                        });
                        var response = client.Execute(request);
                        Utils.LogInfo("GalrodorAPI/UpdateScanOwner: response: " + response.Content);
                    }
                    catch (Exception ex)
                    {
                        Utils.LogInfo("GalrodorAPI/UpdateScanOwner", "ERROR", "Unable to update owner. Msg:" + ex.Message);
                    }
                }
                else
                {
                    Utils.LogInfo("GalrodorAPI/UpdateScanOwner: *** ERROR! *** no internet connection");
                    return;
                }
            }
            else
            {
                Utils.LogInfo("GalrodorAPI/UpdateScanOwner: offline version - no api call need");
            }
        }

        /// <summary>
        /// Asks the server for a scan's storage path and returns the body with every double quote
        /// and backslash removed, so a JSON string reply "a\/b" becomes a/b. A null body throws
        /// inside the try and gives "".
        /// </summary>
        public string GetScanPath(string TorbeRioServerID)
        {
            _userToken = Globals.settings.token;
            var uuID = Globals.settings.uuid;
            var request = new RestRequest("scanPath", Method.POST);
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("Content-type", "application/json; charset=utf-8");
            request.AddBody(new
            {
                userToken = _userToken,
                userId = uuID,
                scanId = TorbeRioServerID
            });

            var response = client.Execute(request);
            Utils.LogInfo("GalrodorAPI/GetScanPath: response: " + response.Content);

            var deserializer = new JsonDeserializer();
            try
            {
                return response.Content.Replace("\"","").Replace("\\","");
            }
            catch (Exception ex)
            {
                Utils.LogInfo("GalrodorAPI/GetScanPath: *** EXCEPTION! *** bad response | Exception details: " + ex);
                return "";
            }
        }

        /// <summary>
        /// Chooses which stored ID names the scan for a target: the local ID for Local, the FTP ID
        /// for FTP, and the server ID for AWS, ExternalAWS and any other value.
        /// </summary>
        string GetScanID(NewScan scanResult, ServiceType serviceType)
        {
            switch (serviceType)
            {
                case ServiceType.Local: return scanResult.LocalScanID;
                case ServiceType.AWS: return scanResult.TorbeRioServerID;
                case ServiceType.ExternalAWS: return scanResult.TorbeRioServerID;
                case ServiceType.FTP: return scanResult.FTPScanID;
                default: return scanResult.TorbeRioServerID;
            }
        }

        /// <summary>
        /// Tells the server a file was uploaded and, only when the reply body is exactly "[]", adds
        /// one to the current, total and monthly upload counts and saves settings. Any other reply,
        /// or no connection, returns false with the counters unchanged. An offline build skips all
        /// of this and returns true.
        /// </summary>
        public bool IncreaseScanCounter(string path)
        {
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    _userToken = Globals.settings.token;
                    var request = new RestRequest("increaseCounter", Method.PUT);
                    request.RequestFormat = RestSharp.DataFormat.Json;
                    request.AddHeader("Content-type", "application/json; charset=utf-8");
                    request.AddBody(new { userToken = _userToken, path = path });
                    Utils.LogInfo("GalrodorAPI/IncreaseScanCounter: path=" + path);

                    var response = client.Execute(request);
                    Utils.LogInfo("GalrodorAPI/IncreaseScanCounter: response: " + response.Content);

                    if (response.Content != "[]")
                    {
                        Utils.LogInfo("GalrodorAPI/IncreaseScanCounter: *** ERROR! *** increase counter failed");
                        return false;
                    }

                    Globals.settings.current_uploads++;
                    Globals.settings.uploaded_files++;
                    Globals.settings.monthly_uploaded_files++;
                    NewScansDB.UpdateSettings(Globals.settings.ToDictionary());
                }
                else
                {
                    Utils.LogInfo("GalrodorAPI/IncreaseScanCounter: *** ERROR! *** no internet connection");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Calls DeleteScan once for each storage the scan is saved in, in a fixed order: backend
        /// storage, external storage, FTP, local. An exception from any call stops the rest and
        /// reaches the caller; otherwise the result is true whatever each call returned.
        /// </summary>
        public bool DeleteScanEverywhere(NewScan scanResult)
        {
            if (scanResult.savedAWS)
            {
                DeleteScan(scanResult.AwsFolder, scanResult);
            }
            if (scanResult.SavedExternalAws)
            {
                DeleteScan(scanResult.AWSPath, scanResult);
            }
            if (scanResult.savedFTP)
            {
                DeleteScan(scanResult.FTPPath, scanResult);
            }
            if (scanResult.savedLocal)
            {
                DeleteScan(scanResult.localPath, scanResult);
            }

            return true;
        }
        /// <summary>
        /// Deletes the stored file at path through the backend. On HTTP 200 the scan is marked
        /// deleted and saved to the database, then its Rapnet videos are removed on a background
        /// task the method does not wait for. Any other status throws UnableToDeleteScanException
        /// and a missing connection throws InternetConnectionException; an offline build returns
        /// true without a request.
        /// </summary>
        public bool DeleteScan(string path, NewScan scanResult)
        {
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    _userToken = Globals.settings.token;
                    var request = new RestRequest("file/delete", Method.POST);
                    request.RequestFormat = RestSharp.DataFormat.Json;
                    request.AddHeader("Content-type", "application/json; charset=utf-8");
                    request.AddBody(new { userToken = _userToken, file_name = path });
                    Utils.LogInfo("GalrodorAPI/DeleteScan: file_name=" + path);

                    var response = client.Execute(request);
                    Utils.LogInfo("GalrodorAPI/DeleteScan: response: " + response.Content);

                    // Only an exact 200 status counts as deleted; any other status, including
                    // other 2xx codes, takes the error branch and throws.
                    if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // For deleted scans  
                            scanResult.deleted = true;
                            scanResult.RecStatus = RecordStatus.Deleted;
                            // The deletion is saved to the database before the background task
                            // starts, so the record stays marked deleted even if video removal
                            // later fails.
                            scanResult.AddUpdateScanInDB(false, false, "GalrodorAPI/DeleteScan 1704");

                            Task.Run(() =>
                            {
                                RapnetAPI raptNetAPI = new RapnetAPI();

                                // For a pair, the second video is deleted only inside the check on
                                // the first video ID, so when RapnetPair1VideoID is "0" neither is
                                // touched. Video IDs are parsed with int.Parse; a non-numeric ID
                                // throws inside the task, where nothing observes it.
                                if (scanResult.PairScan)
                                {
                                    if (scanResult.RapnetPair1VideoID != "0")
                                    {
                                        var apiResultObject = raptNetAPI.DeleteVideo(int.Parse(scanResult.RapnetPair1VideoID), Globals.settings.RapnetIDNumber);
                                        if (apiResultObject.Status == StatusEnum.Success)
                                        {
                                            var tempScan = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan1No.ToString());
                                            // Resetting an ID to "0" changes only this object; the
                                            // database save ran before the task started.
                                            scanResult.RapnetPair1VideoID = "0";
                                        }
                                        var apiResult = raptNetAPI.DeleteVideo(int.Parse(scanResult.RapnetPair2VideoID), Globals.settings.RapnetIDNumber);
                                        var tempScan2 = NewScansDB.GetScanByTorbeRioServerID(scanResult.pair_scan2No.ToString());
                                        if (apiResult.Status == StatusEnum.Success)
                                        {
                                            scanResult.RapnetPair2VideoID = "0";
                                        }
                                    }
                                }
                                else
                                {
                                    if (scanResult.RapnetVideoID != "0")
                                    {
                                        var apiResultObject = raptNetAPI.DeleteVideo(int.Parse(scanResult.RapnetVideoID), Globals.settings.RapnetIDNumber);
                                        if (apiResultObject.Status == StatusEnum.Success)
                                        {
                                            scanResult.RapnetVideoID = "0";
                                        }
                                    }
                                }
                            });
                        }
                        else
                        {
                            Utils.LogInfo("GalrodorAPI/DeleteScan", "ERROR", response.ErrorMessage);
                            throw new UnableToDeleteScanException(response.ErrorMessage);
                        }
                    }
                else
                {
                    Utils.LogInfo("GalrodorAPI/DeleteScan: *** ERROR! *** no internet connection");
                    throw new InternetConnectionException("no internet connection");
                }
            }
            else
            {
                Utils.LogInfo("GalrodorAPI/DeleteScan: offline version - no api call need");
            }
            return true;
        }


        /// <summary>
        /// Same delete flow for the ScanResult type: the file is removed on the server and videos
        /// are deleted in the background, but the scan is not marked deleted or saved here. Video
        /// IDs are already integers, so nothing is parsed, and the second pair video is tried
        /// whatever happened to the first.
        /// </summary>
        public bool DeleteScan(string path, ScanResult scanResult)
        {
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    _userToken = Globals.settings.token;
                    var request = new RestRequest("file/delete", Method.POST);
                    request.RequestFormat = RestSharp.DataFormat.Json;
                    request.AddHeader("Content-type", "application/json; charset=utf-8");
                    request.AddBody(new { userToken = _userToken, file_name = path });
                    Utils.LogInfo("GalrodorAPI/DeleteScan: file_name=" + path);

                    var response = client.Execute(request);
                    Utils.LogInfo("GalrodorAPI/DeleteScan: response: " + response.Content);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        Task.Run(() =>
                        {
                            RapnetAPI raptNetAPI = new RapnetAPI();

                            if (scanResult.scanType == ScanType.Pair)
                            {
                                if (raptNetAPI.DeleteVideo(scanResult.pair_scan1_rapnet_videoID, Globals.settings.RapnetIDNumber).Status == StatusEnum.Success)
                                {
                                    var tempScan = NewScansDB.GetScan(scanResult.pair_scan1No);
                                    scanResult.pair_scan1_rapnet_videoID = 0;
                                }
                                var apiResult = raptNetAPI.DeleteVideo(scanResult.pair_scan2_rapnet_videoID, Globals.settings.RapnetIDNumber);
                                var tempScan2 = NewScansDB.GetScan(scanResult.pair_scan2No);
                                if (apiResult.Status == StatusEnum.Success)
                                {
                                    scanResult.pair_scan2_rapnet_videoID = 0;
                                }
                            }
                            else
                            {
                                if (raptNetAPI.DeleteVideo(scanResult.scan1.VideoID, Globals.settings.RapnetIDNumber).Status == StatusEnum.Success)
                                {
                                    scanResult.scan1.VideoID = 0;
                                }
                            }
                        });
                    }
                    else
                    {
                        Utils.LogInfo("GalrodorAPI/DeleteScan", "ERROR", response.ErrorMessage);
                        throw new UnableToDeleteScanException(response.ErrorMessage);
                    }
                }
                else
                {
                    Utils.LogInfo("GalrodorAPI/DeleteScan: *** ERROR! *** no internet connection");
                    throw new InternetConnectionException("no internet connection");
                }
            }
            else
            {
                Utils.LogInfo("GalrodorAPI/DeleteScan: offline version - no api call need");
            }
            return true;
        }

       
        /// <summary>
        /// Looks up a grading report by lab name and certificate number and returns its fields as a
        /// string map. Possible keys are color, shape, clarity, cut, comment, errMsg, certUrl, and
        /// size or carat depending on the lab. Returns null with no connection and an empty map for
        /// an unknown lab. Errors come back through errMsg and a saved PDF path through certUrl,
        /// with "" meaning none.
        /// </summary>
        internal Dictionary<string, string> GetCertificate(string type, string certNum, string size)
        {
            if (!Utils.CheckInternet())
            {
                Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** no internet connection");
                return null;
            }

            // type is upper-cased so lab names match in any case; a null type throws here.
            type = type.ToUpper();
            Utils.LogInfo("GalrodorAPI/GetCertificate: trying to get certificate");
            var result = new Dictionary<string, string>();

            if (type == "GIA")
            {
                try
                {
                    var request = new RestRequest("gia", Method.POST);
                    request.RequestFormat = RestSharp.DataFormat.Json;
                    request.AddHeader("Content-type", "application/json; charset=utf-8");
                    // Keeps only the first number in size, so "1.02ct" sends 1.02, "0.5 carat"
                    // sends 0.5 and text without digits sends "". The cleaned value is also what
                    // GetGiaPDF receives.
                    size = Regex.Match(size, @"[0-9]+(?:\.[0-9]*)?").Value;
                    request.AddBody(new { userToken = _userToken, reportNumber = certNum, weight = size });

                    Utils.LogInfo("GalrodorAPI/GetCertificate: cert_num=" + certNum + "; weight=" + size);

                    var request11 = client.Execute(request);
                    request11.Content = HttpUtility.HtmlDecode(request11.Content);

                    Utils.LogInfo("GalrodorAPI/GetCertificate: GIA response: " + request11.Content);
                    // Pares string to Object        
                    JObject json2 = JObject.Parse(request11.Content);
                    // Get Attributes
                    var status = json2["status"].ToString();
                    // Only the first report in reportDtls.reportDtl is read; a missing path or
                    // field throws into the catch, which leaves result without report fields
                    // because nothing has been added yet.
                    var reportDetail = json2["reportDtls"]["reportDtl"][0];
                    string color = reportDetail["color"].ToString();
                    string clarity = reportDetail["clarity"].ToString();
                    string weight = reportDetail["weight"].ToString();
                    string shape = reportDetail["fullShapeDescription"].ToString();
                    string cut = reportDetail["finalCut"].ToString();
                    string comment = reportDetail["reportComments"].ToString();
                    string errMsg = reportDetail["message"].ToString();
                    bool IsPdfAvailable = false;
                    try
                    {
                        // A missing or non-boolean isPdfAvailable leaves the flag false, so no PDF
                        // is requested and certUrl is "".
                        IsPdfAvailable = (bool)reportDetail["isPdfAvailable"];
                    }
                    catch(Exception ex)
                    {

                    }
                    // When color is exactly "*", colorDesc is used instead, with its "[*]," marker
                    // removed, so "[*],X" becomes "X".
                    if (color == "*")
                    {
                        color = reportDetail["colorDesc"].ToString();
                        color = color.Replace("[*],", "");
                    }
                    result.Add("color", color);
                    result.Add("shape", shape);
                    result.Add("clarity", clarity);
                    result.Add("cut", cut);
                    result.Add("size", weight);
                    result.Add("comment", comment);
                    result.Add("errMsg", errMsg);
                    // GetGiaPDF adds certUrl and may overwrite errMsg; if it throws, for example
                    // on a body that is not base64, the catch below replaces errMsg while the
                    // fields added above stay.
                    if (IsPdfAvailable)
                    {
                        GetGiaPDF(certNum, size, result);
                    }
                    else
                    {
                        result.Add("certUrl", "");
                    }
                }
                catch (Exception ex)
                {
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** EXCEPTION! *** Exception details: " + ex);
                    if (!result.ContainsKey("errMsg"))
                    {
                        result.Add("errMsg", "Error while connecting to GIA");
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key added to GiaResult");
                    }
                    else
                    {
                        result["errMsg"] = "Error while connecting to GIA";
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key modified in GiaResult");
                    }

                }

            }
            else if (type == "IGI")
            {
                try
                {
                    Utils.LogInfo("TorberioAPI/GetCertificate: Certificate From IGI");

                    var request = new RestRequest("IGIOnlineReport.asmx/ReportDetail");
                    var client2 = new RestClient();
                    client2.BaseUrl = new Uri("http://igi.org:8082");
                    request.Method = Method.GET;
                    request.AddParameter("Printno", certNum);
                    var response = client2.Execute(request);

                    var xmlDoc = new XmlDocument();
                    var content = response.Content;
                    xmlDoc.LoadXml(content);
                    // The lab's reply is XML whose text is a JSON array holding one object, so the
                    // outer brackets are trimmed and the text parsed as a single object.
                    Newtonsoft.Json.Linq.JObject json2 = Newtonsoft.Json.Linq.JObject.Parse(xmlDoc.InnerText.Trim('[').Trim(']'));
                    string shape = json2["SHAPE AND CUT"].ToString();
                    string color = json2["COLOR GRADE"].ToString();
                    string clarity = json2["CLARITY GRADE"].ToString();
                    string carat = json2["CARAT WEIGHT"].ToString();
                    string comment = json2["DESCRIPTION"].ToString();
                    Utils.LogInfo("GalrodorAPI/GetCertificate: XML loaded");
                    result.Add("shape", shape);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: IGIResult[\"shape\"]=" + result["shape"]);
                    result.Add("color", color);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: IGIResult[\"color\"]=" + result["color"]);
                    result.Add("clarity", clarity);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: IGIResult[\"clarity\"]=" + result["clarity"]);
                    // cut is filled with the same SHAPE AND CUT value as shape.
                    result.Add("cut", shape);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: IGIResult[\"cut\"]=" + result["cut"]);
                    result.Add("comment", comment);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: IGIResult[\"comment\"]=" + result["comment"]);
                    result.Add("carat", carat);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: IGIResult[\"carat\"]=" + result["carat"]);

                    // The PDF step has its own try: a failure there adds an empty certUrl but
                    // keeps the parsed fields and leaves errMsg to the check after it.
                    try
                    {
                        Utils.LogInfo("GalrodorAPI/GetCertificate: IGIResult have PDF certificate");
                        var request2 = new RestRequest("viewpdf.php");
                        var client3 = new RestClient();
                        client3.BaseUrl = new Uri(" http://igi.org/viewpdf.php");
                        request2.AddParameter("r", certNum);
                        request2.RequestFormat = DataFormat.Json;
                        request2.AddHeader("Content-type", "application/json; charset=utf-8");

                        var test = client3.Execute(request2);
                        Utils.LogInfo("GalrodorAPI/GetCertificate: requesting PDF cert from server");

                        // The PDF is saved as the certificate number plus .pdf under
                        // Globals.local_path, the same name used for the other labs and by
                        // GetGiaPDF, so fetching the same number again overwrites the file.
                        var tempPath = Globals.local_path + "\\" + certNum + ".pdf";
                        var fileContent = test.RawBytes;
                        Utils.LogInfo("GalrodorAPI/GetCertificate: pdf encoded size: " + fileContent.Length);

                        // An empty download counts as a missing certificate: errMsg is set to a
                        // not-found message and certUrl to "".
                        if (fileContent.Length == 0)
                        {
                            if (!result.ContainsKey("errMsg"))
                            {
                                result.Add("errMsg", "Certificate not found!");
                                Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** certificate file not found on server");
                            }
                            else
                            {
                                result["errMsg"] = "Certificate not found!";
                                Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** certificate file not found on server");
                            }
                            result.Add("certUrl", "");
                        }
                        else
                        {
                            try
                            {
                                File.WriteAllBytes(tempPath, fileContent);
                                result.Add("certUrl", tempPath);
                            }
                            catch (Exception ex)
                            {
                                Utils.LogInfo("GalrodorAPI/GetCertificate: *** EXCEPTION! *** certificate saving failed | Exception details: " + ex);
                                if (!result.ContainsKey("errMsg"))
                                {
                                    result.Add("errMsg", "Error while saving PDF certificate");
                                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key added to GiaResult");
                                }
                                else
                                {
                                    result["errMsg"] = "Error while saving PDF certificate";
                                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key modified in GiaResult");
                                }
                                result.Add("certUrl", "");
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        result.Add("certUrl", "");
                    }
                    // Guarantees errMsg exists, as "" when no step reported a problem, so callers
                    // can read it without a key check.
                    if (!result.ContainsKey("errMsg"))
                        result["errMsg"] = "";
                }
                catch (Exception ex)
                {
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** EXCEPTION! *** Exception details: " + ex);
                    if (!result.ContainsKey("errMsg"))
                    {
                        result.Add("errMsg", "Cannot retrieve details & certificate." + System.Environment.NewLine + "Please check certificate number and try again.");
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key added to IGIResult");
                    }
                    else
                    {
                        result["errMsg"] = "Cannot retrieve details & certificate." + System.Environment.NewLine + "Please check certificate number and try again.";
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key modified in IGIResult");
                    }
                }
            }
            else if (type == "HRD")
            {
                try
                {
                    Utils.LogInfo("TorberioAPI/GetCertificate: Certificate From HRD");

                    var request = new RestRequest("index.php");
                    var client2 = new RestClient();
                    client2.BaseUrl = new Uri("https://my.hrdantwerp.com/");
                    request.Method = Method.GET;
                    request.AddParameter("id", 46);
                    request.AddParameter("number", certNum);
                    request.AddParameter("auth", "YOUR_HRD_AUTH_KEY");


                    var response = client2.Execute(request);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: GIA response: " + response.Content);
                    var xmlDoc = new XmlDocument();
                    var content = response.Content;
                    xmlDoc.LoadXml(content);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: XML loaded");
                    // Fields are read by fixed XML paths; a missing node makes SelectSingleNode
                    // return null and the InnerText read throws, which the catch turns into a
                    // connection error message.
                    var shape = xmlDoc.SelectSingleNode("/Report/Results/Shape/ShapeCode").InnerText;
                    result.Add("shape", shape);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: HrdResult[\"shape\"]=" + result["shape"]);

                    var carat = xmlDoc.SelectSingleNode("/Report/Results/Carat").InnerText;
                    result.Add("carat", carat);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: HrdResult[\"carat\"]=" + result["carat"]);

                    var color = xmlDoc.SelectSingleNode("/Report/Results/ColourGrade/ColourCode").InnerText;
                    // An empty colour code falls back to the colour description, with any "[*],"
                    // marker removed.
                    if (color == "")
                    {
                        color = xmlDoc.SelectSingleNode("/Report/Results/ColourGrade/ColourDescription").InnerText;
                        color = color.Replace("[*],", "");
                    }
                    result.Add("color", color);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: HrdResult[\"color\"]=" + result["color"]);

                    var clarity = xmlDoc.SelectSingleNode("/Report/Results/ClarityGrade/ClarityDescription").InnerText;
                    result.Add("clarity", clarity);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: HrdResult[\"clarity\"]=" + result["clarity"]);

                    // cut is taken from the polish code node.
                    var cut = xmlDoc.SelectSingleNode("/Report/Results/Cut/Polish/PolishCode").InnerText;
                    result.Add("cut", cut);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: HrdResult[\"cut\"]=" + result["cut"]);

                    var comment = xmlDoc.SelectSingleNode("/Report/Remarks/Remark").InnerText;
                    result.Add("comment", comment);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: HrdResult[\"comment\"]=" + result["comment"]);

                    // errMsg starts empty here; the PDF steps below replace it only when the
                    // download is empty or saving fails.
                    result.Add("errMsg", "");
                    Utils.LogInfo("GalrodorAPI/GetCertificate: HrdResult[\"errMsg\"]=" + result["errMsg"]);

                    // Tries the C report first and the CF report second; with neither, certUrl is
                    // "".
                    var xmlNode = xmlDoc.SelectSingleNode("/Report/AvailableReports/C/UrlPDF") ?? xmlDoc.SelectSingleNode("/Report/AvailableReports/CF/UrlPDF");
                    if (xmlNode != null)
                    {
                        Utils.LogInfo("GalrodorAPI/GetCertificate: HrdResult have PDF certificate");
                        var hrdUrl = xmlNode.InnerText;

                        var request2 = new RestClient { BaseUrl = new Uri(hrdUrl) };
                        request = new RestRequest("", Method.GET);
                        request.RequestFormat = RestSharp.DataFormat.Json;
                        request.AddHeader("Content-type", "application/json; charset=utf-8");

                        Utils.LogInfo("GalrodorAPI/GetCertificate: requesting PDF cert from server");
                        // The PDF comes straight from the URL found in the XML, downloaded as raw
                        // bytes rather than through Execute.
                        var response2 = request2.DownloadData(request);
                        var tempPath = Globals.local_path + "\\" + certNum + ".pdf";

                        Utils.LogInfo("GalrodorAPI/GetCertificate: pdf encoded size: " + response2.Length);

                        if (response2.Length == 0)
                        {
                            if (!result.ContainsKey("errMsg"))
                            {
                                result.Add("errMsg", "Certificate not found!");
                                Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** certificate file not found on server");
                            }
                            else
                            {
                                result["errMsg"] = "Certificate not found!";
                                Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** certificate file not found on server");
                            }
                            result.Add("certUrl", "");
                        }
                        else
                        {
                            try
                            {
                                File.WriteAllBytes(tempPath, response2);
                                Utils.LogInfo("GalrodorAPI/GetCertificate: pdf certificate saved to " + tempPath);

                                result.Add("certUrl", tempPath);
                            }
                            catch (Exception ex)
                            {
                                Utils.LogInfo("GalrodorAPI/GetCertificate: *** EXCEPTION! *** certificate saving failed | Exception details: " + ex);
                                if (!result.ContainsKey("errMsg"))
                                {
                                    result.Add("errMsg", "Error while saving PDF certificate");
                                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key added to GiaResult");
                                }
                                else
                                {
                                    result["errMsg"] = "Error while saving PDF certificate";
                                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key modified in GiaResult");
                                }
                                result.Add("certUrl", "");
                            }
                        }
                    }
                    else
                    {
                        result.Add("certUrl", "");
                    }
                }
                catch (Exception ex)
                {
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** EXCEPTION! *** Exception details: " + ex);
                    if (!result.ContainsKey("errMsg"))
                    {
                        result.Add("errMsg", "Error while connecting to HRD");
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key added to HrdResult");
                    }
                    else
                    {
                        result["errMsg"] = "Error while connecting to HRD";
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key modified in HrdResult");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Fetches the PDF through the backend and adds certUrl on every path that does not throw:
        /// the saved path on success, "" when the decoded file is empty or the write fails, with
        /// errMsg set to match. The body must be a JSON string of base64; quotes are stripped and
        /// the rest decoded, and invalid base64 throws out to the caller's catch. certificateResult
        /// must not yet hold certUrl, because Add would throw.
        /// </summary>
        private void GetGiaPDF(string certNum, string size, Dictionary<string, string> certificateResult)
        {
            Utils.LogInfo("GalrodorAPI/GetCertificate: GiaResult have PDF certificate");

            var request = new RestRequest("gia/PDF", Method.POST);
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("Content-type", "application/json; charset=utf-8");
            Utils.LogInfo("GalrodorAPI/GetCertificate: requesting PDF cert from server");
            // The size is reduced to its first number again, so GetHalfGiaCertificate can pass it
            // in unprocessed.
            size = Regex.Match(size, @"[0-9]+(?:\.[0-9]*)?").Value;
            request.AddBody(new { userToken = _userToken, reportNumber = certNum, weight = size });
            var response = client.Execute(request);

            var tempPath = Globals.local_path + "\\" + certNum + ".pdf";

            var encodedString = response.Content.Replace("\"", "");
            byte[] decodedBytes = Convert.FromBase64String(encodedString);

            Utils.LogInfo("GalrodorAPI/GetCertificate: pdf encoded size: " + decodedBytes.Length);

            if (decodedBytes.Length == 0)
            {
                if (!certificateResult.ContainsKey("errMsg"))
                {
                    certificateResult.Add("errMsg", "Certificate not found!");
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** certificate file not found on server");
                }
                else
                {
                    certificateResult["errMsg"] = "Certificate not found!";
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** certificate file not found on server");
                }
                certificateResult.Add("certUrl", "");
            }
            else
            {
                try
                {
                    File.WriteAllBytes(tempPath, decodedBytes);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: pdf certificate saved to " + tempPath);

                    certificateResult.Add("certUrl", tempPath);
                }
                catch (Exception ex)
                {
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** EXCEPTION! *** certificate saving failed | Exception details: " + ex);
                    if (!certificateResult.ContainsKey("errMsg"))
                    {
                        certificateResult.Add("errMsg", "Error while saving PDF certificate");
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key added to GiaResult");
                    }
                    else
                    {
                        certificateResult["errMsg"] = "Error while saving PDF certificate";
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key modified in GiaResult");
                    }
                    certificateResult.Add("certUrl", "");
                }

            }
        }

        /// <summary>
        /// Queries a second report service whose address comes from resources, and fills shape,
        /// color, size, comment and errMsg from the first report, then certUrl through GetGiaPDF or
        /// as "". Returns null with no connection; any failure sets errMsg to a connection message.
        /// </summary>
        internal Dictionary<string, string> GetHalfGiaCertificate(string type, string certNum, string size)
        {
            if (!Utils.CheckInternet())
            {
                Utils.LogInfo("GalrodorAPI/GetHalfGiaCertificate: *** ERROR! *** no internet connection");
                return null;
            }

            Utils.LogInfo("GalrodorAPI/GetHalfGiaCertificate: trying to get certificate");
            var result = new Dictionary<string, string>();

            try
            {
                // The base address is read from resources on each call, and the request has no
                // resource path, so it posts to that address itself.
                var baseUrl = new Uri(Properties.Resources.halfGiaBaseUrl);
                var client2 = new RestClient { BaseUrl = baseUrl };
                var ipAddress = "203.0.113.10";
                var events = new List<object>();
                events.Add(new
                {
                    reportNumber = certNum
                });

                var request = new RestRequest(Method.POST);
                request.RequestFormat = RestSharp.DataFormat.Json;
                request.AddHeader("Content-type", "application/json; charset=utf-8");
                // The body nests the report number two levels down, as
                // {"param":{"IP":...},"records":{"records":[{"reportNumber":certNum}]}}, with a
                // fixed IP string in param.
                request.AddJsonBody(new
                {
                    param = new
                    {
                        IP = ipAddress
                    },
                    records = new
                    {
                        records = events
                    }
                });

                Utils.LogInfo("GalrodorAPI/GetHalfGiaCertificate: ipAddress=" + ipAddress + "; cert_num=" + certNum);

                var response = client2.Execute(request);
                Utils.LogInfo("GalrodorAPI/GetHalfGiaCertificate: GIA response: " + response.Content);

                // Every field below reads the first entry of reportDtls.reportDtl; a missing entry
                // throws into the catch.
                JObject json = JObject.Parse(response.Content);
                var shape = json["reportDtls"]["reportDtl"][0]["identTblShape"].ToString();
                result.Add("shape", shape);
                Utils.LogInfo("GalrodorAPI/GetHalfGiaCertificate: GiaResult[\"shape\"]=" + result["shape"]);
                var color = json["reportDtls"]["reportDtl"][0]["color"].ToString();
                // Tildes in the colour are turned into comma-separated text, so "A~B" becomes "A,
                // B".
                color = color.Replace("~", ", ");
                result.Add("color", color);
                Utils.LogInfo("GalrodorAPI/GetHalfGiaCertificate: GiaResult[\"color\"]=" + result["color"]);
                var weight = json["reportDtls"]["reportDtl"][0]["identTblWeight"].ToString();
                result.Add("size", weight);
                Utils.LogInfo("GalrodorAPI/GetHalfGiaCertificate: GiaResult[\"size\"]=" + result["size"]);
                var comment = json["reportDtls"]["reportDtl"][0]["identTblComments"].ToString();
                result.Add("comment", comment);
                Utils.LogInfo("GalrodorAPI/GetHalfGiaCertificate: GiaResult[\"comment\"]=" + result["comment"]);
                // errMsg is read from errorDtls.errorMsg; if that path is absent the read throws
                // and the catch writes its own message.
                var errMsg = json["errorDtls"]["errorMsg"].ToString();
                result.Add("errMsg", errMsg);
                Utils.LogInfo("GalrodorAPI/GetHalfGiaCertificate: GiaResult[\"errMsg\"]=" + result["errMsg"]);

                // The PDF is fetched only when isPdfAvailable renders exactly as TRUE; the
                // comparison is case-sensitive.
                if (json["reportDtls"]["reportDtl"][0]["isPdfAvailable"].ToString() == "TRUE")
                {
                    GetGiaPDF(certNum, size, result);
                }
                else
                {
                    result.Add("certUrl", "");
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("GalrodorAPI/GetCertificate: *** EXCEPTION! *** Exception details: " + ex);
                if (!result.ContainsKey("errMsg"))
                {
                    result.Add("errMsg", "Error while connecting to GIA");
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key added to GiaResult");
                }
                else
                {
                    result["errMsg"] = "Error while connecting to GIA";
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key modified in GiaResult");
                }
            }

            return result;
        }

        /// <summary>
        /// Re-syncs every stored scan whose status is UploadComplete. Each reply from
        /// SyncScanResult decides the path: "-1" and "1" are logged, "-2" gets a fresh upload path
        /// plus new share and embed URLs, and then the full details are pushed with
        /// UpdateScanDetails for ServiceType.AWS whatever the reply was. If a fresh path cannot be
        /// generated, the loop ends and the remaining scans are not synced.
        /// </summary>
        public void SyncServer()
        {
            var scansForSync = NewScansDB.GetScans(null, false, true).Where(scan => scan.RecStatus == RecordStatus.UploadComplete).ToList();

            foreach (var scan in scansForSync)
            {
                var response = SyncScanResult(scan);

                if (response == "-1")
                {
                    Utils.LogInfo("GalrodorAPI/SyncServer: Error: Unable to upload =  " + scan.Name);
                }
                else if (response == "-2")
                {
                    // GenerateAwsPath is called on Globals.TorberioAPI rather than on this
                    // instance.
                    var scanPath = Globals.TorberioAPI.GenerateAwsPath("scanresult.html", scan.AwsFolder, 0, true);
                    if (scanPath == null)
                    {
                        Utils.LogInfo("GalrodorAPI/SyncServer: *** ERROR! *** unable to generate new AWS Path");
                        return;
                    }
                    var client = new AwsService();
                    scan.TorbeRioServerPath = client.GetScanUrl(scan, scanPath["share"], false, false);
                    scan.TorbeRioServerEmbededPath = client.GetScanUrl(scan, scanPath["embed"], true, false);
                    // The new id replaces TorbeRioServerID before UpdateScanDetails runs, so that
                    // push targets the new server record through GetScanID.
                    scan.TorbeRioServerID = scanPath["id"];
                }

                if (response == "1")
                {
                    Utils.LogInfo("GalrodorAPI/SyncServer: Error: Unable to upload =  " + scan.Name);
                }

                UpdateScanDetails(scan, ServiceType.AWS);
            }
        }

        /// <summary>
        /// Creates or edits a user as a scan owner and returns the server's user_id, or null when
        /// offline, without a connection, on any error or when the reply lacks user_id. owner must
        /// carry first_name, last_name, email, company_name, phone, comments, cloud_storage,
        /// external_ftp and external_cloud; a missing one throws KeyNotFoundException, which the
        /// outer catch turns into null.
        /// </summary>
        public string AddEditUserAsOwner(Dictionary<string,string> owner)
        {
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    _userToken = Globals.settings.token;
                    try
                    {
                        var request = new RestRequest("publicCamUserManager", Method.POST);
                        request.RequestFormat = RestSharp.DataFormat.Json;
                        request.AddHeader("Content-type", "application/json; charset=utf-8");
                        // The presence of new_email selects the edit form, sending the current
                        // email with its replacement; without it the same fields go out without
                        // new_email.
                        if(owner.ContainsKey("new_email"))
                        {
                            request.AddBody(new
                            {
                                userToken = _userToken,
                                first_name = owner["first_name"],
                                last_name = owner["last_name"],
                                email = owner["email"],
                                company_name = owner["company_name"],
                                phone = owner["phone"],
                                comments = owner["comments"],
                                cloud_storage = owner["cloud_storage"],
                                external_ftp = owner["external_ftp"],
                                external_cloud = owner["external_cloud"],
                                new_email = owner["new_email"]
                            });
                        }
                        else
                        {
                            request.AddBody(new
                            {
                                userToken = _userToken,
                                first_name = owner["first_name"],
                                last_name = owner["last_name"],
                                email = owner["email"],
                                company_name = owner["company_name"],
                                phone = owner["phone"],
                                comments = owner["comments"],
                                cloud_storage = owner["cloud_storage"],
                                external_ftp = owner["external_ftp"],
                                external_cloud = owner["external_cloud"]
                            });
                        }
                        var response = client.Execute(request);
                        Utils.LogInfo("GalrodorAPI/AddEditUserAsOwner: response: " + response.Content);

                        var deserializer = new JsonDeserializer();
                        Dictionary<string, string> result = null;
                        try
                        {
                            result = deserializer.Deserialize<Dictionary<string, string>>(response);
                        }
                        catch (Exception ex)
                        {
                            Utils.LogInfo("GalrodorAPI/AddEditUserAsOwner: *** EXCEPTION! *** bad response | Exception details: " + ex);
                            return null;
                        }
                        if (result.ContainsKey("user_id"))
                            return result["user_id"].ToString();
                        else
                            return null;
                    }
                    catch (Exception ex)
                    {
                        Utils.LogInfo("GalrodorAPI/AddEditUserAsOwner", "ERROR", "Unable to add or edit owner. Msg:" + ex.Message);
                        return null;
                    }
                }
                else
                {
                    Utils.LogInfo("GalrodorAPI/AddEditUserAsOwner: *** ERROR! *** no internet connection");
                    return null;
                }
            }
            else
            {
                Utils.LogInfo("GalrodorAPI/AddEditUserAsOwner: offline version - no api call need");
                return null;
            }
        }

        public enum APIRequist
        {
            webSitePlan = 0,
            webSiteStatus = 1,
            GiaData = 2
        }

        /// <summary>
        /// AWSExternalStorage is an alias with the same value 3 as ExternalAWS, so a test for
        /// either name matches both.
        /// </summary>
        public enum ServiceType
        {
            AWS = 0,
            FTP = 1,
            Local = 2,
            ExternalAWS = 3,
            AWSExternalStorage = ExternalAWS
        }

        /// <summary>
        /// Plain holder of three string identifiers; the parameterless constructor leaves all three
        /// null.
        /// </summary>
        public class SydelorKey
        {
            public SydelorKey(string did, string nid, string nuid)
            {
                NID = nid;
                DID = did;
                NUID = nuid;
            }

            public SydelorKey()
            {
            }

            public string NID { get; set; }

            public string DID { get; set; }

            public string NUID { get; set; }
        }
        /// <summary>
        /// Runs the same download as UpdateIni on the thread pool: the company's ini folder is
        /// copied into settings under Globals.local_path. The task's result is false when
        /// DownloadFolder reports failure or throws; exceptions are logged, not rethrown.
        /// </summary>
        public Task<bool> UpdateIniAsync()
        {
            return Task.Run<bool>(() =>
            {
                var answer = false;
                try
                {
                    
                    var client3 = new AwsService();
                    answer = client3.DownloadFolder(Globals.settings.CompanyAWSFolder + "/ini/", Globals.local_path + "\\settings");
                }
                catch (Exception ex)
                {
                    Utils.LogInfo("Failed to update INI from the server");
                }
                
                return answer;
            });
        }
        /// <summary>
        /// Synchronous form of UpdateIniAsync with the same paths and the same result rules.
        /// </summary>
        public bool UpdateIni()
        {
            var answer = false;
            try
            {
                
                var client3 = new AwsService();
                answer = client3.DownloadFolder(Globals.settings.CompanyAWSFolder + "/ini/", Globals.local_path + "\\settings");
            }
            catch (Exception ex)
            {
                Utils.LogInfo("Failed to update INI from the server");
            }

            return answer;
        }

        /// <summary>
        /// Asks the backend to remove the account's Sydelor listing, then clears SydelorDiamondID
        /// and UploadToSydelor on every scan in ScansDB.Instance, whatever the reply said. Errors
        /// are only logged, and the token comes from _userToken as it stands.
        /// </summary>
        public void RemoveUserFromSydelor()
        {
            if (Globals.work_Online)
            {
                if (Utils.CheckInternet())
                {
                    try
                    {
                        var request = new RestRequest("RemoveUserFromSydelor", RestSharp.Method.POST);
                        request.RequestFormat = RestSharp.DataFormat.Json;
                        request.AddHeader("Content-type", "application/json; charset=utf-8");
                        request.AddBody(new
                        {
                            userToken = _userToken,
                            SydelorEmail = Globals.settings.SydelorEmail
                        });

                        var response = client.Execute(request);
                        Utils.LogInfo("GalrodorAPI/RemoveUserFromSydelor: response: " + response.Content);
                        // Only the ScanResult objects held by ScansDB.Instance are reset, in
                        // memory; nothing here saves them.
                        foreach (ScanResult scanResult in ScansDB.Instance.GetScans)
                        {
                            scanResult.SydelorDiamondID = 0;
                            scanResult.UploadToSydelor = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utils.LogInfo("GalrodorAPI/RemoveUserFromSydelor: ***ERROR***: Unable to remove user account" + ex.Message);
                    }
                }
                else
                {
                    Utils.LogInfo("GalrodorAPI/RemoveUserFromSydelor: *** ERROR! *** no internet connection");
                    return;
                }
            }
            else
            {
                Utils.LogInfo("GalrodorAPI/RemoveUserFromSydelor: offline version - no api call need");
            }
        }
    }
}
