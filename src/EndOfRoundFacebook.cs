/*
 * Builds the end-of-round highscore table and keeps it current. While enabled it listens for
 * login-state changes and fetched scores from the Facebook service, and either event reruns
 * Refresh. Refresh shows the container, shows the sign-in button only when logged out, then builds
 * a list starting from four fixed placeholder scores. When logged out, the local player is put
 * first. When logged in with a known main player, friends' scores and the player are merged in,
 * sorted and cut to the top three plus the player, and the list then fills TableCells in order.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DorlaRia
{
	public class EndOfRoundFacebook : MonoBehaviour
	{
		public GameObject FacebookContainer;
		public GameObject SignInButton;
		public GameObject HighscoreContainer;
		/// <summary>
		/// Filled in list order; cells past the end of the list are hidden, and entries past the
		/// last cell are not shown.
		/// </summary>
		public List<UIHighscoreTableCell> TableCells;
		public TextMeshProUGUI HighscoreHeaderText;
		public Color OwnEntryColour;

		private void OnValidate()
		{
		}

		/// <summary>
		/// Subscribed here and removed in OnDisable, so a disabled panel gets no refreshes; both
		/// handlers ignore their payload and rebuild from the service's current state.
		/// </summary>
		void OnEnable()
		{
			ServiceLocator.Get<IFacebookService>().OnLoginStateChanged += HandleLoginStatusChanged;
			ServiceLocator.Get<IFacebookService>().OnScoresFetched += HandleScoresFetched;
		}

		void OnDisable()
		{
			ServiceLocator.Get<IFacebookService>().OnLoginStateChanged -= HandleLoginStatusChanged;
			ServiceLocator.Get<IFacebookService>().OnScoresFetched -= HandleScoresFetched;
		}

		private void HandleLoginStatusChanged(LoginState loginState)
		{
			Refresh();
		}

		private void HandleScoresFetched()
		{
			Refresh();
		}

		/// <summary>
		/// Rebuilds everything from current service state, so repeated calls give the same table
		/// for the same state.
		/// </summary>
		public void Refresh()
		{
			var facebookService = ServiceLocator.Get<IFacebookService>();
			var loggedIn = facebookService.LoginState == LoginState.LoggedIn;

			FacebookContainer.SetActive(true);
			SignInButton.SetActive(!loggedIn);

			SetupFacebookScores(loggedIn);
		}

		public void OnShareButtonPressed()
		{
			var shortCaption = string.Empty;			// required field, but not used
			var shortDescription = string.Empty;		// required field, but not used

			FB.FeedShare(string.Empty, null, string.Empty, shortCaption, shortDescription, null, string.Empty);
		}

		public void OnInviteButtonPressed()
		{
			ServiceLocator.Get<IFacebookService>().AppInvite();
		}

		private void SetupFacebookScores(bool loggedin)
		{
			// add dummy player
			var aMainPlayerItem = new HighscoreItem
			{
				FirstName = JPLocalization.GetContent("ui.level.result.scene.highscore.you"),
				HighScore = ServiceLocator.Get<IScoreService>().CurrentScore,
				OldHighScore = 0,
				FacebookId = null,
				IsMainPlayer = true
			};

			// When logged in, this list holds only the four placeholders; the player is added
			// later and only if the service has a main player, otherwise the table shows
			// placeholders alone.
			var dummyHighscoreItems = GetDummyPlayerScores(aMainPlayerItem, loggedin);

			// then add Facebook related stuff, if requested
			if(loggedin)
			{
				var nodeModel = ServiceLocator.Get<IMapService>().SelectedNode;
				var facebookService = ServiceLocator.Get<IFacebookService>();

				if(facebookService.MainPlayer != null)
				{
					// A missing stored score for this node becomes 0 in OldHighScore.
					var oldScore = facebookService.MainPlayer.GetHighScore(nodeModel.BranchName, nodeModel.Index);

					aMainPlayerItem = new HighscoreItem
					{
						FirstName = facebookService.MainPlayer.FirstName,
						HighScore = ServiceLocator.Get<IScoreService>().CurrentScore,
						OldHighScore = !oldScore.HasValue ? 0 : oldScore.Value,
						FacebookId = facebookService.MainPlayer.FacebookId,
						IsMainPlayer = true
					};

					dummyHighscoreItems = AddSortedFacebookPlayerScores(aMainPlayerItem, dummyHighscoreItems);
					dummyHighscoreItems = SetupFriendsHSL(aMainPlayerItem, dummyHighscoreItems);
				}
			}

			SetupTableCells(dummyHighscoreItems);

			HighscoreContainer.SetActive(true);
			HighscoreHeaderText.text = JPLocalization.uiEndroundPopupHighscoreText;
		}

		/// <summary>
		/// Takes the first three of the sorted list, placeholders included, and appends the player
		/// if it is not among them by reference, then re-sorts. Positions are not renumbered, so a
		/// player ranked 6 keeps Position 6 in a four-row table.
		/// </summary>
		private List<HighscoreItem> SetupFriendsHSL(HighscoreItem mainPlayerItem, List<HighscoreItem> sortedHighscoreItems)
		{
			// only HSL between friend items (don't include dummy ones)
			List<HighscoreItem> onlyFriendsItems = sortedHighscoreItems.GetRange(0, Mathf.Min(sortedHighscoreItems.Count, 3));
			if(mainPlayerItem != null && !onlyFriendsItems.Contains(mainPlayerItem))
			{
				onlyFriendsItems.Add(mainPlayerItem);
				onlyFriendsItems.Sort((a, b) => b.HighScore.CompareTo(a.HighScore));
			}
			return onlyFriendsItems;
		}

		private List<HighscoreItem> AddSortedFacebookPlayerScores(HighscoreItem mainPlayerItem, List<HighscoreItem> highscoreItems)
		{
			var nodeModel = ServiceLocator.Get<IMapService>().SelectedNode;
			var facebookService = ServiceLocator.Get<IFacebookService>();

			// ignore all players who's state for the current node is not yet uploaded
			// this prevents them from being displayed as having 0 points, which is not true
			// it's just they haven't passed the current level

			// then add the friend instances
			var fbUsers = facebookService.GetFBUsersWithScores(nodeModel.BranchName, nodeModel.Index);
			foreach(var fbUser in fbUsers)
			{
				var item = new HighscoreItem
				{
					FirstName = fbUser.FirstName,
					HighScore = fbUser.GetHighScore(nodeModel.BranchName, nodeModel.Index).ValueOrDefault,
					FacebookId = fbUser.FacebookId,
					IsMainPlayer = false
				};

				highscoreItems.Add(item);
			}

			if(mainPlayerItem != null)
				highscoreItems.Add(mainPlayerItem);

			// Worked case: placeholders 500, 400, 300, 300, a friend at 600 and the player at 450
			// sort to 600, 500, 450, 400, 300, 300 with Positions 1 to 6. List.Sort is not stable,
			// so equal scores may land in either order.
			highscoreItems.Sort((a, b) => b.HighScore.CompareTo(a.HighScore));

			for(int i = 0; i < highscoreItems.Count; i++)
			{
				highscoreItems[i].Position = i + 1;
			}

			return highscoreItems;
		}

		private List<HighscoreItem> GetDummyPlayerScores(HighscoreItem mainPlayerItem, bool loggedIn)
		{
			var highscoreItems = new List<HighscoreItem>();

			var dummy1 = new HighscoreItem
			{
				FirstName = JPLocalization.GetContent("ui.level.result.scene.highscore.first"),
				HighScore = 500,
				IsMainPlayer = false
			};

			highscoreItems.Add(dummy1);

			var dummy2 = new HighscoreItem
			{
				FirstName = JPLocalization.GetContent("ui.level.result.scene.highscore.second"),
				HighScore = 400,
				IsMainPlayer = false
			};

			highscoreItems.Add(dummy2);

			var dummy3 = new HighscoreItem
			{
				FirstName = JPLocalization.GetContent("ui.level.result.scene.highscore.third"),
				HighScore = 300,
				IsMainPlayer = false
			};

			highscoreItems.Add(dummy3);

			var dummy4 = new HighscoreItem
			{
				FirstName = JPLocalization.GetContent("ui.level.result.scene.highscore.fourth"),
				HighScore = 300,
				IsMainPlayer = false
			};

			highscoreItems.Add(dummy4);

			highscoreItems.Sort((a, b) => b.HighScore.CompareTo(a.HighScore));

			// When logged out, the player goes first whatever the score: with 350 the table reads
			// player, 500, 400, 300, 300 at Positions 1 to 5.
			if(mainPlayerItem != null && !loggedIn)
				highscoreItems.Insert(0, mainPlayerItem);

			for(int i = 0; i < highscoreItems.Count; i++)
			{
				highscoreItems[i].Position = i + 1;
			}

			return highscoreItems;
		}

		private void SetupTableCells(List<HighscoreItem> highscoreItems)
		{
			for(int i = 0; i < TableCells.Count; i++)
			{
				if(i < highscoreItems.Count)
				{
					var item = highscoreItems[i];
					TableCells[i].Setup(item);
					TableCells[i].gameObject.SetActive(true);
				}
				else
				{
					TableCells[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
