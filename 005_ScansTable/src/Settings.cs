/*
 * Builds a user's configuration either from a string dictionary of API values or from
 * parameterless defaults, and keeps it as serializable fields. The dictionary constructor runs the
 * profile, activation code, counter and storage steps in that order. Each step parses integer
 * strings and treats any nonzero value as true. UpdateUserInfo later refreshes only counters and
 * storage from a new dictionary and then calls NewScansDB.WriteUserSettings. Initial values
 * written on fields and properties apply under both constructors.
 */
using System;
using System.Collections.Generic;
using CyreRel;
using System.Runtime.InteropServices;

namespace ScansTable
{
    /// <summary>
    /// Marked serializable so the whole object, including the public fields, can go through .NET
    /// serialization.
    /// </summary>
    [Serializable]
    public class Settings
    {
        public bool EntitledForUpgrades = false;
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string company_name { get; set; }
        public string phone_number { get; set; }
        public string email { get; set; }
        public string website { get; set; }
        public string company_logo { get; set; }
        public string _local_path { get; set; }

        public string ftp_protocol { get; set; }
        public string sslFingerprint { get; set; }
        public string ftp_address { get; set; }
        public string ftp_username { get; set; }
        public string ftp_password { get; set; }
        public string ftp_Path { get; set; }
        public int uuid { get; set; }
        public int ftp_Port { get; set; }
        public bool? user_active { get; set; }
        public bool ftp_connectionCheck { get; set; }

        public bool syncServer2 { get; set; }
        public bool showMode { get; set; }

        public bool agreeSydelorTermsOfUse { get; set; }
        public bool SydelorSendNotification { get; set; }
        public bool SydelorDontShowMeAgain { get; set; }
        public string companyUid { get; set; }
        public TimeSpan systemUpTime { get; set; }
        public bool driverInstall { get; set; }
        public bool cloud_storage { get; set; }
        public bool local_storage { get; set; }
        public bool external_ftp { get; set; }
        public string token { get; set; }
        public int uploaded_files { get; set; }
        /// <summary>
        /// Starts at DateTime.MaxValue until something assigns a real restart time.
        /// </summary>
        public DateTime systemLastRestart { get; set; } = DateTime.MaxValue;
        public int deleted_files { get; set; }
        public int monthly_uploaded_files { get; set; }
        public int last_month_uploads { get; set; }
        public int current_uploads { get; set; }
        public int uploads_limit { get; set; }
        public bool RapnetChecked { get; set; }
        public bool ProxyEnable { get; set; }
        public string ProxyIP { get; set; }
        public int HTTPProxy { get; set; }
        public int HTTPSProxy { get; set; }
        public string UsernameProxy { get; set; }
        public string PasswordProxy { get; set; }
        public bool ProxyEnableDomain { get; set; }
        public string ProxyDomain { get; set; }
        public bool ModifyScanLinkOption { get; set; }
        public bool ScanNameScanOption { get; set; }
        public bool CompanyNameScanOption { get; set; }
        public bool FreeText { get; set; }
        public string FreeTextScanOption { get; set; }


        public bool cert { get; set; } = true; //cert & front & back are true by default
        public bool front { get; set; } = true;
        public bool back { get; set; } = true;

        public bool owner_details { get; set; } = true;

        public string activationCode { get; set; }

        public bool userSavedinfo { get; set; }

        public bool b2c { get; set; }
        public bool watermark { get; set; }

        public bool loading_bar { get; set; }
        public string RapnetIDNumber { get; set; } = string.Empty;
        public bool SydelorChecked { get; set; } = true;
        public string SydelorEmail { get; set; } = string.Empty;
        public bool magnify { get; set; } = true;
        public int spinInterval { get; set; } = 95;
        public string backgroudType { get; set; } = "black";
        public string colorFamily { get; set; } = "white_white";
        public int cropMarginNumber { get; set; } = 20;
        public int Senstivity { get; set; } = 60;
        internal bool extendLog { get; set; }
        /// <summary>
        /// These two are plain fields, not properties; fps_customValue is filled from the
        /// "num_frames" entry.
        /// </summary>
        public bool fps_UseCustom = true;
        public bool NoShowSharpenWarning { get; set; }
        public bool ActivationFileCreated { get; set; }
        public int fps_customValue;

        public bool NoInternet { get; set; }

        public bool ExternalCloud { get; set; }

        public string ExternalCloudBasePath { get; set; }

        public string ExternalCloudBucket { get; set; }

        public string ExternalCloudAccessKey { get; set; }

        public string ExternalCloudSecretAccessKey { get; set; }

        public bool startAutoCrop { get; set; }

        /// <summary>
        /// Every key read below must be present: a missing key throws KeyNotFoundException, and a
        /// non-numeric number throws FormatException. Only "active" is an exception, because its
        /// parse is wrapped in a catch. Fields this constructor never assigns, such as website and
        /// company_logo, stay null here.
        /// </summary>
        public Settings(Dictionary<string, string> APIinfo)
        {
            UpdateUserProfileInfo(APIinfo);
            activationCode = APIinfo["activation_code"];
            UpdateUserCounters(APIinfo);
            UpdateUserStorage(APIinfo);
            userSavedinfo = false;
        }

