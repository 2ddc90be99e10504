using UnityEngine;

public class SkydomeCamera : MonoBehaviour
{
    void Start()
    {
        // Set the skydome to follow the camera, and reset it
        GameObject mainCameraObj = GameObject.Find("Main Camera");

        if (mainCameraObj != null)
        {
            transform.parent = mainCameraObj.transform;
        }

        // Toggling off and on re-runs OnDisable and OnEnable on its components after reparenting.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    void Update()
    {

    }
}
