/*
 * Runs one round of the runner game. Start caches the ninjas' components, resets the scene through
 * setup and reports the saved best score; the first click then lets Update launch startGame once.
 * During play, addScore speeds up both ninjas and sets camera animator flags, Switch swaps the
 * active ninja, and pause toggles time scale and music. GameOver saves any new high score, shows
 * the result UI, may show an interstitial and reports to the leaderboard; retry and home reload
 * the active scene.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject blackNinja;
    public GameObject whiteNinja;
    private GameObject currentPlayer;
    public TextMeshProUGUI scoreText;
    public GameObject tileManagerObject;
    private int score;
    private static GameManager instance;
    /// <summary>
    /// gameStarted is set by the first click; firstTime stays true only until startGame runs, so
    /// the start sequence fires a single time.
    /// </summary>
    private bool gameStarted = false, firstTime = true;
    public LayoutGroup bestScoreGroupe;
    public LayoutGroup scoreGroupe;
    public Button retryButton;
    public Camera camera1;
    public Button actionButton;
    public Button switchButton;
    public Button pauseAction;

    public int speed;
    public int jumpForce;
    public GameObject startMessage;
    PlayerController whiteNinjaController;
    PlayerController blackNinjaController;
    Animator whiteNinjaAnimator;
    public Sprite[] thumbnails = new Sprite[2];
    public Sprite[] thumbnailsAction = new Sprite[2];
    public GameObject buoy1, buoy2, homeButton;
    private AudioSource music;
    public GameObject tutorialMessage;
    public GameObject arrow, arrow2;
    private bool paused = false;

    /// <summary>
    /// Finds the scene's GameManager on first access and caches it; this returns null if none
    /// exists.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameManager>();
            }

            return instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        whiteNinjaController = whiteNinja.GetComponent<PlayerController>();
        blackNinjaController = blackNinja.GetComponent<PlayerController>();
        whiteNinjaAnimator = whiteNinja.GetComponent<Animator>();
        setup();
        music = GetComponent<AudioSource>();
        if (Social.localUser.authenticated)
        {
            int bestScore = PlayerPrefs.GetInt("HighScore", 1);
            Social.ReportScore(bestScore, "YOUR_LEADERBOARD_ID", ( bool success ) =>
            {
            });
        }

        // The static counter survives scene reloads. It starts at 1 and gameOver increments it, so
        // a request happens on the third attempt, then the sixth and so on, matching the attempts
        // where gameOver shows the ad.
        if (nbrAttempteBeforeInterstitial % 3 == 0)
        {
            AdManager.Instance.RequestInterstitial();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !gameStarted)
        {
            gameStarted = true;
        }

        // StartCoroutine runs startGame up to its first yield at once, which clears firstTime in
        // the same frame, so this block is entered only once.
        if (gameStarted && firstTime)
        {
            StartCoroutine(startGame());
            music.Play();
            startMessage.SetActive(false);
        }
    }

    public void addScore(int points)
    {
        score += points;
        scoreText.text = score.ToString();

        // Both ninjas speed up by 0.5 each time the total lands exactly on a multiple of 20, e.g.
        // at 20 and 40; a score that jumps past a multiple skips that increase.
        if(score % 20 == 0)
        {
            whiteNinjaController.speed += 0.5f;
            blackNinjaController.speed += 0.5f;
        }
        // Camera stages trigger only on exact totals: up at 50, front at 100, front cleared at
        // 150, up cleared at 200.
        if (score == 50)
        {
            camera1.GetComponent<Animator>().SetBool("upCamera", true);
        }
        else if (score == 100)
        {
            camera1.GetComponent<Animator>().SetBool("cameraFront", true);
        }
        else if (score == 150)
        {
            camera1.GetComponent<Animator>().SetBool("cameraFront", false);
        }
        else if (score == 200)
        {
            camera1.GetComponent<Animator>().SetBool("upCamera", false);
        }

    }

    IEnumerator startGame()
    {
        camera1.GetComponent<Animator>().enabled = true;
        firstTime = false;
        // The UI appears 0.7 s after the camera animation starts, and running begins 0.1 s later;
        // both waits use scaled time.
        yield return new WaitForSeconds(0.7f);
        scoreText.gameObject.SetActive(true);
        actionButton.gameObject.SetActive(true);
        switchButton.gameObject.SetActive(true);
        pauseAction.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        whiteNinja.GetComponent<PlayerController>().enabled = true;
        whiteNinja.GetComponent<Animator>().SetBool("Run", true);

    }

    public void action()
    {
        currentPlayer.GetComponent<PlayerController>().action();
    }

    public void Switch()
    {
        // Switching copies the active ninja's position and rotation to the other ninja before
        // activating it, so play continues from the same spot.
        if (currentPlayer.tag == "Player1")
        {
            actionButton.GetComponent<Image>().sprite = thumbnailsAction[1];
            switchButton.GetComponent<Image>().sprite = thumbnails[1];
            currentPlayer = blackNinja;
            whiteNinja.SetActive(false);
            blackNinja.transform.rotation = whiteNinja.transform.rotation;
            blackNinja.transform.position = whiteNinja.transform.position;
            blackNinja.SetActive(true);
            // While arrow2 is shown, the first switch to the black ninja moves the hint to arrow
            // and leaves only the action button usable.
            if (arrow2.activeSelf) {
                arrow2.SetActive(false);
                arrow.SetActive(true);
                actionButton.GetComponent<Button>().interactable = true;
                switchButton.GetComponent<Button>().interactable = false;
                actionButton.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = true;
                switchButton.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
            }
        }
        else
        {
            actionButton.GetComponent<Image>().sprite = thumbnailsAction[0];
            switchButton.GetComponent<Image>().sprite = thumbnails[0];
            currentPlayer = whiteNinja;
            blackNinja.SetActive(false);
            whiteNinja.transform.rotation = blackNinja.transform.rotation;
            whiteNinja.transform.position = blackNinja.transform.position;
            whiteNinja.SetActive(true);
        }

    }

    public void retry()
    {
        // retry and home differ only in the MenuManager.firstTime value they set before reloading
        // the same scene.
        MenuManager.firstTime = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void pause()
    {
        if (!paused)
        {
            // A time scale of 0 also freezes WaitForSeconds in startGame and gameOver until play
            // resumes.
            Time.timeScale = 0;
            music.Pause();
            paused = true;

        }
        else
        {
            Time.timeScale = 1;
            music.Play();
            paused = false;
        }
    }

    public void home()
    {
        MenuManager.firstTime = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

    }

    public void GameOver()
    {
        StartCoroutine(gameOver());
    }

    public IEnumerator gameOver()
    {
        yield return new WaitForSeconds(0.6f);
        // The high score is updated before the labels are filled, so the best-score label below
        // already shows the new value.
        if (PlayerPrefs.GetInt("HighScore", 1) < score)
        {
            bestScoreGroupe.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "New High Score";
            PlayerPrefs.SetInt("HighScore", score);
        }
        scoreText.gameObject.SetActive(false);
        scoreGroupe.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = scoreText.text;
        bestScoreGroupe.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = PlayerPrefs.GetInt("HighScore", 1).ToString();
        bestScoreGroupe.gameObject.SetActive(true);
        scoreGroupe.gameObject.SetActive(true);
        retryButton.gameObject.SetActive(true);
        homeButton.gameObject.SetActive(true);
        switchButton.gameObject.SetActive(false);
        actionButton.gameObject.SetActive(false);
        pauseAction.gameObject.SetActive(false);
        music.Stop();
        
        if (nbrAttempteBeforeInterstitial % 3 == 0)
        {
            AdManager.Instance.ShowInterstitial() ;
        }
        addScoreToLeaderBoard();
        nbrAttempteBeforeInterstitial++;
    }

    void setup()
    {
        tileManagerObject.SetActive(true);
        whiteNinja.SetActive(true);
        currentPlayer = whiteNinja;
        whiteNinjaAnimator.SetBool("Run", false);
        // The white ninja is left disabled and idle until startGame enables it after the first
        // click.
        whiteNinjaController.enabled = false;

        whiteNinjaController.speed = speed;
        blackNinjaController.speed = speed;
        blackNinjaController.jumpForce = jumpForce;

        // Buoys are turned on for every material index except 3; setup never turns them off.
        if (MenuManager.currentMaterialIndex != 3)
        {
            buoy1.SetActive(true); buoy2.SetActive(true);

        }

        startMessage.SetActive(true);

    }

    void addScoreToLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, "YOUR_LEADERBOARD_ID", ( bool success ) =>
            {
            });
        }
    }

    private static int nbrAttempteBeforeInterstitial = 1;
}
