using UnityEngine;

public class CameraRigActivation : MonoBehaviour {

    public GameObject cameraRig;

    /// <summary>
    /// Turns on following, presumably after an intro camera move.
    /// </summary>
    public void activation()
    {
        cameraRig.GetComponent<CameraController>().enabled = true;
    }
}
