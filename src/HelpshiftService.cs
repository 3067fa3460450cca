/*
 * Provides in-app help through the Helpshift SDK. Start installs it with in-app notifications
 * enabled. On resume it raises OnNotificationCountUpdated so listeners can re-read
 * NotificationCount. ShowFAQ first pushes the player's name, user id and tags, then opens the FAQs
 * with a contact option that depends on whether the player has paid.
 */
using Helpshift;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Alsanor.Services.SBS;
using Alsanor.Lambda.Storage;

namespace DorlaRia
{
	public class HelpshiftService : AbstractService, IHelpService
	{
		private const string API_KEY = "YOUR_HELPSHIFT_API_KEY";
		private const string DOMAIN = "support.example";
		private const string APP_ID = "YOUR_HELPSHIFT_APP_ID";

		private HelpshiftSdk _support;
		private event Action _OnNotificationCountUpdated = () => {};  //dummy action for init
		public event Action OnNotificationCountUpdated
		{
			add {_OnNotificationCountUpdated += value;}
			remove {_OnNotificationCountUpdated -= value;}
		}

		/// <summary>
		/// Returns 0 while there is no SDK instance.
		/// </summary>
		public int NotificationCount
		{
			get
			{
				if(_support != null)
				{
					return _support.getNotificationCount(false);
				}
				return 0;
			}
		}
		
		public override void Start()
		{
			_support = HelpshiftSdk.getInstance();	
			Dictionary<string, object> config = new Dictionary<string, object>();
			config.Add("enableInAppNotification", "yes");
			_support.install(API_KEY,DOMAIN, APP_ID, config);
			if(_support != null)
			{
			}
			else
			{
				JPDebug.AddBreadcrumb ("HELPSHIFT SERVICE : INITIALIZATION FAILED");
			}
		}

		public override void OnApplicationPause(bool paused)
		{
			if(!paused && _support != null)
			{
				_OnNotificationCountUpdated.Invoke();
			}
		}

		/// <summary>
		/// Only the subscribers are reset; the SDK instance in _support is kept.
		/// </summary>
		public override void Cleanup(bool triggeredManually)
		{
			_OnNotificationCountUpdated = () => {};  //dummy action for init
		}

		public void ShowFAQ()
		{
			if (_support != null)
			{
				UpdateMetaData();
				Dictionary<string, object> config = new Dictionary<string, object>();
				// Payers can contact support at any time; other players only after viewing the
				// FAQs.
				if(ServiceLocator.Get<IPlayerStateService>().IsPayer())
				{
					config.Add("enableContactUs", "always");
				}
				else
				{
					config.Add("enableContactUs", "after_viewing_faqs");
				}
				_support.showFAQs(config);
			}
		}

		/// <summary>
		/// The name is sent only once a Facebook fetch has set MainPlayer, and the user id only
		/// when the SBS context has a non-empty one. Tags always include "android", plus "paid" for
		/// payers.
		/// </summary>
		private void UpdateMetaData()
		{
			IFacebookService fbService = ServiceLocator.Get<IFacebookService>();
			if(fbService.MainPlayer != null)
			{
				_support.setNameAndEmail(fbService.MainPlayer.FirstName,null); //don't send email for data privacy
			}
			string userId = Alsanor.Services.SBS.Authentication.GetUserContext().user_id;
			if (!string.IsNullOrEmpty(userId))
			{
				_support.setUserIdentifier(userId);
			}

			Dictionary<string, object> customMetaData = new Dictionary<string, object>();
			List<string> metaTags = new List<string>();
			metaTags.Add("android");
			if(ServiceLocator.Get<IPlayerStateService>().IsPayer())
			{
				metaTags.Add("paid");
			}
			customMetaData.Add("hs-tags", metaTags.ToArray());
			_support.updateMetaData(customMetaData);
		}

	}
}
