/*
 * Holds one user's account profile, upload counters, storage choices, FTP, proxy, external cloud
 * and scan display options as public members, and fills them from string-to-string dictionaries.
 * The dictionary constructor runs UpdateUserProfileInfo, then reads the activation code, then
 * UpdateUserCounters and UpdateUserStorage, and when full is set it re-reads a larger group of
 * keys, so later steps overwrite earlier ones for any key both read. ToDictionary flattens the
 * object back to text, mostly under the camelCase keys that the loaders accept as fallbacks, so a
 * saved dictionary can be fed back to the constructor. UpdateUserInfo and CheckUserScanCredit
 * refresh counters and storage through the API object held in Globals and check the user's upload
 * allowance.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace CyreRel
{
    /// <summary>
    /// Besides the Serializable attribute, this state travels as strings: ToDictionary writes
    /// members as text and the dictionary constructor parses them back, so a new member needs an
    /// entry on both sides to survive that trip.
    /// </summary>
    [Serializable]
    public class Settings
    {

		/// <summary>
        /// user api methods
        /// </summary>
        public string first_name;		
		public string last_name;		
		public string company_name;		
		public string phone_number;								
		public string email;			
		public string website;				
		public string company_logo;
		
		public DateTime systemLastRestart = DateTime.MaxValue;
		
		/// <summary>
		/// Passed to GetUser in CheckUserScanCredit; set from the "token" key by
		/// UpdateUserProfileInfo and again by the full constructor path.
		/// </summary>
		public string token
		{
			get;
			set;
		}

		/// <summary>
		/// This counter and the five after it are assigned only by UpdateUserCounters, which needs
		/// every one of their keys to be present.
		/// </summary>
		public int uploaded_files
		{
			get;
			set;
		}

		public int deleted_files
		{
			get;
			set;
		}

		public int monthly_uploaded_files
		{
			get;
			set;
		}

		public int last_month_uploads
		{
			get;
			set;
		}

		public int current_uploads
		{
			get;
			set;
		}

		/// <summary>
		/// A value of 0 means no cap in CheckUserScanCredit; any other value is compared with a
		/// count of stored scans, not with current_uploads.
		/// </summary>
		public int uploads_limit
		{
			get;
			set;
		}
		
		public bool fps_UseCustom = true;				
		/// <summary>
		/// Filled from "num_frames" when the API sends it, else from "fps_customValue", the key
		/// ToDictionary writes.
		/// </summary>
		public int fps_customValue
		{
			get;
			set;
		}
		
		public bool ProxyEnable
		{
			get;
			set;
		}
		
		public string ProxyIP
		{
			get;
			set;
		}
		
		public int HTTPProxy
		{
			get;
			set;
		}
		
		public int HTTPSProxy
		{
			get;
			set;
		}
		
		public string UsernameProxy
		{
			get;
			set;
		}
		
		public string PasswordProxy
		{
			get;
			set;
		}

		public bool ProxyEnableDomain
		{
			get;
			set;
		}
				
		public string ProxyDomain
		{
			get;
			set;
		}

		public string _local_path;
		public bool cert = true;		
		public bool front = true;		
		public bool back = true;		
		public bool right = true;		
		public bool left = true;		
		public bool owner_details = true;
		public bool magnify = true;
		public string RapnetIDNumber = string.Empty;
		

		/// <summary>
		/// storage settings
		/// </summary>
		public bool cloud_storage;
		
		/// <summary>
		/// Only the parameterless constructor sets this to true; through the dictionary constructor
		/// it stays false unless a "local_storage" key is present.
		/// </summary>
		public bool local_storage;

		public bool external_ftp;

		public bool EntitledForUpgrades;
		
		/// <summary>
		/// FTP settings
		/// </summary>
		public string ftp_protocol;
			
		public string sslFingerprint;
			
		public string ftp_address;
		public string ftp_PublicURL { get; set; }
		public string ftp_username;
		public string ftp_password;
		public string ftp_Path;
		/// <summary>
		/// Set from "uid" or, failing that, "uuid"; joined with companyUid to form
		/// CompanyAWSFolder.
		/// </summary>
		public int uuid;
		public int ftp_Port;
		public bool SydelorChecked = true;
		public string SydelorEmail = string.Empty;
		/// <summary>
		/// 17 is kept when neither "spin_interval" nor "spinInterval" is supplied.
		/// </summary>
		public int spinInterval = 17;
		
		/// <summary>
		/// Null means no "active" key has been parsed; CheckUserScanCredit reports null as an
		/// outdated client and false as an inactive user.
		/// </summary>
		public bool? user_active;
		
		public bool ftp_connectionCheck;
		
		public bool syncServer2;

		public bool RapnetChecked;
		
		public bool ModifyScanLinkOption;
		public bool ScanNameScanOption;
		public bool CompanyNameScanOption;
		public bool FreeText;
		public string FreeTextScanOption;

		/// <summary>
		/// other params
		/// </summary>
		public bool showMode;
		
		public bool agreeSydelorTermsOfUse;
		
		public bool SydelorSendNotification;
		
		public bool SydelorDontShowMeAgain;
		
		public string activationCode;
		
		public bool userSavedinfo;

		public bool b2c;

		public bool watermark;

		public bool loading_bar;

		public bool NoShowSharpenWarning;

		public bool ActivationFileCreated;

		public bool NoInternet;

		public string companyUid;

		public Scan360ViewSize scan360ViewSize = Scan360ViewSize.scale100;

		public TimeSpan systemUpTime;

		public bool driverInstall;

		public bool FrontView;

		//External Storage             
		public bool ExternalCloud;
		public string ExternalCloudBasePath;
		/// <summary>
		/// Written by member name in ToDictionary and parsed back with Enum.Parse on the full
		/// constructor path.
		/// </summary>
		public AwsRegion ExternalCloudRegion;
		public string ExternalCloudBucket;
		public string ExternalCloudAccessKey;
		public string ExternalCloudSecretAccessKey;

		public string backgroudType = "black";
		public string colorFamily = "white_white";
		public bool startAutoCrop;

		/// <summary>
		/// default(int) + 20 is simply 20, and the next line yields 60; both values hold unless the
		/// full path finds "cropMarginNumber" or "Senstivity".
		/// </summary>
		public int cropMarginNumber = default(int) + 20;
		public int Senstivity = default(int) + 60;
		
		/// <summary>
		/// Stays None until the full path parses a "default_External_Storage" key.
		/// </summary>
		public ScanStorage default_External_Storage = ScanStorage.None;

		/// <summary>
		/// Members whose key is absent keep their field initializer values, while the strings that
		/// the parameterless constructor blanks stay null here. The full block runs last and
		/// overwrites keys shared with UpdateUserProfileInfo using its own parsing.
		/// </summary>
		public Settings(Dictionary<string,string> APIinfo, bool full)
		{
			UpdateUserProfileInfo(APIinfo, full);
			Utils.LogInfo("Settings(Dictionary)", "INFO", "finish UpdateUserProfileInfo");
			// UpdateUserProfileInfo already prefers "activation_code"; this step then lets
			// "activationCode" win whenever both keys are present.
			if (APIinfo.ContainsKey("activationCode"))
			{
				this.activationCode = APIinfo["activationCode"];
			}
			Utils.LogInfo("Settings(Dictionary)", "INFO", "finish activationCode");
			// A missing counter key throws KeyNotFoundException and the whole constructor fails,
			// so every caller must supply all six counters.
			this.UpdateUserCounters(APIinfo);
			Utils.LogInfo("Settings(Dictionary)", "INFO", "finish UpdateUserCounters");
			this.UpdateUserStorage(APIinfo);
			Utils.LogInfo("Settings(Dictionary)", "INFO", "finish UpdateUserStorage");
			// Forced to false even though ToDictionary writes a "userSavedinfo" entry.
			this.userSavedinfo = false;
			

			// Bools here go through Convert.ToBoolean(string), which accepts "True" or "true" but
			// throws FormatException on "1", while UpdateUserProfileInfo maps only the exact text
			// "True" to true. Example: magnify "true" becomes false in UpdateUserProfileInfo and
			// then true here.
			if (full)
			{
				if (APIinfo.ContainsKey("front"))
                {
                    this.front = Convert.ToBoolean(APIinfo["front"]);
                }

                if (APIinfo.ContainsKey("token"))
                {
                    this.token = Convert.ToString(APIinfo["token"]);
                }

                if (APIinfo.ContainsKey("back"))
                {
                    this.back = Convert.ToBoolean(APIinfo["back"]);
                }

                if (APIinfo.ContainsKey("right"))
                {
                    this.right = Convert.ToBoolean(APIinfo["right"]);
                }

                if (APIinfo.ContainsKey("left"))
                {
                    this.left = Convert.ToBoolean(APIinfo["left"]);
                }

                if (APIinfo.ContainsKey("cert"))
                {
                    this.cert = Convert.ToBoolean(APIinfo["cert"]);
                }

                if (APIinfo.ContainsKey("owner_details"))
                {
                    this.owner_details = Convert.ToBoolean(APIinfo["owner_details"]);
                }

                if (APIinfo.ContainsKey("company_name"))
                {
                    this.company_name = APIinfo["company_name"];
                }

                if (APIinfo.ContainsKey("magnify"))
                {
                    this.magnify = Convert.ToBoolean(APIinfo["magnify"]);
                }

                if (APIinfo.ContainsKey("FrontView"))
                {
					this.FrontView =  Convert.ToBoolean(APIinfo["FrontView"]);
                }

                if (APIinfo.ContainsKey("ModifyScanLinkOption"))
                {
					this.ModifyScanLinkOption =  Convert.ToBoolean(APIinfo["ModifyScanLinkOption"]);
                }

                if (APIinfo.ContainsKey("ScanNameScanOption"))
                {
					this.ScanNameScanOption =  Convert.ToBoolean(APIinfo["ScanNameScanOption"]);
                }

                if (APIinfo.ContainsKey("CompanyNameScanOption"))
                {
					this.CompanyNameScanOption =  Convert.ToBoolean(APIinfo["CompanyNameScanOption"]);
                }

                if (APIinfo.ContainsKey("FreeText"))
                {
					this.FreeText =  Convert.ToBoolean(APIinfo["FreeText"]);
                }

                // On the full path a missing key makes startAutoCrop true instead of the field
                // default false, so only an explicit value turns it off.
                if (APIinfo.ContainsKey("startAutoCrop"))
                {
					this.startAutoCrop =  Convert.ToBoolean(APIinfo["startAutoCrop"]);
				}else
					this.startAutoCrop = true;
                // int.Parse throws FormatException for non-numeric text, including "", and nothing
                // here catches it.
                if (APIinfo.ContainsKey("cropMarginNumber"))
                {
					this.cropMarginNumber = int.Parse(APIinfo["cropMarginNumber"]);
                }

                if (APIinfo.ContainsKey("Senstivity"))
                {
					this.Senstivity = int.Parse(APIinfo["Senstivity"]);
                }

                if (APIinfo.ContainsKey("FreeTextScanOption"))
                {
					this.FreeTextScanOption = APIinfo["FreeTextScanOption"];
                }

                if (APIinfo.ContainsKey("RapnetChecked"))
                {
					this.RapnetChecked = Convert.ToBoolean(APIinfo["RapnetChecked"]);
                }

                if (APIinfo.ContainsKey("RapnetIDNumber"))
                {
					this.RapnetIDNumber = APIinfo["RapnetIDNumber"].ToString();
                }

                if (APIinfo.ContainsKey("driverInstall"))
                {
					this.driverInstall = Convert.ToBoolean(APIinfo["driverInstall"]);
                }

                if (APIinfo.ContainsKey("NoShowSharpenWarning"))
                {
					this.NoShowSharpenWarning = Convert.ToBoolean(APIinfo["NoShowSharpenWarning"]);
                }

                if (APIinfo.ContainsKey("scan360ViewSize"))
                {
					// Enum.Parse matches member names case-sensitively and also accepts numeric
					// text; an unknown name throws ArgumentException.
					this.scan360ViewSize = (Scan360ViewSize)Enum.Parse(typeof(Scan360ViewSize), APIinfo["scan360ViewSize"]);
                }

                if (APIinfo.ContainsKey("ftp_address"))
                {
					this.ftp_address = APIinfo["ftp_address"].ToString();
                }

                if (APIinfo.ContainsKey("ftp_PublicURL"))
                {
					this.ftp_PublicURL = APIinfo["ftp_PublicURL"].ToString();
                }

                if (APIinfo.ContainsKey("ftp_protocol"))
                {
					this.ftp_protocol = APIinfo["ftp_protocol"].ToString();
                }

                if (APIinfo.ContainsKey("ftp_username"))
                {
					this.ftp_username = APIinfo["ftp_username"].ToString();
                }

                if (APIinfo.ContainsKey("ftp_password"))
                {
					this.ftp_password = APIinfo["ftp_password"].ToString();
                }

                if (APIinfo.ContainsKey("ftp_Path"))
                {
					this.ftp_Path = APIinfo["ftp_Path"].ToString();
                }

                if (APIinfo.ContainsKey("ftp_Port"))
                {
					// ToDictionary writes 0 when no port was set, and 0 parses back unchanged.
					this.ftp_Port = (int)Int32.Parse(APIinfo["ftp_Port"].ToString());
                }

                if (APIinfo.ContainsKey("ftp_connectionCheck"))
                {
					this.ftp_connectionCheck =  Convert.ToBoolean(APIinfo["ftp_connectionCheck"]);
                }

                if (APIinfo.ContainsKey("sslFingerprint"))
                {
					this.sslFingerprint = APIinfo["sslFingerprint"].ToString();
                }

                if (APIinfo.ContainsKey("ProxyEnable"))
                {
					this.ProxyEnable = Convert.ToBoolean(APIinfo["ProxyEnable"]);
                }

                if (APIinfo.ContainsKey("ProxyIP"))
                {
					this.ProxyIP = APIinfo["ProxyIP"].ToString();
                }

                if (APIinfo.ContainsKey("HTTPProxy"))
                {
					this.HTTPProxy = int.Parse(APIinfo["HTTPProxy"]);
                }

                if (APIinfo.ContainsKey("HTTPSProxy"))
                {
					this.HTTPSProxy = int.Parse(APIinfo["HTTPSProxy"]);
                }

                if (APIinfo.ContainsKey("UsernameProxy"))
                {
					this.UsernameProxy = APIinfo["UsernameProxy"].ToString();
                }

                if (APIinfo.ContainsKey("PasswordProxy"))
                {
					this.PasswordProxy = APIinfo["PasswordProxy"].ToString();
                }

                if (APIinfo.ContainsKey("ProxyEnableDomain"))
                {
					this.ProxyEnableDomain = Convert.ToBoolean(APIinfo["ProxyEnableDomain"]);
                }

                if (APIinfo.ContainsKey("ProxyDomain"))
                {
					this.ProxyDomain = APIinfo["ProxyDomain"].ToString();
                }

                if (APIinfo.ContainsKey("backgroudType"))
                {
					this.backgroudType = APIinfo["backgroudType"].ToString();
                }

                if (APIinfo.ContainsKey("colorFamily"))
                {
					this.colorFamily = APIinfo["colorFamily"].ToString();
                }

                if (APIinfo.ContainsKey("ExternalCloudAccessKey"))
                {
					this.ExternalCloudAccessKey = APIinfo["ExternalCloudAccessKey"].ToString();
                }

                if (APIinfo.ContainsKey("ExternalCloudBasePath"))
                {
					this.ExternalCloudBasePath = APIinfo["ExternalCloudBasePath"].ToString();
                }

                if (APIinfo.ContainsKey("ExternalCloudBucket"))
                {
					this.ExternalCloudBucket = APIinfo["ExternalCloudBucket"].ToString();
                }

                if (APIinfo.ContainsKey("ExternalCloudSecretAccessKey"))
                {
					this.ExternalCloudSecretAccessKey = APIinfo["ExternalCloudSecretAccessKey"].ToString();
                }

                if (APIinfo.ContainsKey("default_External_Storage"))
                {
					this.default_External_Storage = (ScanStorage)System.Enum.Parse(typeof(ScanStorage),APIinfo["default_External_Storage"].ToString());
                }
				
                if (APIinfo.ContainsKey("ExternalCloudRegion"))
                {
					this.ExternalCloudRegion = (AwsRegion)System.Enum.Parse(typeof(AwsRegion),APIinfo["ExternalCloudRegion"]);
                }
            }
		}		

		/// <summary>
		/// Each key that is present overwrites its field and absent keys leave fields untouched, so
		/// the method can be applied repeatedly to partial profiles.
		/// </summary>
		public void UpdateUserProfileInfo(Dictionary<string, string> userProfile, bool full = false)
		{
            if (userProfile.ContainsKey("first_name"))
            {
                this.first_name = userProfile["first_name"];
            }

            if (userProfile.ContainsKey("last_name"))
            {
                this.last_name = userProfile["last_name"];
            }

            if (userProfile.ContainsKey("email"))
            {
                this.email = userProfile["email"];
            }

            if (userProfile.ContainsKey("company_name"))
            {
                this.company_name = userProfile["company_name"];
            }

            if (userProfile.ContainsKey("RapnetChecked"))
            {
                // Only the exact text "True" gives true; "true", "1" or "yes" give false.
                this.RapnetChecked = Convert.ToBoolean(userProfile["RapnetChecked"].ToString() == "True" ? 1 : 0);
            }

            if (userProfile.ContainsKey("RapnetIDNumber"))
            {
                this.RapnetIDNumber = userProfile["RapnetIDNumber"];
            }

            if (userProfile.ContainsKey("startAutoCrop"))
            {
                this.startAutoCrop = Convert.ToBoolean(userProfile["startAutoCrop"].ToString() == "True" ? 1 : 0);
            }

            if (userProfile.ContainsKey("website"))
            {
                this.website = userProfile["website"];
            }

            if (userProfile.ContainsKey("company_logo"))
            {
                this.company_logo = userProfile["company_logo"];
            }

            if (userProfile.ContainsKey("companyUid"))
            {
                this.companyUid = userProfile["companyUid"];
            }
            else
            {
                // When no companyUid arrives and none is stored, it is derived from company_name
                // with spaces replaced, e.g. "Blue Stone Ltd" becomes "Blue_Stone_Ltd"; in this
                // branch company_name must be present or the indexer throws KeyNotFoundException.
                if (string.IsNullOrEmpty(this.companyUid))
                {
                    this.companyUid = userProfile["company_name"].Replace(" ", "_");
                }
            }

            // The API's "phone" key takes precedence; "phone_number" is the key ToDictionary
            // writes.
            if (userProfile.ContainsKey("phone"))
            {
                this.phone_number = userProfile["phone"];
            }
            else
			{
				if (userProfile.ContainsKey("phone_number"))
                {
                    this.phone_number = userProfile["phone_number"];
				} 
            }

            if (userProfile.ContainsKey("active"))
            {
                try
                {
                    // Parsed as an integer, so "1" or "3" give true and "0" gives false; text such
                    // as "True" throws inside the try and leaves the user marked inactive.
                    this.user_active = Convert.ToBoolean(Int32.Parse(userProfile["active"]));
                }
                catch (Exception)
                {
                    this.user_active = false;
                }
            }

            if (userProfile.ContainsKey("token"))
            {
                this.token = userProfile["token"];
            }

            // "uid" wins over "uuid"; neither parse is guarded, so non-numeric text throws
            // FormatException out of this method.
            if (userProfile.ContainsKey("uid"))
            {
                this.uuid = Int32.Parse(userProfile["uid"]);
            }
            else
            {
				if (userProfile.ContainsKey("uuid"))
                {
                    this.uuid = Int32.Parse(userProfile["uuid"]);
				}
            }
		}

		/// <summary>
		/// Most flags try the integer form first and fall back to a bool word when Int32.Parse
		/// throws, so "1", "0", "True" and "false" all work; e.g. "True" fails Int32.Parse, then
		/// Convert.ToBoolean("True") gives true.
		/// </summary>
		public void UpdateUserStorage(Dictionary<string, string> userProfile)
		{
			if (userProfile.ContainsKey("cloud_storage"))
			{
				try
				{
					this.cloud_storage = Convert.ToBoolean(Int32.Parse(userProfile["cloud_storage"]));
				}
				catch
				{
					// Text that is neither an integer nor a bool word makes Convert.ToBoolean
					// throw FormatException inside the catch, and that exception leaves the
					// method.
					this.cloud_storage = Convert.ToBoolean(userProfile["cloud_storage"]);
				}
			}


			if (userProfile.ContainsKey("local_storage"))
			{
				try
				{
					this.local_storage = Convert.ToBoolean(Int32.Parse(userProfile["local_storage"]));
				}
				catch
				{
					this.local_storage = Convert.ToBoolean(userProfile["local_storage"]);
				}
			}

			if (userProfile.ContainsKey("external_ftp"))
			{
				try
				{
					this.external_ftp = Convert.ToBoolean(Int32.Parse(userProfile["external_ftp"]));
				}
				catch
				{
					this.external_ftp = Convert.ToBoolean(userProfile["external_ftp"]);
				}
			}

			// "external_cloud" has no fallback parse and must be an integer; the camelCase
			// "ExternalCloud" key that ToDictionary writes is read only when the snake_case one is
			// absent.
			if (userProfile.ContainsKey("external_cloud"))
			{
                this.ExternalCloud = Convert.ToBoolean(Int32.Parse(userProfile["external_cloud"]));
            }
            else
            {
                if (userProfile.ContainsKey("ExternalCloud"))
                {
                    this.ExternalCloud = Convert.ToBoolean(userProfile["ExternalCloud"]);
                }
            }
      
			if (userProfile.ContainsKey("num_frames"))
			{
				this.fps_customValue = int.Parse(userProfile["num_frames"]);
			}
			else
			{
                if (userProfile.ContainsKey("fps_customValue"))
                {
	                this.fps_customValue = int.Parse(userProfile["fps_customValue"]);
				}
			}

			if (userProfile.ContainsKey("spin_interval"))
			{
				this.spinInterval = int.Parse(userProfile["spin_interval"]);
			}
			else
			{
                if (userProfile.ContainsKey("spinInterval"))
                {
	                this.spinInterval = int.Parse(userProfile["spinInterval"]);
				}
			}



            if (userProfile.ContainsKey("b2c"))
            {
                try
                {
                    this.b2c = Convert.ToBoolean(Int32.Parse(userProfile["b2c"]));
                }
                catch
                {
                    this.b2c = Convert.ToBoolean(userProfile["b2c"]);
                }
            }

            // "water_mark" must be an integer, while the "watermark" fallback must be a bool word.
            if (userProfile.ContainsKey("water_mark"))
            {
                this.watermark = Convert.ToBoolean(Int32.Parse(userProfile["water_mark"]));
            }
            else
            {
                if (userProfile.ContainsKey("watermark"))
                {
	                this.watermark = Convert.ToBoolean(userProfile["watermark"]);
				}
            }

            if (userProfile.ContainsKey("loading_bar"))
            {
                try
                {
                    this.loading_bar = Convert.ToBoolean(Int32.Parse(userProfile["loading_bar"]));
                }
                catch
                {
                    this.loading_bar = Convert.ToBoolean(userProfile["loading_bar"]);
                }
            }

            if (userProfile.ContainsKey("no_internet"))
            {
                this.NoInternet = Convert.ToBoolean(Int32.Parse(userProfile["no_internet"]));
            }
            else
            {
                if (userProfile.ContainsKey("NoInternet"))
                {
                    this.NoInternet = Convert.ToBoolean(userProfile["NoInternet"]);
                }
            }

            // Convert.ToBoolean on a bool and the 1/0 round trip change nothing, so this and the
            // similar flags below are true only for the exact text "True".
            if (userProfile.ContainsKey("ModifyScanLinkOption"))
            {
                this.ModifyScanLinkOption = ((Convert.ToBoolean(userProfile["ModifyScanLinkOption"] == "True") ? 1 : 0) != 0);
            }

            if (userProfile.ContainsKey("FreeText"))
            {
                this.FreeText = ((Convert.ToBoolean(userProfile["FreeText"] == "True") ? 1 : 0) != 0);
            }

            if (userProfile.ContainsKey("FreeTextScanOption"))
            {
                this.FreeTextScanOption = userProfile["FreeTextScanOption"];
            }

            if (userProfile.ContainsKey("CompanyNameScanOption"))
            {
                this.CompanyNameScanOption = ((Convert.ToBoolean(userProfile["CompanyNameScanOption"] == "True") ? 1 : 0) != 0);
            }

            if (userProfile.ContainsKey("ScanNameScanOption"))
            {
                this.ScanNameScanOption = ((Convert.ToBoolean(userProfile["ScanNameScanOption"] == "True") ? 1 : 0) != 0);
            }


            
            if (userProfile.ContainsKey("magnify"))
            {
                this.magnify = ((Convert.ToBoolean(userProfile["magnify"] == "True") ? 1 : 0) != 0);
            }

            if (userProfile.ContainsKey("driverInstall"))
            {
                this.driverInstall = Convert.ToBoolean(userProfile["driverInstall"] == "True" ? 1 : 0);
            }

            // This second read replaces the try/catch result above and accepts only "True" or "1",
            // so "true" ends as false even though the earlier block had read it as true.
            if (userProfile.ContainsKey("b2c"))
            {
                this.b2c = Convert.ToBoolean(userProfile["b2c"] == "True" || userProfile["b2c"] == "1" ? 1 : 0);
            }

            if (userProfile.ContainsKey("NoShowSharpenWarning"))
            {
                this.NoShowSharpenWarning = Convert.ToBoolean(userProfile["NoShowSharpenWarning"] == "True" ? 1 : 0);
            }

            if (userProfile.ContainsKey("ActivationFileCreated"))
            {
                this.ActivationFileCreated = Convert.ToBoolean(userProfile["ActivationFileCreated"] == "True" ? 1 : 0);
            }

            if (userProfile.ContainsKey("activation_code") ||
                userProfile.ContainsKey("activationCode"))
            {
                // When only "activationCode" is present, the "activation_code" indexer throws
                // KeyNotFoundException and the catch reads "activationCode" instead.
                try
                {
                    this.activationCode = userProfile["activation_code"].ToString();
                }
                catch
                {
                    this.activationCode = userProfile["activationCode"].ToString();
                }
            }
            
        }

		/// <summary>
		/// Each key must exist and hold an integer, or KeyNotFoundException or FormatException
		/// reaches the caller. Fields are assigned one by one, so a failure midway leaves the
		/// earlier counters already updated.
		/// </summary>
		private void UpdateUserCounters(Dictionary<string, string> userProfile)
		{
			this.uploaded_files = int.Parse(userProfile["uploaded_files"]);
			this.deleted_files = int.Parse(userProfile["deleted_files"]);
			this.monthly_uploaded_files = int.Parse(userProfile["monthly_uploaded_files"]);
			this.last_month_uploads = int.Parse(userProfile["last_month_uploads"]);
			this.current_uploads = int.Parse(userProfile["current_uploads"]);
			this.uploads_limit = int.Parse(userProfile["uploads_limit"]);
			
			// Runs only after all six parses succeed, so a failed parse produces no counter log
			// line.
			Utils.LogInfo("Settings/UpdateUserCounters: counters state: uploaded_files="+this.uploaded_files.ToString()+"; deleted_files="+this.deleted_files.ToString()+"; monthly_uploaded="+this.monthly_uploaded_files.ToString()+"; last_month_uploads="+this.last_month_uploads.ToString()+"; current_uploads="+this.current_uploads.ToString()+"; uploads_limit="+this.uploads_limit.ToString());
		}

        /// <summary>
        /// Gives empty strings instead of null and local-only storage; field initializers such as
        /// spinInterval 17 and the report flags still apply.
        /// </summary>
        public Settings()
        {
			this.first_name = this.last_name = this.company_name = this.phone_number = this.email = this.website = this.company_logo = string.Empty;
			this.cert = this.front = this.back = this.left = this.right = this.owner_details = true;
			
			this.cloud_storage = false;
			this.local_storage = true;
			this.external_ftp = false;
        }

        /// <summary>
        /// Only an empty company_name fails; a null company_name passes, because null == "" is
        /// false.
        /// </summary>
        public bool IsValidSetup()
        {
            if (company_name == "") return false;

            return true;
        }

		/// <summary>
		/// Refreshes counters and storage but not profile fields such as user_active, token or
		/// companyUid. When the feature is off, ModifyScanLinkOption is cleared on
		/// Globals.settings, not on this instance, before WriteUserSettings runs.
		/// </summary>
		public void UpdateUserInfo(Dictionary<string,string> userProfile)
		{
			this.UpdateUserCounters(userProfile);
			this.UpdateUserStorage(userProfile);			
			
			/// check ModifyScanLinkOption permission
			if (!Globals.DiacamAPI.GetFeatures(Features.ModifyScanLink, false))
			{
				Utils.LogInfo("Settings/UpdateUserInfo: modify scan link option disabled");
				Globals.settings.ModifyScanLinkOption = false;
			}
			else
			{
				Utils.LogInfo("Settings/UpdateUserInfo: modify scan link option enabled");				
			}

            Utils.WriteUserSettings();
        }

        /// <summary>
        /// Needs "entitled_for_upgrades" as integer text: "1" returns true and "0" returns false. A
        /// missing key or bool text throws, and the result is not stored in EntitledForUpgrades.
        /// </summary>
        public bool CheckEntitledForUpgrades(Dictionary<string, string> userProfile)
        {
            return Convert.ToBoolean(Int32.Parse(userProfile["entitled_for_upgrades"]));
        }

        public Dictionary<string, string> ToDictionary()
        {

            // Null strings become "", bools "True" or "False", enums their member names, and a
            // null user_active becomes "". Most keys match those the full constructor path and the
            // fallbacks in UpdateUserProfileInfo and UpdateUserStorage read back, and the six
            // counters are included so UpdateUserCounters succeeds on a saved dictionary.
            Dictionary<string, string> data = new Dictionary<string, string> {
                {"first_name",  this.first_name != null  ? this.first_name : ""},
                {"last_name",  this.last_name != null  ? this.last_name : ""},
                {"email",  this.email != null  ? this.email : ""},
                {"company_name",  this.company_name != null  ? this.company_name : ""},
				{"companyUid", this.companyUid != null ? this.companyUid : ""},
                {"phone_number",  this.phone_number != null  ? this.phone_number : ""},
                {"token",  this.token != null ? this.token : ""},
                {"uuid",  this.uuid.ToString()},
                {"activationCode", this.activationCode != null ? this.activationCode.ToString() : ""},
                {"userSavedinfo",  this.userSavedinfo.ToString()},
                {"website",  this.website != null ? this.website.ToString() : ""},
                {"company_logo",  this.company_logo != null ? this.company_logo.ToString() : ""},
                {"user_active",  this.user_active.ToString()},
                {"fps_customValue",  this.fps_customValue.ToString()},
                {"spinInterval",  this.spinInterval.ToString()},
                {"b2c",  this.b2c.ToString()},
                {"watermark",  this.watermark.ToString()},
                {"loading_bar",  this.loading_bar.ToString()},
                {"NoShowSharpenWarning",  this.NoShowSharpenWarning.ToString()},
                {"ActivationFileCreated",  this.ActivationFileCreated.ToString()},
                {"NoInternet",  this.NoInternet.ToString()},


				
				//Private Scan
				{"ModifyScanLinkOption",  this.ModifyScanLinkOption.ToString()},
				{"ScanNameScanOption",  this.ScanNameScanOption.ToString()},
				{"CompanyNameScanOption",  this.CompanyNameScanOption.ToString()},
				{"FreeText",  this.FreeText.ToString()},
				{"FreeTextScanOption",  this.FreeTextScanOption != null ? this.FreeTextScanOption.ToString() : ""},
				{"EntitledForUpgrades",  this.EntitledForUpgrades.ToString()},

				//spin
                {"fps_UseCustom",  this.fps_UseCustom.ToString()},

				//report
                {"cert",  this.cert.ToString()},
                {"front",  this.front.ToString()},
                {"back",  this.back.ToString()},
                {"right",  this.right.ToString()},
                {"left",  this.left.ToString()},
                {"owner_details",  this.owner_details.ToString()},
                {"magnify",  this.magnify.ToString()},
                {"FrontView",  this.FrontView.ToString()},

				{"driverInstall",  this.driverInstall.ToString()},

				{"RapnetChecked",  this.RapnetChecked.ToString()},
				{"RapnetIDNumber",  this.RapnetIDNumber != null ? this.RapnetIDNumber.ToString() : ""},

				//proxy
				{"ProxyEnable",  this.ProxyEnable.ToString()},
				{"ProxyIP",  this.ProxyIP != null ? this.ProxyIP.ToString() : ""},
				{"HTTPProxy",  this.HTTPProxy.ToString()},
                {"HTTPSProxy",  this.HTTPSProxy.ToString()},
                {"UsernameProxy",  this.UsernameProxy != null ? this.UsernameProxy.ToString() : ""},
                {"PasswordProxy",  this.PasswordProxy != null ? this.PasswordProxy.ToString() : ""},
				{"ProxyEnableDomain",  this.ProxyEnableDomain.ToString()},
				{"ProxyDomain",  this.ProxyDomain != null ? this.ProxyDomain.ToString() : ""},

				// storage
                {"cloud_storage",  this.cloud_storage.ToString()},
                {"local_storage",  this.local_storage.ToString()},
                {"external_ftp",  this.external_ftp.ToString()},


				//ftp
				{"ftp_protocol", this.ftp_protocol != null ? this.ftp_protocol.ToString() : ""},
				{"sslFingerprint", this.sslFingerprint != null ? this.sslFingerprint.ToString() : ""},
				{"ftp_address", this.ftp_address != null ? this.ftp_address.ToString() : ""},
				{"ftp_username", this.ftp_username != null ? this.ftp_username.ToString() : ""},
				{"ftp_password", this.ftp_password != null ? this.ftp_password.ToString() : ""},
				{"ftp_Path", this.ftp_Path != null ? this.ftp_Path.ToString() : ""},
				{"ftp_Port", this.ftp_Port.ToString()},
				{"ftp_PublicURL", this.ftp_PublicURL != null ? this.ftp_PublicURL.ToString() : ""},
				
				{"ftp_connectionCheck",  this.ftp_connectionCheck.ToString()},


				//storage external

                {"ExternalCloud",  this.ExternalCloud.ToString()},
                {"ExternalCloudRegion",  this.ExternalCloudRegion.ToString()},
                {"ExternalCloudBasePath", this.ExternalCloudBasePath != null ? this.ExternalCloudBasePath.ToString() : ""},
                {"ExternalCloudBucket", this.ExternalCloudBucket != null ? this.ExternalCloudBucket.ToString() : ""},
                {"ExternalCloudAccessKey", this.ExternalCloudAccessKey != null ? this.ExternalCloudAccessKey.ToString() : ""},
                {"ExternalCloudSecretAccessKey", this.ExternalCloudSecretAccessKey != null ? this.ExternalCloudSecretAccessKey.ToString() : ""},

                //limits                
				{"uploaded_files", this.uploaded_files.ToString()},
				{"deleted_files", this.deleted_files.ToString()},
				{"monthly_uploaded_files", this.monthly_uploaded_files.ToString()},
				{"last_month_uploads", this.last_month_uploads.ToString()},
				{"current_uploads", this.current_uploads.ToString()},
				{"uploads_limit", this.uploads_limit.ToString()},

				
                {"backgroudType",  this.backgroudType != null ? this.backgroudType.ToString() : ""},
                {"colorFamily",  this.colorFamily != null ? this.colorFamily.ToString() : ""},
                {"startAutoCrop",  this.startAutoCrop.ToString()},
				{"cropMarginNumber",  this.cropMarginNumber.ToString()},
				{"Senstivity",  this.Senstivity.ToString()},
				{"scan360ViewSize",  this.scan360ViewSize.ToString()},
				{"default_External_Storage",  this.default_External_Storage.ToString()}
            };
            return data;
        }

		/// <summary>
		/// An empty dictionary means the user may scan; any refusal is a single "ERROR" entry
		/// holding a message. Exceptions other than the two caught types propagate to the caller.
		/// </summary>
		public Dictionary<string, string> CheckUserScanCredit()
		{
			Dictionary<string, string> userCreditDict = new Dictionary<string, string>();
			try
			{
				// Uses the token stored on the global instance, whatever instance this method runs
				// on.
				Dictionary<string,string> APIInfo = Globals.DiacamAPI.GetUser(Globals.settings.token);
				
				Globals.settings.UpdateUserInfo(APIInfo);
				
			} catch (InternetConnectionException)
            {
				// When the app is set to work offline, a connection failure is reported as
				// "OffLine"; when online, the same exception is reported as an invalid token.
				if (!Globals.work_Online)
				{
					userCreditDict.Add("ERROR","OffLine");
					return userCreditDict;
				}
				
				Utils.LogInfo("Settings/CheckUserScanCredit: *** ERROR! *** invalid user token");
				userCreditDict.Add("ERROR", "Invalid user token");
                return userCreditDict;
            }
            catch (GetUserException)
            {
                userCreditDict.Add("ERROR", "Unable to Check User credit");
                return userCreditDict;
            }
			
			// From here on the checks read this instance, while the refresh above went to
			// Globals.settings; the two agree when this method is called on the global instance.
			Utils.LogInfo("Settings/CheckUserScanCredit: user credit: current_uploads="+this.current_uploads.ToString()+"; uploads_limit="+this.uploads_limit.ToString());
			
			// user_active is set only by UpdateUserProfileInfo, which the refresh above does not
			// call, so this reflects the last full profile load.
			if (!this.user_active.HasValue)
            {
				Utils.LogInfo("Settings/CheckUserScanCredit: *** ERROR! *** outdated version");
                userCreditDict.Add("ERROR", "Your GalroDor version is outdated. Please re-open the application and let the automatic update to complete the upgrade.");
                return userCreditDict;
            }
			
			if (this.user_active.HasValue && !this.user_active.Value)
			{
				Utils.LogInfo("Settings/CheckUserScanCredit: *** ERROR! *** user not activated");
				userCreditDict.Add("ERROR", "user not activated");
				return userCreditDict;
			}

            if (this.uploads_limit == 0)
            {
            	Utils.LogInfo("Settings/CheckUserScanCredit: unlimited scans limit");
            	return userCreditDict;
            }

			// Counts scans in NewScansDB.OldScans that are not deleted, not pair scans and saved
			// to cloud storage; with uploads_limit 50 and 50 such scans, the limit is already
			// reached.
			if (NewScansDB.OldScans.Where(x => x.deleted == false && x.PairScan == false && x.savedAWS == true).Count() >= this.uploads_limit)
			{
				userCreditDict.Add("ERROR", "You have reached the upload limit");
            	return userCreditDict;
            }

			return userCreditDict;
		}


		public string CompanyAWSFolder
		{
			// Built from the global settings, not this instance: companyUid "Blue_Stone" with uuid
			// 42 gives "Blue_Stone_42".
			get { return string.Format("{0}_{1}", Globals.settings.companyUid, Globals.settings.uuid.ToString()); }
		}

        public string PhotoServicesAdminEmail { get; set; }

        
		public void BackupSettingsOnAws()
		{
			// The path is built with backslash separators under Globals.local_path. The backup
			// runs only when Utils.CheckInternet reports a connection; otherwise the method
			// returns without doing anything or signalling.
			string pathSetting = Globals.local_path + "\\data\\settings.dia";
			if (Utils.CheckInternet())
			{
				AwsService backup = new AwsService();
				backup.Backup(pathSetting);
			}
		}		
    }

    /// <summary>
    /// Because it is declared inside CyreRel, an unqualified KeyValuePair&lt;K, V&gt; in this
    /// namespace resolves to this struct rather than the framework type brought in by the using
    /// directive. Unlike the framework type, its Key and Value can be set.
    /// </summary>
    [Serializable]
    public struct
    KeyValuePair<K, V>
    {
        public K Key { get; set; }
        public V Value { get; set; }

        /// <summary>
        /// Copies Key and Value from a framework pair, so, for example, entries from a foreach over
        /// a Dictionary can be assigned straight to this type.
        /// </summary>
        public static implicit operator KeyValuePair<K, V>(System.Collections.Generic.KeyValuePair<K, V> pair) => new KeyValuePair<K, V> { Key = pair.Key, Value = pair.Value };
    }
}
