using UnityEngine;

/// <summary>
/// isPanning is true while the mouse button is held and the pointer has moved since it went down;
/// it stays so after the release, until the next press.
/// </summary>
public class IsCameraPanning : MonoBehaviour {

    public static IsCameraPanning _camPan;
    public bool isPanning;
    private Vector3 pressPosition;

    void Awake()
    {
        _camPan = this;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isPanning = false;
            pressPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0) && Input.mousePosition != pressPosition)
        {
            isPanning = true;
        }
    }
}
