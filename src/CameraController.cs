/*
 * Keeps the camera at a fixed 3D offset from whichever ninja is active, checking the white one
 * first; the offset is measured once from the white ninja at Start.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    Vector3 distance;
    public GameObject whiteNinja;
    public GameObject blackNinja;

    // Use this for initialization
    void Start()
    {
        distance = transform.position - whiteNinja.transform.position;

    }

    // Update is called once per frame
    void Update()
    {
        if (whiteNinja.activeSelf)
        {
            transform.position = whiteNinja.transform.position + distance;
        }
        else if (blackNinja.activeSelf)
        {
            transform.position = blackNinja.transform.position + distance;
        }
    }
}
