/*
 * Lays an endless path of tiles ahead of the player using four pooled kinds: left turn, straight,
 * and two jump variants. Each kind sits in a stack filled with inactive copies of tilePrefabs.
 * SpawnTile pops one tile, places it at an anchor child of the current tile and makes it the new
 * current tile, using the last choices held in tmpTile and tmpTile1 to keep the path passable. The
 * stacks are exposed through properties so that tiles left behind can be pushed back for reuse.
 * Each placed tile is tinted from the score text.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TileManager : MonoBehaviour
{
    public GameObject currentTile;
    public GameObject FirstTile;
    public GameObject SecondTile;
    public GameObject ThirdTile;
    public GameObject FourthTile;
    public GameObject FifthTile;
    public GameObject SixthTile;
    public GameObject SeventhTile;
    public GameObject EighthTile;
    public GameObject NinthTile;
    public GameObject startPlatforme;
    public GameObject[] tilePrefabs; // size 4
    private Stack<GameObject> leftTiles = new Stack<GameObject>();
    private Stack<GameObject> topTiles = new Stack<GameObject>();
    private Stack<GameObject> jumpTiles1 = new Stack<GameObject>();
    private Stack<GameObject> jumpTiles2 = new Stack<GameObject>();
    private static TileManager instance;
    /// <summary>
    /// Kind of the last spawned tile: "0" is left, "1" is straight, and "2" and "3" are the jump
    /// kinds. It starts as "1" for the start platform.
    /// </summary>
    private string tmpTile = "1"; // starting on platform 
    /// <summary>
    /// Set to "2" when the tile before the last was a jump. Otherwise a left or straight spawn sets
    /// it to that spawn's own kind. Jump spawns leave it unchanged.
    /// </summary>
    private string tmpTile1;
    public TextMeshProUGUI score;
    public Material tileMaterial;
    public Color32[] tileColors = new Color32[4];
    /// <summary>
    /// Reset to 0 on each jump spawn and incremented after every spawn, so it counts the tiles
    /// placed since the last jump.
    /// </summary>
    private int nbrTiles = 0; // counter for parts of a tile
    private int nbrTilesTop = 0;
    private int nbrTilesLeft = 0;

    public static TileManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<TileManager>();
            }
            return TileManager.instance;
        }
    }

    public Stack<GameObject> LeftTiles
    {
        get
        {
            return this.leftTiles;
        }
        set
        {
            this.leftTiles = value;
        }
    }

    public Stack<GameObject> JumpTiles1
    {
        get
        {
            return this.jumpTiles1;
        }
        set
        {
            this.jumpTiles1 = value;
        }
    }

    public Stack<GameObject> JumpTiles2
    {
        get
        {
            return this.jumpTiles2;
        }
        set
        {
            this.jumpTiles2 = value;
        }
    }

    public Stack<GameObject> TopTiles
    {
        get
        {
            return this.topTiles;
        }
        set
        {
            this.topTiles = value;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        startPlatforme.SetActive(true);
        FirstTile.SetActive(true);
        SecondTile.SetActive(true);
        ThirdTile.SetActive(true);
        FourthTile.SetActive(true);
        FifthTile.SetActive(true);
        SixthTile.SetActive(true);
        SeventhTile.SetActive(true);
        EighthTile.SetActive(true);
        NinthTile.SetActive(true);
        currentTile.SetActive(true);
        // create and color the tiles 
        ColorMesh(currentTile.GetComponentInChildren<MeshFilter>().mesh);
        ColorMesh(FirstTile.GetComponentInChildren<MeshFilter>().mesh);
        ColorMesh(SecondTile.GetComponentInChildren<MeshFilter>().mesh);
        ColorMesh(ThirdTile.GetComponentInChildren<MeshFilter>().mesh);
        ColorMesh(FourthTile.GetComponentInChildren<MeshFilter>().mesh);
        ColorMesh(FifthTile.GetComponentInChildren<MeshFilter>().mesh);
        ColorMesh(SixthTile.GetComponentInChildren<MeshFilter>().mesh);
        ColorMesh(SeventhTile.GetComponentInChildren<MeshFilter>().mesh);
        ColorMesh(EighthTile.GetComponentInChildren<MeshFilter>().mesh);
        ColorMesh(NinthTile.GetComponentInChildren<MeshFilter>().mesh);

        // Pre-fills 30 tiles of each kind, 120 objects in all, before the 30 spawns draw from
        // them.
        createTiles(30);

        for (int i = 0; i < 30; i++)
        {
            TileManager.Instance.SpawnTile();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    // create some tiles at the beginning
    public void createTiles(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            // The four stacks grow together, so after this loop each one holds amount more
            // inactive tiles. The names set here are the ones the tile-return code switches on.
            leftTiles.Push(Instantiate(tilePrefabs[0]));
            topTiles.Push(Instantiate(tilePrefabs[1]));
            jumpTiles1.Push(Instantiate(tilePrefabs[2]));
            jumpTiles2.Push(Instantiate(tilePrefabs[3]));
            topTiles.Peek().name = "TopTile";
            topTiles.Peek().SetActive(false);
            leftTiles.Peek().name = "LeftTile";
            leftTiles.Peek().SetActive(false);
            jumpTiles1.Peek().name = "JumpTile1";
            jumpTiles1.Peek().SetActive(false);
            jumpTiles2.Peek().name = "JumpTile2";
            jumpTiles2.Peek().SetActive(false);
        }
    }

    public void SpawnTile()
    {
        int random = 0;

        // creates new tiles if the stacks are empty
        if (leftTiles.Count == 0 || topTiles.Count == 0 || jumpTiles1.Count == 0 || jumpTiles2.Count == 0)
        {
            // Refills all four stacks when any one is empty, so the Pop calls below never hit an
            // empty stack.
            createTiles(10);
        }

        // random number to choose tile
        random = Random.Range(0, 4);

        // conditions to create limitation so that the path is relatively possible to go through

        if ((random == 2 || random == 3) && (tmpTile == "2" || tmpTile == "3") ||  // 2 jump tiles cannot be created in a row 
            (random == 2 || random == 3) && (tmpTile == "0" || tmpTile == "1") && tmpTile1 == "2") // 2 turn sides must be done between the jump tiles
        {
            // A jump is rerolled to a left or straight tile in two cases: right after a jump, and
            // right after a turn that itself followed a jump. So at least two non-jump tiles
            // separate any two jumps.
            random = Random.Range(0, 2);
        }

        // Example: after JumpTile2 (tmpTile "3") a left roll becomes straight, and after JumpTile1
        // (tmpTile "2") a straight roll becomes left. Each jump kind is therefore always followed
        // by one fixed turn kind.
        if ((random == 0 && tmpTile == "3") || // the player placed himself to turn left
            (random == 0 && tmpTile == "1" && tmpTile1 == "2") || // the player turned 2 times in a row
            (random == 0 && tmpTile == "0" && tmpTile1 == "0")) // the player took the same left path again
        {
            random = 1;
        }
        else if (random == 1 && tmpTile == "2" ||
              (random == 1 && tmpTile == "0" && tmpTile1 == "2") ||
              (random == 1 && tmpTile == "1" && tmpTile1 == "1"))
        {
            random = 0;
        }

        else if (random == 2 && tmpTile == "1")
        {
            // The jump kind follows the previous tile: after a straight tile only JumpTile2
            // appears, and after a left tile only JumpTile1.
            random = 3;
        }
        else if (random == 3 && tmpTile == "0")
        {
            random = 2;
        }

        // creates then assime the previous tile chages as well as the current tile. 
        // replaces a tile that has been removed.
        if (random == 0)
        {
            GameObject tmp = leftTiles.Pop();
            tmp.SetActive(true);
            // The current tile's first child holds the anchor points. Its child 0 is where a left
            // tile goes and its child 1 is where a straight tile goes.
            tmp.transform.position = currentTile.transform.GetChild(0).transform.GetChild(random).position;
            currentTile = tmp;

            if (tmpTile == "2" || tmpTile == "3")
            {
                tmpTile1 = "2";
            }
            else if (tmpTile == "0" || tmpTile == "1")
            {
                tmpTile1 = "0";
            }
            tmpTile = "0";

        }
        else if (random == 1)
        {
            GameObject tmp = topTiles.Pop();
            tmp.SetActive(true);
            tmp.transform.position = currentTile.transform.GetChild(0).transform.GetChild(random).position;
            currentTile = tmp;

            if (tmpTile == "2" || tmpTile == "3")
            {
                tmpTile1 = "2";
            }
            else if (tmpTile == "0" || tmpTile == "1")
            {
                tmpTile1 = "1";
            }
            tmpTile = "1";

        }
        else if (random == 2)
        {
            GameObject tmp = jumpTiles1.Pop();
            tmp.SetActive(true);
            // Jump tiles reuse the same anchors: JumpTile1 goes at anchor 0 and JumpTile2 at
            // anchor 1.
            tmp.transform.position = currentTile.transform.GetChild(0).transform.GetChild(0).position;
            currentTile = tmp;
            tmpTile = "2";
            nbrTiles = 0;

        }
        else if (random == 3)
        {
            GameObject tmp = jumpTiles2.Pop();
            tmp.SetActive(true);
            tmp.transform.position = currentTile.transform.GetChild(0).transform.GetChild(1).position;
            currentTile = tmp;
            tmpTile = "3";
            nbrTiles = 0;
        }

        currentTile.GetComponentInChildren<MeshRenderer>().material = tileMaterial;
        ColorMesh(currentTile.GetComponentInChildren<MeshFilter>().mesh);
        nbrTiles++;
        // parts of tiles must have the same colors 
        if (nbrTiles % 2 == 0 && currentTile.transform.childCount == 2)
        {
            // Example: a jump sets nbrTiles to 0 and then 1. The next non-jump spawn makes it 2,
            // so if that tile has two children, its second child is switched on.
            currentTile.transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    // change color depending on score
    private Color32 Lerp7(Color32 a, Color32 b, Color32 c, Color32 d, Color32 e, Color32 h, Color32 g, float f)
    {
        // f is split into bands of 0.16 that ramp through e, h, g, a, b, c and d in that order.
        // Color32.Lerp clamps its factor, so a negative f gives e, and the last band reaches d at
        // 0.96 and stays there. Example: f 0.2955 falls in the second band with a factor of about
        // 0.85, which is mostly g.
        if (f < 0.16f)
        {
            return Color32.Lerp(e, h, f / 0.16f);
        }
        else if (f < 0.32f)
        {
            return Color32.Lerp(h, g, (f - 0.16f) / 0.16f);
        }
        else if (f < 0.48f)
        {
            return Color32.Lerp(g, a, (f - 0.32f) / 0.16f);
        }
        else if (f < 0.64f)
        {
            return Color32.Lerp(a, b, (f - 0.48f) / 0.16f);
        }
        else if (f < 0.8f)
        {
            return Color32.Lerp(b, c, (f - 0.64f) / 0.16f);
        }
        else
        {
            return Color32.Lerp(c, d, (f - 0.8f) / 0.16f);
        }
    }

    private void ColorMesh(Mesh mesh)
    {
        Vector3[] vertices = mesh.vertices;
        Color32[] colors = new Color32[vertices.Length];
        // score.text must parse as an integer, or int.Parse throws. Example: a score of 30 gives
        // sin(0.3), about 0.2955. As the score grows, f follows a sine wave between -1 and 1, so
        // the colours cycle rather than settle.
        float f = Mathf.Sin(int.Parse(score.text) * 0.01f);

        // Every vertex gets the same colour, so the whole mesh is one flat tint.
        for (int i = 0; i < vertices.Length; i++)
            colors[i] = Lerp7(tileColors[0], tileColors[1], tileColors[2], tileColors[3], tileColors[4], tileColors[5], tileColors[6], f);

        mesh.colors32 = colors;
    }
}
