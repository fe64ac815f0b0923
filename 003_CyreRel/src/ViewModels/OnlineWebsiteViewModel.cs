/*
 * Supplies the website links and login details for the current account, plus the website's enabled
 * status and plan. Built with FromServer set, the constructor fills these values from
 * Globals.settings and builds a guest link. Otherwise the strings stay null and both enums keep
 * their first members, Disabled and Free. Later changes to WebsitePlan decide whether GuestLink
 * shows the server link or a Basic-plan notice.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Security.Cryptography;
using System.Linq;

namespace CyreRel.ViewModels
{
	/// <summary>
	/// Only WebsiteStatus, WebsitePlan and GuestLink raise change notifications. The other four values are
	/// read by bindings only when the bindings first evaluate.
	/// </summary>
	class OnlineWebsiteViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		string _MarketingWebsite;
		public string MarketingWebsite
		{
			get
			{
				return _MarketingWebsite;
			}
			set
			{
				_MarketingWebsite = value;
			}
		}
		string _LoginLink;
		public string LoginLink
		{
			get
			{
				return _LoginLink;
			}
			set
			{
				_LoginLink = value;
			}
		}
		string _Username;
		public string Username
		{
			get
			{
				return _Username;
			}
			set
			{
				_Username = value;
			}
		}
		string _Password;
		public string Password
		{
			get
			{
				return _Password;
			}
			set
			{
				_Password = value;
			}
		}
		string _GuestLink;
		public string GuestLink
		{
			get
			{
				return _GuestLink;
			}
			set
			{
				_GuestLink = value;
			}
		}
		webStatus _WebsiteStatus;
		public webStatus WebsiteStatus
		{
			get
			{
				return _WebsiteStatus;
			}
			set
			{
				_WebsiteStatus = value;
				NotifyPropertyChanged("WebsiteStatus");
			}
		}
		string _ServerGuestLink;
		Plan _WebsitePlan;
		public Plan WebsitePlan
		{
			get
			{
				return _WebsitePlan;
			}
			set
			{
				_WebsitePlan = value;
				NotifyPropertyChanged("WebsitePlan");
				// A plan change rewrites GuestLink only after the constructor has stored a server
				// guest link. Free then shows the notice and Premium shows the server link.
				if (_ServerGuestLink != null)
				{
					GuestLink = value == Plan.Free ? "Not available in Basic plan" : _ServerGuestLink;
					NotifyPropertyChanged("GuestLink");
				}
			}
		}

		public OnlineWebsiteViewModel(bool FromServer = false)
		{
			if (FromServer)
			{
				// Underscores in companyUid become spaces before hashing, so the digest is taken
				// over the spaced form.
				String input = Globals.settings.companyUid.Replace('_', ' ');
				String md5 = "";
				using (MD5 md5Hash = MD5.Create())
				{
					// Each digest byte becomes two lowercase hex characters, giving 32 characters
					// in all.
					md5 = string.Join("", md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(ba => ba.ToString("x2")));
				}
				MarketingWebsite = "https://showcase.example";
				LoginLink = "https://showcase.example/scanstable/login";
				Username = Globals.settings.email;
				Password = Globals.settings.email;
				// The guest id is the first four hex characters, an underscore, then the uuid
				// text.
				_ServerGuestLink = "https://showcase.example/?id=" + md5.Substring(0,4) + "_" + Globals.settings.uuid.ToString();
				// WebsitePlan still holds its default, Free, here, so the constructor always
				// stores the Basic-plan notice. The server link appears only once WebsitePlan is
				// set to Premium.
				if (WebsitePlan == Plan.Free)
			    GuestLink = "Not available in Basic plan";
			    else
				GuestLink = _ServerGuestLink;
			}
		}

		public enum webStatus
		{
			Disabled,
			Enabled
		}
		public enum Plan
		{
			Free,
			Premium
		}
	}
}
