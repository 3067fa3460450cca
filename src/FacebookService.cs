/*
 * Connects the game to the Facebook SDK and builds a cached picture of the player and their
 * friends. Start loads the persisted friend list, reads the login state and initialises the SDK.
 * After a successful init, or on resume, a logged-in player triggers one Graph request for their
 * own profile and friends. That rebuilds PlayingFriends, writes it to the store and raises
 * OnFriendsDataFetched, then reads each friend's "PlayerState" bucket from the key-value store and
 * raises OnScoresFetched. Start must run before Logout or a friend fetch, because _store and
 * _persistentData are created there and Cleanup sets them to null.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Lambda.Control;
using Alsanor.Lambda.Storage;
using Alsanor.Lambda.Network;
using Promises;
using static Alsanor.Services.SBS;
using Alsanor.Services.KeyValueStore;
using Alsanor.Foundation.Json;
using Alsanor.Tracking;

namespace DorlaRia
{
	public class FacebookService : AbstractService, IFacebookService
	{
		/// <summary>
		/// Payload persisted through DataStore under BUCKET_NAME, with VERSION passed alongside it.
		/// The game serves the previous session's friend list from it before any new fetch
		/// finishes.
		/// </summary>
		private class FacebookServiceData
		{
			public const int VERSION = 1;
			public const string BUCKET_NAME = "FacebookServiceData";
			
			public List<FacebookUser> PlayingFriends = new List<FacebookUser>();
			public List<FacebookUser> NonPlayingFriends = new List<FacebookUser>();
			
			public FacebookServiceData() {}
		}

		private const int FRIENDS_CAP = 40;

		/// <summary>
		/// Keyed by Facebook id; it holds the main player and every friend seen. Because entries
		/// are reused across fetches, a friend keeps the same object, and the PlayerState attached
		/// to it, until Logout or Cleanup clears the map.
		/// </summary>
		public Dictionary<string, FacebookUser> PlayersById = new Dictionary<string, FacebookUser>();

		private DataStore<FacebookServiceData> _store;
		private FacebookServiceData _persistentData;
		private AuthState _authState;

		/// <summary>
		/// Each private event starts with a no-op handler so Invoke can be called without a null
		/// check; Cleanup restores these no-ops.
		/// </summary>
		private event Action<LoginState> _OnLoginStateChanged = (a) => { };  //dummy action for init
		public event Action<LoginState> OnLoginStateChanged
		{
			add {_OnLoginStateChanged += value;}
			remove {_OnLoginStateChanged -= value;}
		}
		private event Action _OnFriendsDataFetched = () => {};
		public event Action OnFriendsDataFetched
		{
			add {_OnFriendsDataFetched += value;}
			remove {_OnFriendsDataFetched -= value;}
		}
		private event Action _OnScoresFetched = () => {};
		public event Action OnScoresFetched
		{
			add {_OnScoresFetched += value;}
			remove {_OnScoresFetched -= value;}
		}

		/// <summary>
		/// The list has one element, a single comma-joined permission string, and Login passes it
		/// to the SDK unchanged.
		/// </summary>
		private static List<string> DEFAULT_PERMISSIONS = new List<string>(){"public_profile,email,user_friends"};

		public LoginState LoginState { get; set; }
		public FacebookUser MainPlayer { get; private set; }
		/// <summary>
		/// Reads through to _persistentData, so it is only usable between Start and Cleanup, and
		/// Logout swaps it for a fresh empty list.
		/// </summary>
		public List<FacebookUser> PlayingFriends { get { return _persistentData.PlayingFriends; } }
		public bool PauseFetchData { get; set; }

		/// <summary>
		/// LoadPersistentData must come first, because the fetch started by TryInitAndFetchData
		/// writes to _store when it completes.
		/// </summary>
		public override void Start()
		{
			JPDebug.AddBreadcrumb("FACEBOOK SERVICE : APP ID " + FacebookSettings.AppId);
			LoadPersistentData();
			UpdateState();
			TryInitAndFetchData();
		}

		/// <summary>
		/// Callback for FB.Init. Setting _authState away from Authenticating here is what lets
		/// later calls to TryInitAndFetchData run again; after a failed init, the next resume
		/// retries FB.Init.
		/// </summary>
		private void OnInitComplete()
		{
			UpdateState();

			if (FB.IsInitialized)
			{ //Initialize is not truely async in it's semantics, but for sanities sake lets pretend.
				_authState = AuthState.Authenticated;
				FB.ActivateApp();
				if (LoginState == LoginState.LoggedIn)
				{
					Tracking.facebookUserId = GetUserId();
					FetchFriendsList();
				}
			}
			else
			{
				_authState = AuthState.NotAuthenticated;
				JPDebug.AddBreadcrumb("FACEBOOK SERVICE: Failed to Initialize the Facebook SDK");
			}
		}

		/// <summary>
		/// When the app returns to the foreground, friend data is fetched again unless a caller has
		/// set PauseFetchData.
		/// </summary>
		public override void OnApplicationPause(bool paused)
		{
			if (!paused && !PauseFetchData)
			{
				TryInitAndFetchData();
			}
		}

		private void TryInitAndFetchData()
		{
			// Blocks a second FB.Init while one is still pending; once the SDK is initialised,
			// this branch only activates the app and fetches again.
			if (_authState != AuthState.Authenticating)
			{
				if(!FB.IsInitialized)
				{
					_authState = AuthState.Authenticating;
					//Initialize is not truely async in it's semantics, but for sanities sake lets pretend.
					FB.Init(OnInitComplete);
				}
				else
				{
					FB.ActivateApp();
					if (LoginState == LoginState.LoggedIn)
					{
						FetchFriendsList();
					}
				}
			}
		}

		/// <summary>
		/// A manual cleanup keeps event subscribers; any other cleanup also drops them. Either way
		/// Start has to run again before the service is used.
		/// </summary>
		public override void Cleanup(bool triggeredManually)
		{
			_persistentData = null;
			_store = null;
			PlayersById.Clear();
			MainPlayer = null;
			LoginState = LoginState.None;
			PauseFetchData = false;
			if(!triggeredManually)
			{
				_OnLoginStateChanged = (a) => { };  //dummy action for init
				_OnFriendsDataFetched = () => { };
				_OnScoresFetched = () => { };
			}
		}

		/// <summary>
		/// Requests made while a login is in progress or already complete are ignored;
		/// OnLoginComplete later sets the real state from the SDK.
		/// </summary>
		public void Login()
		{
			if(LoginState == LoginState.LoggingIn || LoginState == LoginState.LoggedIn)
			{
				JPDebug.AddBreadcrumb ("FACEBOOK SERVICE : DISCARD FB LOGIN, STATE = " + LoginState);
				return;
			}
			LoginState = LoginState.LoggingIn;
			FB.LogInWithReadPermissions(DEFAULT_PERMISSIONS, OnLoginComplete);
		}

		public void Logout()
		{
			JPDebug.AddBreadcrumb ("FACEBOOK SERVICE : Logging out");
			FB.LogOut();
			Tracking.facebookUserId = null;
			// Writing an empty data object means the stored friend list does not survive logout.
			// MainPlayer is left as it was.
			_persistentData = new FacebookServiceData();
			_store.WriteData(_persistentData);
			PlayersById.Clear();
			LoginState = LoginState.LoggedOut;
			_OnLoginStateChanged.Invoke(LoginState);
			ServiceLocator.Get<ITrackingService>().TrackMetaState(new MetaStateTrackingData(string.Empty, "facebook", "active", "logout"));
		}

		/// <summary>
		/// Returns an empty string rather than null when there is no access token;
		/// GetUserTokenString follows the same rule.
		/// </summary>
		public static string GetUserId()
		{
			AccessToken accessToken = AccessToken.CurrentAccessToken;
			if(accessToken != null)
			{
				return accessToken.UserId;
			}
			return string.Empty;
		}

		public static string GetUserTokenString()
		{
			AccessToken accessToken = AccessToken.CurrentAccessToken;
			if(accessToken != null)
			{
				return accessToken.TokenString;
			}
			return string.Empty;
		}

		public void AppInvite()
		{
			FB.Mobile.AppInvite(new Uri("https://fb.me/YOUR_APP_LINK_ID"));
		}

		/// <summary>
		/// On success it links the Facebook id with the social identity service, tags tracking and
		/// starts the friend fetch. In both outcomes the state comes from FB.IsLoggedIn, so
		/// listeners receive LoggedOut after a cancel.
		/// </summary>
		private void OnLoginComplete(ILoginResult result)
		{
			if(FB.IsLoggedIn)
			{
				JPDebug.AddBreadcrumb ("FACEBOOK SERVICE : Logged in with UserID: " + GetUserId());
				ServiceLocator.Get<ISocialdentityService>().AssociateFacebookId(GetUserId(),string.Empty,GetUserTokenString());
				Tracking.facebookUserId = GetUserId();
				FetchFriendsList();
				ServiceLocator.Get<ITrackingService>().TrackMetaState(new MetaStateTrackingData(string.Empty, "facebook", "active", "login"));
			}
			else {
				JPDebug.AddBreadcrumb ("FACEBOOK SERVICE : user cancelled login");
			}
			UpdateState();
			_OnLoginStateChanged.Invoke(LoginState);
		}

		private void UpdateState()
		{
			LoginState = FB.IsLoggedIn ? LoginState.LoggedIn : LoginState.LoggedOut;
		}

		/// <summary>
		/// Get user name, facebook ID, and friends list from Facebook
		/// </summary>
		public void FetchFriendsList()
		{
			// The friends edge only lists friends who also use the app, which is why every parsed
			// friend is marked as playing.
			FB.API ("/me?fields=id,first_name,devices,friends.fields(first_name,id,devices)",HttpMethod.GET,OnFetchFriendsListComplete);
		}

		/// <summary>
		/// A Graph error returns before anything is changed, and no event fires. On success,
		/// MainPlayer is rebuilt as a new object and registered under the player's own id. Friend
		/// entries missing either "id" or "first_name" are skipped. If the response has no
		/// "friends" key, nothing is persisted and neither event fires.
		/// </summary>
		private void OnFetchFriendsListComplete(IGraphResult result)
		{
			if(result.Error != null)
			{
				JPDebug.AddBreadcrumb ("FACEBOOK SERVICE: Failed to retrieve basic Facebook data");
				return;
			}
			PlayingFriends.Clear();
			IDictionary<string,object> resultData = result.ResultDictionary;
			MainPlayer = new FacebookUser(GetUserId());
			MainPlayer.IsPlayingGame = true;
			MainPlayer.IsLocalPlayer = true;
			PlayersById[GetUserId()] = MainPlayer;
			object fbIdObj, dataObj, firstNameObj;
			if(resultData.TryGetValue ("first_name", out firstNameObj))
			{
				MainPlayer.FirstName = (string)firstNameObj;
			}

			JPDebug.AddBreadcrumb ("FACEBOOK SERVICE : is this you? " + MainPlayer);

			if (resultData.TryGetValue ("friends", out dataObj))
			{
				IDictionary<string, object> friends = (IDictionary<string, object>)dataObj;
				if(friends.TryGetValue("data",out dataObj))
				{
					IList<object> friendsList = (IList<object>) dataObj;
					for(int i = 0; i < friendsList.Count; i++)
					{
						IDictionary<string, object> friendsData = (IDictionary<string, object>)friendsList[i];
						if (friendsData.TryGetValue("id",out fbIdObj) && friendsData.TryGetValue("first_name",out firstNameObj))
						{
							string friendFBid = (string)fbIdObj;
							FacebookUser friendUser;
							if(!PlayersById.TryGetValue(friendFBid,out friendUser))
							{
								friendUser = new FacebookUser(friendFBid);
								PlayersById[friendFBid] = friendUser;
							}
							friendUser.FirstName = (string)firstNameObj;
							friendUser.IsPlayingGame = true;
							// Friends beyond the cap are still registered in PlayersById and
							// simply left out of the list; the MainPlayer check keeps the player's
							// own entry out of it.
							if (PlayingFriends.Count <= FRIENDS_CAP && friendUser != MainPlayer)
							{
								PlayingFriends.Add(friendUser);
							}
						}
					}
				}
				JPDebug.AddBreadcrumb ("FACEBOOK SERVICE : FRIENDS PLAYING GAME = " + PlayingFriends.Count);
				// Order matters: persist first, then notify listeners with the friend list, then
				// request scores, whose results arrive later through OnScoresFetched.
				_store.WriteData(_persistentData);
				_OnFriendsDataFetched.Invoke();
				GetFBFriendsBuckets(GetIdsOfFriendsPlayingGame(),OnGetFriendsScoresComplete);
			}
		}

		/// <summary>
		/// Friends without a PlayerState get None from GetHighScore and are skipped, as are friends
		/// whose score is 0 or less.
		/// </summary>
		public List<FacebookUser> GetFBUsersWithScores(string branch, int index)
		{
			List<FacebookUser> results = new List<FacebookUser>();
			for(int i = 0; i < PlayingFriends.Count; ++i)
			{
				FacebookUser user = PlayingFriends[i];
				Option<int> score = user.GetHighScore(branch,index);
				if(score.HasValue && score.Value > 0)
				{
					results.Add(user);
				}
			}
			return results;
		}

		/// <summary>
		/// Matches friends whose highest unlocked node is exactly this branch and index, stopping
		/// once limit matches are found. The check runs only after an add, so a limit of 0 or less
		/// never stops the loop and every match is returned.
		/// </summary>
		public List<FacebookUser> GetFBUsersStuckAt(string branch, int index, int limit = 3)
		{
			List<FacebookUser> results = new List<FacebookUser>();
			for(int i = 0; i < PlayingFriends.Count; ++i)
			{
				FacebookUser user = PlayingFriends[i];
				if(user.PlayerState != null)
				{
					NodePath friendPath = user.PlayerState.HighestUnlockedNodePath;
					if(friendPath.BranchName == branch)
					{
						if(user.PlayerState.HighestUnlockedNodePath.Index == index)
						{
							results.Add(user);
							if(results.Count == limit)
							{
								break;
							}
						}
					}
				}
			}
			return results;
		}

		private List<string> GetIdsOfFriendsPlayingGame()
		{
			List<string> result = new List<string>();
			for(int i =0, c = PlayingFriends.Count; i < c; ++i)
			{
				FacebookUser user = PlayingFriends[i];
				result.Add(user.FacebookId);
			}
			return result;
		}

		/// <summary>
		/// When SBS core is not authenticated, the callback runs at once with null. When the
		/// request fails, only a breadcrumb is logged and the callback never runs, so
		/// OnScoresFetched does not fire.
		/// </summary>
		private void GetFBFriendsBuckets(List<string> facebookIds, Action<List<SbsKeyValueStoreFbData>> callback)
		{
			if(ServiceLocator.Get<ISBSCoreService>().state == AuthState.Authenticated)
			{
				KeyValueStore.ReadFromBucketWithFacebookIdsAsync("PlayerState",facebookIds)
					.QueueOnMainThread(result =>{ callback(result); },
					                   error => { JPDebug.AddBreadcrumb ("SBS : REQUEST FAILED WITH EXCEPTION " + error.Message); });
			}
			else
			{
				callback(null);
			}
		}

		/// <summary>
		/// Results are matched to users through PlayersById by fb_id, and entries for unknown ids
		/// are ignored. A state is assigned only when its FormatVersion equals PlayerState.VERSION;
		/// on a version mismatch or a parse error the user keeps their previous PlayerState.
		/// </summary>
		private void OnGetFriendsScoresComplete(List<SbsKeyValueStoreFbData> friendScoresData)
		{
			if(friendScoresData == null)
			{
				JPDebug.AddBreadcrumb ("FACEBOOK SERVICE : No PlayerState from friends");
				_OnScoresFetched.Invoke();
				return;
			}
			JPDebug.AddBreadcrumb ("FACEBOOK SERVICE : Received PlayerState(s) for " + friendScoresData.Count + " friends");

			for (int i = 0; i < friendScoresData.Count; i++)
			{
				SbsKeyValueStoreFbData scoreItem = friendScoresData[i];
				FacebookUser user;
				if(PlayersById.TryGetValue(scoreItem.fb_id,out user))
				{
					try
					{
						SbsKeyValueStoreData storeData = scoreItem.data;
						if (storeData.FormatVersion == PlayerState.VERSION)
						{
							PlayerState state = JsonWrapper.DeserializeObject<PlayerState>(storeData.Data);
							user.PlayerState = state;
						}
					}
					catch (Exception e)
					{
						if(scoreItem.data != null)
						{
							JPDebug.AddBreadcrumb ("FACEBOOK SERVICE : FRIENDS PlayerState DATA = " + scoreItem.data.Data);
						}
						JPDebug.AddBreadcrumb ("FACEBOOK SERVICE : FAILED TO PARSE FRIENDS PLAYERSTATE DATA " + e);
					}
				}
			}
			_OnScoresFetched.Invoke();
		}

		/// <summary>
		/// Does nothing unless the player is logged in. The request is fire-and-forget, and the
		/// result goes only to the image cache.
		/// </summary>
		public void RequestFBProfilePicture(string fbUserId)
		{
			if(LoginState == LoginState.LoggedIn)
			{
				new FBPictureRequestCommand(fbUserId).Run();
			}
		}

		private void LoadPersistentData()
		{
			_store = new DataStore<FacebookServiceData>(FacebookServiceData.BUCKET_NAME, FacebookServiceData.VERSION);
			// A null read leaves the service starting with empty friend lists.
			_persistentData = _store.ReadData();
			if (_persistentData == null)
			{
				_persistentData = new FacebookServiceData();
			}
		}

		/// <summary>
		/// Keeps the requested user id so the asynchronous callback knows which cache entry to
		/// write.
		/// </summary>
		private class FBPictureRequestCommand
		{
			public string _fbUserId;

			public FBPictureRequestCommand(string fbUserId)
			{
				_fbUserId = fbUserId;
			}

			public void Run()
			{
				FB.API (string.Empty + _fbUserId + "/picture?type=square&height=128&width=128", HttpMethod.GET, FbGotPicture);
			}

			private void FbGotPicture(IGraphResult result) {
				if(result.Texture != null) {
					// For example, user id 12345 is cached as "fb12345"; a result with no texture
					// writes nothing.
					string cacheId = "fb" + _fbUserId;
					ServiceLocator.Get<IImageCachingService>().AddImageData(cacheId,result.Texture.EncodeToPNG());
				}
			}
		}
	}
}
