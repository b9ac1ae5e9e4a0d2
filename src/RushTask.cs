/*
 * Panel that shows the selected task's rush cost and forwards the rush or cancel choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class RushTask : MonoBehaviour {

    public Text rushCost_txt;

    // Use this for initialization
    void Start()
    {

    }

    private void OnEnable()
    {

        // Read on every enable, so the cost matches whichever task TaskManager has selected at
        // that moment.
        int rushCost = TaskManager._taskManager.SelectedTask.RushCost;
        rushCost_txt.text = rushCost.ToString();
    }

    public void Rush()
    {
        TaskManager._taskManager.RushTask();
    }

    public void Cancel()
    {
        gameObject.SetActive(false);
    }
}
