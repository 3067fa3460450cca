/*
 * Contract for Facebook login and logout, app invites, friend scores and profile pictures. Events
 * fire on login state changes and when friend or score data is fetched. PauseFetchData is
 * settable, and GetFBUsersStuckAt takes a limit that defaults to 3.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    public interface IFacebookService : IService
    {
        event Action<LoginState> OnLoginStateChanged;
        event Action OnFriendsDataFetched;
        event Action OnScoresFetched;

        LoginState LoginState { get; }
        bool PauseFetchData { get; set; }
        FacebookUser MainPlayer { get; }

        void Login();
        void Logout();
        void AppInvite();

        List<FacebookUser> GetFBUsersWithScores(string branchName, int index);
        List<FacebookUser> GetFBUsersStuckAt(string branch, int index, int limit = 3);
        void RequestFBProfilePicture(string fbUserId);
    }
}
