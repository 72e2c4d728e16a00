/*
 * Follows whichever ninja is active, checking the white one first, on the x and z axes only.
 * Offsets measured from the white ninja at Start are added to the ninja's position each frame,
 * while this object's own height is kept.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour {

    float distancex, distancez;
    public GameObject whiteNinja;
    public GameObject blackNinja;

	// Use this for initialization
	void Start () {

        distancex = transform.position.x - whiteNinja.transform.position.x;
        distancez = transform.position.z - whiteNinja.transform.position.z;
	
	}
	
	// Update is called once per frame
	void Update () {

        if (whiteNinja.activeSelf)
        {
            // The x and z values are written in two separate assignments, and each one keeps the
            // other axes as they are.
            transform.position = new Vector3(whiteNinja.transform.position.x + distancex, transform.position.y, transform.position.z);

            transform.position = new Vector3(transform.position.x, transform.position.y, whiteNinja.transform.position.z + distancez);

        }
        else if (blackNinja.activeSelf)
        {
            transform.position = new Vector3(blackNinja.transform.position.x + distancex, transform.position.y, transform.position.z);

            transform.position = new Vector3(transform.position.x, transform.position.y, blackNinja.transform.position.z + distancez);

        }

    }
}
