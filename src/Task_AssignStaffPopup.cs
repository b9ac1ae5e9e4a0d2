/*
 * Controls the no-staff message in the assign-staff popup and the get-more-staff button, which
 * pulses with a looping scale tween outside the tutorial flow.
 */
using UnityEngine;

public class Task_AssignStaffPopup : MonoBehaviour
{
    public GameObject noStaffText;
    public GameObject GetButton;

    public Task_AssignStaffPopup()
    {

    }

    public void DisableNoStaffText()
    {
        noStaffText.SetActive(false);

        // Destroying the looping tween stops it mid-pulse, so the scale is reset to 1 by hand.
        if (GetButton.GetComponent<iTween>() != null)
        {
            Destroy(GetButton.GetComponent<iTween>());
            GetButton.transform.localScale = Vector3.one;
        }
    }

    public void EnableNStaffText()
    {
        noStaffText.SetActive(true);

        if (TaskManager._taskManager.isTutotial_ASSIGNSTAFFTOTASK == false)
        {
            // The null check keeps repeated calls from stacking several looping tweens on the
            // button.
            if (GetButton.GetComponent<iTween>() == null)
            {
                iTween.ScaleTo(GetButton, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.3f, "islocal", true, "looptype", iTween.LoopType.loop));
            }
        }
    }

    public void GetMoreStaff()
    {
        if (TaskManager._taskManager.isTutotial_ASSIGNSTAFFTOTASK == false)
        {
            Destroy(GetButton.GetComponent<iTween>());
            GetButton.transform.localScale = Vector3.one;

            // SendMessage calls these TaskManager methods by name, so renaming them breaks this at
            // run time, not at compile time.
            TaskManager._taskManager.SendMessage("CloseTaskInformation");
            TaskManager._taskManager.SendMessage("CloseTaskBar_E");
            Tutorial._instance.Invoke("ShowAssignStaffForTaskTut", 1f);
        }
        else
        {
            SelectionManager._selectionManager.ShowStaffCollectionPopup();
        }

    }
}
