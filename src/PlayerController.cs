using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs forward every physics step; one action button turns (tag "Player1") or jumps ("Player2"),
/// and tile triggers drive score, tile recycling and the tutorial.
/// </summary>
public class PlayerController : MonoBehaviour
{
    [HideInInspector]
    public float speed = 0.1f;
    [HideInInspector]
    public float jumpForce = 100f;
    private Rigidbody rb;
    private string playerType;
    private bool grounded;
    private bool turnedLeft;
    private Animator animator;
    public GameObject gameObjectToDestroy;
    private static PlayerController instance;
    private bool turnLeftTutoBool = false, turnRightTutoBool = false, jumpTutoBool = false;
    public Button switchButton;
    public Button actionButton;
    public GameObject arrow;
    public GameObject arrow2;
    public GameObject limiteForJump;
    public static PlayerController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PlayerController>();
            }
            return instance;
        }

    }
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Read once, so retagging later does not change which action the button does.
        playerType = tag;
        animator = GetComponent<Animator>();
        if (PlayerPrefs.GetInt("Tuto", 0) == 0) // if tutorial hasn't been completed start the tutorial level
        {
            GameManager.Instance.tutorialMessage.SetActive(true); // welcome to tutorial
            switchButton.GetComponent<EventTrigger>().enabled = false; // deactivate switch button
            switchButton.GetComponent<Button>().interactable = false;
            limiteForJump.SetActive(true);
        }
    }

    void FixedUpdate()
    {
        Move();
    }
    /// <summary>
    /// Does nothing in the air. Turns alternate left then right, so the runner only ever holds two
    /// headings.
    /// </summary>
    public void action()
    {
        if (playerType == "Player1" && grounded)
        {
            if (!turnedLeft)
            {
                TurnLeft();
                turnedLeft = true;
            }
            else
            {
                TurnRight();
                turnedLeft = false;
            }
        }
        else if (playerType == "Player2" && grounded) // player jumps
        {
            Jump();
        }
    }

    // Movement 
    void Move()
    {
        // In FixedUpdate Time.deltaTime is the fixed step. At timeScale 0.2 with the tutorial's
        // 0.004 s step there are 50 steps per real second, so the runner covers a fifth of normal
        // distance.
        Vector3 offset = transform.forward * speed * Time.deltaTime;
        rb.MovePosition(rb.position + offset);
    }
    void TurnLeft()
    {
        Quaternion offset = Quaternion.Euler(0, -90, 0);
        rb.MoveRotation(rb.rotation * offset);
        turnLeftTutoBool = true;
    }

    void TurnRight()
    {
        Quaternion offset = Quaternion.Euler(0, 90, 0);
        rb.MoveRotation(rb.rotation * offset);
        turnRightTutoBool = true;
    }

    void Jump()
    {
        // tutoJump only waits, so the slow motion it started is undone here.
        if (PlayerPrefs.GetInt("Tuto", 0) == 0) // no action in the tutorial for the jump
        {
            Time.fixedDeltaTime = 0.02f; // physics go back to normal
            Time.timeScale = 1.0f;// time goes back to normal
            arrow.SetActive(false); // arrow desapears
            switchButton.GetComponent<Button>().interactable = true; // activate switch button
            switchButton.GetComponent<EventTrigger>().enabled = true;
        }
        rb.velocity = Vector3.zero; // remove all velocity of player
        animator.SetBool("Jump", true); // start jumping animation
        rb.AddForce((transform.forward + Vector3.up) * jumpForce);
        rb.velocity = Vector3.zero;// remove all velocity of player
        // Set back to true only on touching "Ground"; until then action is ignored.
        grounded = false; // not on ground anymore
        jumpTutoBool = true;
    }
    // Detect the surface
    void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.tag == "Ground")
        {
            grounded = true;
            animator.SetBool("Jump", false); // turned off animation for jump
        }
    }



    void OnTriggerExit(Collider coll)
    {
        if (coll.gameObject.tag == "Tile") // destory the tile below you
        {
            // Tiles are returned one behind: the previously exited tile goes back to its pool and
            // the one just left is queued next, while one new tile is laid ahead, so the path
            // length stays constant. gameObjectToDestroy must be assigned before the first exit,
            // since destroyTile reads its name.
            GameManager.Instance.addScore(1);
            destroyTile(PlayerController.Instance.gameObjectToDestroy);
            TileManager.Instance.SpawnTile();
            PlayerController.Instance.gameObjectToDestroy = coll.gameObject;
        }

        // turotial code
        if (PlayerPrefs.GetInt("Tuto", 0) == 0)
        {
            // Matched by object name, so the scripted tiles must keep these names; pooled tiles
            // are named LeftTile and the like and never match.
            if (coll.gameObject.name == "SecondTile")
            {
                arrow.gameObject.SetActive(true); // turn left -> show tuto
                StartCoroutine(tutoTurnLeft());
            }
            else if (coll.gameObject.name == "FourthTile")
            {
                arrow.gameObject.SetActive(true); // turn right -> show tuto
                StartCoroutine(tutoTurnRight());
            }
            else if (coll.gameObject.name == "FifthTile")
            {
                arrow2.gameObject.SetActive(true); // jump -> show tuto
                switchButton.GetComponent<Button>().interactable = true; //activate swith button
                actionButton.GetComponent<Button>().interactable = false; // deactivate action button
                switchButton.GetComponent<EventTrigger>().enabled = true; // the event to activate animation
                actionButton.GetComponent<EventTrigger>().enabled = false;
                StartCoroutine(tutoJump());

            }
            else if (coll.gameObject.name == "EighthTile")
            {
                GameManager.Instance.tutorialMessage.GetComponent<TextMeshProUGUI>().text = "Success";
                // Saved before the retry so the reloaded scene skips the tutorial; disabling this
                // component stops FixedUpdate, so the runner halts.
                PlayerPrefs.SetInt("Tuto", 1); // tutorial completed 
                StartCoroutine(retryAfterTuto());
                GetComponent<Animator>().SetBool("Idle", true);
                GetComponent<PlayerController>().enabled = false;
            }
        }
    }

    // jump 
    void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.tag == "Empty")
        {
            // Clears grounded so no turn or jump happens until "Ground" is touched again.
            grounded = false;
            GetComponent<Rigidbody>().AddForce(Vector3.down * 100);
        }
        else if (coll.gameObject.tag == "Lose")
        {
            gameObject.SetActive(false);
            GameManager.Instance.GameOver();
            arrow.SetActive(false);
            arrow2.SetActive(false);
            // Game over can come during slow motion; timeScale and fixedDeltaTime are global and
            // would otherwise carry into the next run.
            Time.timeScale = 1.0f;
            Time.fixedDeltaTime = 0.02f;
        }
    }

    // destroys the tile below you
    void destroyTile(GameObject obj)
    {
        // The pool is chosen by name; any other name is neither pooled nor hidden.
        switch (obj.name)
        {
            case "LeftTile":
                TileManager.Instance.LeftTiles.Push(obj);
                obj.SetActive(false);
                break;
            case "TopTile":
                TileManager.Instance.TopTiles.Push(obj);
                obj.SetActive(false);
                break;
            case "JumpTile1":
                TileManager.Instance.JumpTiles1.Push(obj);
                obj.SetActive(false);
                break;
            case "JumpTile2":
                TileManager.Instance.JumpTiles2.Push(obj);
                obj.SetActive(false);
                break;
        }
    }

    IEnumerator tutoTurnLeft()
    {
        Time.timeScale = 0.2f; // time -> 20% of normal speed
        // 0.2 x 0.02 = 0.004 s keeps 50 physics steps per real second while time runs slow.
        Time.fixedDeltaTime = Time.timeScale * 0.02f; // physics -> stays consistent at 20% of normal speed
        // The flags are never cleared, so a turn made before this point ends the wait at once.
        yield return new WaitUntil(() => turnLeftTutoBool);
        Time.timeScale = 1.0f;// time goes back to normal
        Time.fixedDeltaTime = 0.02f; // physics go back to normal
        arrow.gameObject.SetActive(false); // arrow desapears
    }

    IEnumerator tutoTurnRight()
    {
        Time.timeScale = 0.2f; // time -> 20% of normal speed
        Time.fixedDeltaTime = Time.timeScale * 0.02f; // physics -> stays consistent at 20% of normal speed
        yield return new WaitUntil(() => turnRightTutoBool);
        Time.timeScale = 1.0f;// time goes back to normal
        Time.fixedDeltaTime = 0.02f; // physics go back to normal
        arrow.gameObject.SetActive(false); // arrow desapears
    }
    IEnumerator tutoJump()
    {
        Time.timeScale = 0.2f; // time -> 20% of normal speed
        Time.fixedDeltaTime = Time.timeScale * 0.02f; // physics -> stays consistent at 20% of normal speed
        yield return new WaitUntil(() => jumpTutoBool);
    }

    IEnumerator retryAfterTuto()
    {
        yield return new WaitForSeconds(1f); // wait to show win message 
        GameManager.Instance.retry();
    }
}
