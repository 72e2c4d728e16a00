/*
 * Drives the start menu. On Start it restores the saved mute setting and the last chosen ocean
 * look, and it hides the menu when firstTime is false so play resumes at once. The UI calls play,
 * switchMap, Sound and leaderBoard. switchMap and Start share the static currentMaterialIndex, and
 * Sound keeps the muted field, the button sprite, the game audio and the "Mute" preference in
 * step.
 */
using Torletia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// 1 when muted and 0 otherwise; it is read from and written back to the "Mute" preference.
    /// </summary>
    private int muted;
    public static bool firstTime = true;
    public GameObject menu;
    public GameObject gameManager;
    private static MenuManager instance;
    public Sprite[] thumbnails = new Sprite[2];
    public GameObject platformBlack;
    public GameObject platformWhite;
    public Material[] nextMaterialToSwitch = new Material[3];
    public GameObject ocean;
    /// <summary>
    /// Static, so the chosen ocean survives a scene reload. Start reads it as a 1-based position,
    /// while switchMap reads it as the next 0-based position to apply.
    /// </summary>
    public static int currentMaterialIndex;
    public static MenuManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MenuManager>();
            }
            return MenuManager.instance;
        }

    }
    void Start()
    {
        muted = PlayerPrefs.GetInt("Mute", 0);
        // 0 means no choice has been made yet in this run. Mapping it to 3 selects
        // nextMaterialToSwitch[2], and the next switchMap wraps to index 0.
        if (currentMaterialIndex == 0)
        {
            currentMaterialIndex = 3;
        }
        changeMap(nextMaterialToSwitch[currentMaterialIndex - 1]);
        if (muted == 1)
        {
            menu.transform.GetChild(1).GetComponent<Image>().sprite = thumbnails[1];
            gameManager.GetComponent<AudioSource>().mute = true;
        }
        else
        {
            menu.transform.GetChild(1).GetComponent<Image>().sprite = thumbnails[0];
            gameManager.GetComponent<AudioSource>().mute = false;
        }
        if (!MenuManager.firstTime)
        {
            menu.SetActive(false);
            gameManager.SetActive(true);
            platformBlack.SetActive(false);
            platformWhite.SetActive(false);
        }
    }
    public void play()
    {
        platformBlack.SetActive(false);
        platformWhite.SetActive(false);
        menu.SetActive(false);
        gameManager.SetActive(true);
    }
    public void switchMap()
    {
        // Cycles through 0, 1, 2: from 3 it wraps to 0, applies element 0 and stores 1, so the
        // next press applies element 1.
        if (currentMaterialIndex == 3)
        {
            currentMaterialIndex = 0;
        }

        changeMap(nextMaterialToSwitch[currentMaterialIndex]);

        currentMaterialIndex++;

    }

    void changeMap(Material material)
    {
        // Materials are matched by reference, so a material that is not in the array changes
        // nothing.
        if (material == nextMaterialToSwitch[0])
        {
            ocean.GetComponent<MeshRenderer>().material = material;
            ocean.GetComponent<OceanWaver>().yPower = 0.79f;
        }
        else if (material == nextMaterialToSwitch[1])
        {
            ocean.GetComponent<MeshRenderer>().material = material;
            ocean.GetComponent<OceanWaver>().yPower = 6;
        }
        else if (material == nextMaterialToSwitch[2])
        {
            ocean.GetComponent<MeshRenderer>().material = material;
            ocean.GetComponent<OceanWaver>().yPower = 6f;
        }

    }

    public void Sound()
    {
        if (muted == 0)
        {
            menu.transform.GetChild(1).GetComponent<Image>().sprite = thumbnails[1];
            gameManager.GetComponent<AudioSource>().mute = true;
            PlayerPrefs.SetInt("Mute", 1);
            muted = 1;
        }
        else
        {
            menu.transform.GetChild(1).GetComponent<Image>().sprite = thumbnails[0];
            gameManager.GetComponent<AudioSource>().mute = false;
            PlayerPrefs.SetInt("Mute", 0);
            muted = 0;
        }
    }

    public void leaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }
}
