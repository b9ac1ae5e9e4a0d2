/*
 * Counts currTime down each frame while it is above zero, showing the remaining time and the
 * percent elapsed: a total of 60 with 15 left shows "15S" and 75.
 */
using UnityEngine;
using UnityEngine.UI;

public class Testbar : MonoBehaviour {

    public float totalTime;
    public float currTime;

    public Image barFill;
    public Text barText;
    public Text secs;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (currTime > 0)
        {
            currTime -= Time.deltaTime;
            secs.text = Numbers.SecToString(Mathf.FloorToInt(currTime));
            float percent = 1 - (currTime / totalTime);
            percent *= 100;
            barText.text = Mathf.RoundToInt(percent).ToString();
        }
	}
}
