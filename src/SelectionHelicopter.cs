/*
 * Every 25 seconds, starting 1 second after Start, snaps the object to local (50, 10, 40) and
 * moves it linearly to local x -50 over 10 seconds.
 */
using UnityEngine;

public class SelectionHelicopter : MonoBehaviour
{

    private void Start()
    {
        InvokeRepeating("FlyHelicopter",1,25);
    }

    void FlyHelicopter()
    {
        gameObject.transform.localPosition = new Vector3(50, 10, 40);
        iTween.MoveTo(gameObject, iTween.Hash(
           "x", -50,
           "time", 10,
           "easetype", iTween.EaseType.linear,
           "islocal", true
            ));
    }
}
