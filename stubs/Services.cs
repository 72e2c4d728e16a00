// Stand-ins for the outside services, which can't be reached here: Unity's Social API
// (UnityEngine, UnityEngine.SocialPlatforms), the sign-in and leaderboard service (GooglePlayGames,
// GooglePlayGames.BasicApi) and the ad service (GoogleMobileAds.Api). Sign-in succeeds at once,
// scores are kept in memory, and an ad loads with no network; what would be shown is printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        // With no platform activated, the local user can't sign in.
        public static ISocialPlatform Active { get => active ??= new NoPlatform(); set => active = value; }
        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }

        class NoPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public bool authenticated => false;

            public void Authenticate(Action<bool> callback)
            {
                callback(false);
            }

            public void ReportScore(long score, string board, Action<bool> callback)
            {
                callback(false);
            }

            public void ShowLeaderboardUI()
            {
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance = new PlayGamesPlatform();
        Dictionary<string, long> best = new Dictionary<string, long>();
        bool signedIn;

        public ILocalUser localUser => this;
        public bool authenticated => signedIn;

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            // This stub does not keep the configuration, unlike the real plugin, which applies it;
            // a fresh platform replaces the instance, so an earlier sign-in and kept scores are
            // lost.
            instance = new PlayGamesPlatform();
        }

        // Makes this service Social's platform.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = instance;
            return instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            callback(true);
        }

        // Keeps the best score of each leaderboard.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            best[board] = Math.Max(score, best.GetValueOrDefault(board, long.MinValue));
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            foreach (KeyValuePair<string, long> entry in best)
            {
                Console.WriteLine($"Leaderboard {entry.Key}: best {entry.Value}");
            }
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Top,
    }

    public class BannerView
    {
        string unit;
        bool loaded;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            // This stub drops the size and position, whereas in the real library they set the
            // banner's size and its place on screen.
            unit = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        /// <summary>
        /// In this stub a banner counts as shown only when Show is called, whereas in the real
        /// library a loaded banner appears by itself.
        /// </summary>
        public void Show()
        {
            if (loaded)
            {
                Console.WriteLine("Banner ad shown: " + unit);
            }
        }
    }

    // Showing uses the ad up.
    public class InterstitialAd
    {
        string unit;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            unit = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (loaded)
            {
                Console.WriteLine("Interstitial ad shown: " + unit);
                loaded = false;
            }
        }

        // A destroyed ad is released and can't be shown.
        public void Destroy()
        {
            loaded = false;
        }
    }
}
