using UnityEngine;

/// <summary>
/// The game's clock. It must update before every other script: deltaTime is this frame's time plus
/// the time the game was closed (timeAfterLastRun, set by DataManager on load), which the scripts
/// that read it reset to 0 themselves.
/// </summary>
public class TimeController : MonoBehaviour {

    public static float deltaTime;
    public static float timeAfterLastRun;

    void Update()
    {
        deltaTime = Time.deltaTime + timeAfterLastRun;
    }
}
