/*
 * Drives the toggle button that opens and closes staff-assignment mode. A press records the mode
 * in SelectionManager and swaps the department overlays from timers and alerts to staff panels. A
 * second press undoes this and returns the camera. isClicked decides which way the next press
 * goes, and pressed_sprite mirrors it. While TaskManager's isTutorial_ASSIGNSTAFF is false, the
 * button is hidden shortly after start, and presses also drive the tutorial: entering zooms on
 * department 3, and leaving reopens the tutorial hint.
 */
using UnityEngine;

public class AssignStaffIcon : MonoBehaviour {

    /// <summary>
    /// True while assignment mode is open. AssignStaffToDepartment flips it on every call, and
    /// TapAlertIcon sets it to true.
    /// </summary>
    public bool isClicked;
    public GameObject pressed_sprite;

    public GameObject TaskIcon,DoctorIcon,StoreIcon;
    
	void Start () {
        Invoke("CheckIfPrevTutorialIsComplete", 0.2f);
      
    }
    void CheckIfPrevTutorialIsComplete()
    {
        // Hides the whole icon object 0.2 seconds after Start, so it stays hidden until something
        // else reactivates it.
        if (!TaskManager._taskManager.isTutorial_ASSIGNSTAFF)
        {
            gameObject.SetActive(false);
        }
    }
	
	public void AssignStaffToDepartment()
    {
        SoundController._SC.ButtonTap();
        if (!isClicked)
        {
           
            pressed_sprite.SetActive(true);

            // The selection is cleared before the mode flag is set, so no department stays
            // selected when assignment starts.
            SelectionManager._selectionManager.Dept = null;
            SelectionManager._selectionManager.isAssignStaff = true;
            isClicked = true;
            OpenDeptUI();

            if (!TaskManager._taskManager.isTutorial_ASSIGNSTAFF)
            {
                Tutorial._instance.CloseAssignStaffTut();

                SelectionManager._selectionManager.ZoomOnDepartment(DataTypes._dataTypes.GetDepartment(3));
            }
           
            
        }
        else
        {
            // Leaving the mode clears the same two SelectionManager fields that entering set, and
            // moves the camera back before the overlays are restored.
            pressed_sprite.SetActive(false);
            SelectionManager._selectionManager.ReturnCameraToDefaultPosition();
            SelectionManager._selectionManager.isAssignStaff = false;
            SelectionManager._selectionManager.Dept = null;
            isClicked = false;
            CloseDeptUI();

            if (!TaskManager._taskManager.isTutorial_ASSIGNSTAFF)
            {
                Tutorial._instance.ShowAssignStaffTut();
            }
            
        }
       
    }


    void OpenDeptUI()
    {

        // Hides the three other top-bar icons, then hides every department's general panel and
        // construction text. Only active departments swap their alert holder for the current-staff
        // panel.
        TaskIcon.SetActive(false); DoctorIcon.SetActive(false); StoreIcon.SetActive(false);
        foreach (Department dept in DataTypes._dataTypes.depts)
        {
            dept.GeneralInformationPanel.SetActive(false);
            dept.constructionTimerText.enabled = false;

            if (dept.IsActive)
            {
                dept.alertIcon.transform.parent.gameObject.SetActive(false);
                dept.currentStaffPanel.SetActive(true);
            }

        }
    }

    void CloseDeptUI()
    {
        // Reverses OpenDeptUI for every department, inactive ones included, and also closes any
        // open available-staff panel.
        TaskIcon.SetActive(true); DoctorIcon.SetActive(true); StoreIcon.SetActive(true);
        foreach (Department dept in DataTypes._dataTypes.depts)
        {
            dept.constructionTimerText.enabled = true;
            dept.currentStaffPanel.SetActive(false);
            dept.availableStaffPanel.SetActive(false);
            dept.alertIcon.transform.parent.gameObject.SetActive(true);
        }
    }

    public void TapAlertIcon(Department dept)
    {
        // Acts only when isTutorial_ASSIGNSTAFF is true. It enters assignment mode like a first
        // press but zooms on the tapped department, and it sets isClicked so that the next press
        // of the icon closes the mode.
        if (TaskManager._taskManager.isTutorial_ASSIGNSTAFF)
        {
            pressed_sprite.SetActive(true);

            OpenDeptUI();
            SelectionManager._selectionManager.isAssignStaff = true;
            SelectionManager._selectionManager.ZoomOnDepartment(dept);
            isClicked = true;
        }
    }
}
