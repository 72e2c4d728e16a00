/*
 * Sets up Google Play Games and signs the local user in. Start configures and activates the
 * platform only while not yet connected and the network is reachable. The static flag, kept across
 * scene loads, holds the last sign-in result, so later scenes skip this step after a successful
 * sign-in.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


public class InitializeService : MonoBehaviour
{
    static bool isConnectedToGoogleServices = false;

    // Use this for initialization
    void Start()
    {
       
            if (isConnectedToGoogleServices == false && Application.internetReachability != NetworkReachability.NotReachable)
            {
                PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
                PlayGamesPlatform.InitializeInstance(config);
                PlayGamesPlatform.Activate();
                connectToGoogleServices();
                return;
            }
        
    }

    public void connectToGoogleServices()
    {
        if (!isConnectedToGoogleServices)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                isConnectedToGoogleServices = success;
            });
        }
    }

}
