/*
 * Drives the staff-collection button. 0.2 seconds after Start it hides itself unless the task
 * tutorial flag on TaskManager is set, and a click closes the assign-staff tutorial step and opens
 * the collection popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaffCollection : MonoBehaviour
{
    public Image staffIcon;
    public Image showStaff;
    public Image addStaff;
    private bool staffClick;
    private bool isStaffCollectionOpenForFirstTime;

    private void Start()
    {
        Invoke("CheckIfTutorialIsComplete", 0.2f);
    }

    private void CheckIfTutorialIsComplete()
    {
        // This check runs once, so later changes to the flag do not re-show the object from here.
        if (!TaskManager._taskManager.isTutotial_ASSIGNSTAFFTOTASK)
        {
            gameObject.SetActive(false);
        }
    }

    private void DisableButtons()
    {
        showStaff.enabled = false;
        addStaff.enabled = false;
    }

    private void EnableStaffIconButton()
    {
        staffIcon.GetComponent<Button>().interactable = true;
    }

    public void GoToStaffCollection()
    {
        SoundController._SC.ButtonTap();
        Tutorial._instance.CloseAssignStaffForTaskTut();
        SelectionManager._selectionManager.ShowStaffCollectionPopup();
    }

    public void GoToStaffDetails()
    {
    }
}
