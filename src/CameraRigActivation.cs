using UnityEngine;

public class CameraRigActivation : MonoBehaviour {

    public GameObject cameraRig;

    /// <summary>
    /// Turns on following after the intro camera move.
    /// </summary>
    public void activation()
    {
        cameraRig.GetComponent<CameraController>().enabled = true;
    }
}