        private void UpdateUserProfileInfo(Dictionary<string, string> userProfile)
        {
            try
            {
                // Convert.ToBoolean on an int is true for any nonzero value, so "1" or "2" gives
                // true and "0" gives false. Any failure, whether a missing key or non-numeric
                // text, leaves the user inactive instead of failing.
                user_active = Convert.ToBoolean(Int32.Parse(userProfile["active"]));
            }
            catch (Exception e)
            {
                user_active = false;
            }

            first_name = userProfile["first_name"];
            last_name = userProfile["last_name"];
            email = userProfile["email"];
            company_name = userProfile["company_name"];
            // Only spaces are replaced, so "My Company" becomes "My_Company"; this value later
            // forms the start of CompanyAWSFolder.
            companyUid = userProfile["company_name"].Replace(" ", "_");
            phone_number = userProfile["phone"];
            token = userProfile["token"];
            // Throws on a missing or non-numeric uid and stops the constructor before the
            // activation code is read.
            uuid = Int32.Parse(userProfile["uid"]);
        }

        private void UpdateUserStorage(Dictionary<string, string> userProfile)
        {
            cloud_storage = Convert.ToBoolean(Int32.Parse(userProfile["cloud_storage"]));
            local_storage = Convert.ToBoolean(Int32.Parse(userProfile["local_storage"]));
            external_ftp = Convert.ToBoolean(Int32.Parse(userProfile["external_ftp"]));
            ExternalCloud = Convert.ToBoolean(Int32.Parse(userProfile["external_cloud"]));
            // Overwrites the defaults, so spinInterval's initial 95 only survives the
            // parameterless constructor.
            fps_customValue = Int32.Parse(userProfile["num_frames"]);
            spinInterval = Int32.Parse(userProfile["spin_interval"]);
            b2c = Convert.ToBoolean(Int32.Parse(userProfile["b2c"]));
            watermark = Convert.ToBoolean(Int32.Parse(userProfile["water_mark"]));
            loading_bar = Convert.ToBoolean(Int32.Parse(userProfile["loading_bar"]));
            NoInternet = Convert.ToBoolean(Int32.Parse(userProfile["no_internet"]));
        }

        private void UpdateUserCounters(Dictionary<string, string> userProfile)
        {        
            // Stored here for later use, unlike CheckEntitledForUpgrades, which only returns the
            // value.
            EntitledForUpgrades = Convert.ToBoolean(Int32.Parse(userProfile["entitled_for_upgrades"]));

            uploaded_files = Int32.Parse(userProfile["uploaded_files"]);
            deleted_files = Int32.Parse(userProfile["deleted_files"]);
            monthly_uploaded_files = Int32.Parse(userProfile["monthly_uploaded_files"]);
            last_month_uploads = Int32.Parse(userProfile["last_month_uploads"]);
            current_uploads = Int32.Parse(userProfile["current_uploads"]);
            uploads_limit = Int32.Parse(userProfile["uploads_limit"]);
            // Logs every parsed counter in one line, so this line is reached only after all six
            // counters parsed.
            NewGlobals.LogInfo("Settings/UpdateUserCounters: counters state: uploaded_files=" + uploaded_files.ToString() + "; deleted_files=" + deleted_files.ToString() + "; monthly_uploaded=" + monthly_uploaded_files.ToString() + "; last_month_uploads=" + last_month_uploads.ToString() + "; current_uploads=" + current_uploads.ToString() + "; uploads_limit=" + uploads_limit.ToString());
        }
            

        /// <summary>
        /// Sets strings to empty rather than null, so IsValidSetup reports false on a fresh
        /// instance. Storage starts as local only.
        /// </summary>
        public Settings()
        {
            website = company_logo = string.Empty;
            email = phone_number = company_name = last_name = first_name = string.Empty;
            cert = front = back = owner_details = true;
            cloud_storage = false;
            local_storage = true;
            external_ftp = false;
        }

        public bool IsValidSetup()
        {
            // Only an exact empty company name fails the check.
            if (company_name == "")
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Refreshes only counters and storage, leaving profile fields and the activation code
        /// unchanged. If a parse throws, the fields set before it stay changed in memory, and the
        /// write below is skipped.
        /// </summary>
        internal void UpdateUserInfo(Dictionary<string, string> userProfile)
        {
            UpdateUserCounters(userProfile);
            UpdateUserStorage(userProfile);
            NewScansDB.WriteUserSettings();
        }

        /// <summary>
        /// Parses the flag without storing it, so EntitledForUpgrades is not changed by this call.
        /// </summary>
        public bool CheckEntitledForUpgrades(Dictionary<string, string> userProfile)
        {
            return Convert.ToBoolean(Int32.Parse(userProfile["entitled_for_upgrades"]));
        }
        internal bool CheckUserScanCredit()
        {
            return true;
        }

        public string ftp_PublicURL { get; set; }
        /// <summary>
        /// Built from the companyUid and uuid of Globals.settings, not of this instance; for
        /// example "My_Company" and 42 give "My_Company_42".
        /// </summary>
        public string CompanyAWSFolder
        {
            get { return $"{Globals.settings.companyUid}_{Globals.settings.uuid.ToString()}"; }
        }
        public string PhotoServicesAdminEmail
        {
            get; set;
        }
    }

    //#### Data structure stuff ####
    [Serializable]
    public struct KeyValuePair<K, V>
    {
        /// <summary>
        /// Inside ScansTable this settable pair, not the System.Collections.Generic one, is what
        /// the name KeyValuePair resolves to.
        /// </summary>
        public K Key { get; set; }
        public V Value { get; set; }
    }
}
