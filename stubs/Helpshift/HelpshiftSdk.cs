// Helpshift SDK stand-in: HelpshiftSdk installs, keeps the user data it is given, and its screens only log
// what they would show (UnityEngine.Debug.Log). Nothing contacts Helpshift; there are no notifications.
using System.Collections.Generic;
using UnityEngine;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		private static HelpshiftSdk _instance;

		private string _userName;
		private string _userIdentifier;
		private Dictionary<string, object> _metaData = new Dictionary<string, object>();

		public static HelpshiftSdk getInstance()
		{
			if (_instance == null) _instance = new HelpshiftSdk();
			return _instance;
		}

		public void install(string apiKey, string domainName, string appId, Dictionary<string, object> configMap)
		{
			Debug.Log("Helpshift: installed for app " + appId + " on " + domainName);
		}

		public int getNotificationCount(bool isAsync)
		{
			return 0;
		}

		public void setNameAndEmail(string userName, string email)
		{
			_userName = userName;
		}

		public void setUserIdentifier(string identifier)
		{
			_userIdentifier = identifier;
		}

		public void updateMetaData(Dictionary<string, object> metaData)
		{
			_metaData = metaData;
		}

		public void showFAQs(Dictionary<string, object> configMap)
		{
			object contactUs;
			configMap.TryGetValue("enableContactUs", out contactUs);
			Debug.Log("Helpshift: would show the FAQs (user " + _userName + ", id " + _userIdentifier + ", contact us " + contactUs + ")");
		}
	}
}
