// Stand-in of the third-party TweenScale component (no registry serves it), written for this project:
// it pulses its object's scale while enabled.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public Vector3 from = Vector3.one;
    public Vector3 to = new Vector3(1.2f, 1.2f, 1.2f);
    public float duration = 0.5f;
    float elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        float phase = elapsed / duration % 2;
        transform.localScale = Vector3.Lerp(from, to, phase > 1 ? 2 - phase : phase);
    }
}
