/*
 * Keeps the current selection in fields its methods share: Dept for the department panels and the
 * speed-up, currentHolder for the staff holder being worked on, and staffDetailedInfo for the
 * details panel. UI buttons call its public methods, which set the selection first and then open a
 * panel that reads it. Speed-up, buying, assigning and unassigning each end with
 * DataManager.SaveGame. The camera tweens between its starting position and each department's zoom
 * point.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Holds what the player has selected (a department, a staff holder, a staff member) and opens the
/// panels that act on it.
/// </summary>
public class SelectionManager : MonoBehaviour {

    public static SelectionManager _selectionManager;

    public Department Dept;
    public bool isAssignStaff;
    public Staff staffDetailedInfo;

    [Header("Camera")]
    public GameObject myCamera;
    private Vector3 defaultCameraPosition;

    [Header("Panels")]
    public GameObject departmentDetails;
    public GameObject deptUpgrade;
    public GameObject deptHolderDone;
    public GameObject staffDetails;
    public GameObject staffCollectionPopup;
    public NewStaffPopup newStaffPopup;

    [Header("Speed Up Popup")]
    public GameObject speedUpPopup;
    public Text speedUpCost_txt;

    // The department staff holder last tapped; its department sits two levels above it.
    private GameObject currentHolder;

    void Awake()
    {
        _selectionManager = this;
    }

    void Start()
    {
        // Captured once in Start, so the camera's scene position becomes the home that
        // ReturnCameraToDefaultPosition and the zoom's z value use.
        defaultCameraPosition = myCamera.transform.position;
    }

    #region Camera
    public void ZoomOnDepartment(Department dept)
    {
        Dept = dept;
        // Only x and y come from the department; z stays at the starting depth, so the camera
        // keeps its depth while it moves.
        Vector3 zoom = new Vector3(dept.cameraZoomPos.x, dept.cameraZoomPos.y, defaultCameraPosition.z);
        iTween.MoveTo(myCamera, iTween.Hash("position", zoom, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
    }

    public void ReturnCameraToDefaultPosition()
    {
        iTween.MoveTo(myCamera, iTween.Hash("position", defaultCameraPosition, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
    }
    #endregion

    #region Department Panels
    public void ShowDepartmentGeneralPanel(Department dept, GameObject panel)
    {
        Dept = dept;
        panel.SetActive(true);
    }

    public void ShowDepartmentInformation()
    {
        OpenAfresh(departmentDetails);
    }

    public void ShowDepartmentUpgrade()
    {
        OpenAfresh(deptUpgrade);
    }

    public void ShowDepartmentSpeedupPopup()
    {
        speedUpCost_txt.text = Dept.speedUpConstructionCost.ToString();
        speedUpPopup.SetActive(true);
    }

    /// <summary>
    /// With enough hearts the construction ends on the next frame; otherwise nothing happens.
    /// </summary>
    public void ConfirmSpeedup()
    {
        SoundController._SC.OkTap();
        // Hearts equal to the cost are enough: 5 hearts and a cost of 5 leave 0 hearts, while 4
        // hearts leave the popup open and change nothing.
        if (TopBar._topBar.Hearts >= Dept.speedUpConstructionCost)
        {
            TopBar._topBar.DecreaseHearts(Dept.speedUpConstructionCost);
            Dept.ConstructionTimeLeft = 0;
            speedUpPopup.SetActive(false);
            DataManager._dataManager.SaveGame();
        }
    }

    public void CancelSpeedup()
    {
        SoundController._SC.CloseTap();
        speedUpPopup.SetActive(false);
    }

    // Panels read the selection in OnEnable, so they are switched off and on again.
    private void OpenAfresh(GameObject panel)
    {
        panel.SetActive(false);
        panel.SetActive(true);
    }
    #endregion

    #region Department Staff
    public void TapDeptStaffHolder(GameObject holder)
    {
        // Stored first, because HolderDepartment and the later assign, unassign and details calls
        // all read it.
        currentHolder = holder;
        Department dept = HolderDepartment();

        // An occupied holder opens deptHolderDone, from which UnAssignStaffFromDeptHolder and
        // OpenStaffDetails act on this same holder.
        if (holder.GetComponent<Dept_StaffHolder>().IsAssigned)
        {
            deptHolderDone.SetActive(true);
        }
        else
        {
            // Each entry hides itself in OnEnable when its staff member can't go here.
            dept.availableStaffPanel.SetActive(false);
            // Every entry is switched on again, so one that was hidden on an earlier tap gets a
            // fresh check.
            foreach (Transform entry in dept.availableStaffPanel.transform)
            {
                entry.gameObject.SetActive(true);
            }
            dept.availableStaffPanel.SetActive(true);
        }
    }

    public void AssignStaffToDepartmentHolder(Staff staff)
    {
        Department dept = HolderDepartment();
        // The department's slot for this holder takes the staff ID first; then the staff member
        // and the department's staff count are updated to match.
        SetHolderStaff(dept, staff.StaffID);

        staff.IsAssigned = true;
        staff.CurrDeptID = dept.DeptID;
        dept.CurrentStaff += 1;

        dept.availableStaffPanel.SetActive(false);
        DataManager._dataManager.SaveGame();
    }

    public void UnAssignStaffFromDeptHolder()
    {
        Department dept = HolderDepartment();
        // The holder's staff member is taken first; then its slot ID on the department is set to 0
        // and the member is freed with CurrDeptID 0.
        Staff staff = currentHolder.GetComponent<Dept_StaffHolder>().assignedStaff;
        SetHolderStaff(dept, 0);

        staff.IsAssigned = false;
        staff.CurrDeptID = 0;
        dept.CurrentStaff -= 1;

        SoundController._SC.UnassignStaff();
        deptHolderDone.SetActive(false);
        DataManager._dataManager.SaveGame();
    }

    public void OpenStaffDetails()
    {
        ShowStaffDetails(currentHolder.GetComponent<Dept_StaffHolder>().assignedStaff);
    }

    private Department HolderDepartment()
    {
        return currentHolder.transform.parent.parent.GetComponent<Department>();
    }

    private void SetHolderStaff(Department dept, int staffId)
    {
        // HolderNo 0, 1 and 2 map to StaffID_H1, StaffID_H2 and StaffID_H3. Any other number
        // changes no slot, though the callers still update the staff member and the count.
        switch (currentHolder.GetComponent<Dept_StaffHolder>().HolderNo)
        {
            case 0: dept.StaffID_H1 = staffId; break;
            case 1: dept.StaffID_H2 = staffId; break;
            case 2: dept.StaffID_H3 = staffId; break;
        }
    }

    public void ConstructDept(Department dept)
    {
        dept.IsConstructing = true;
    }

    public void StartDepartmentTaskTimer(Department dept, float seconds)
    {
        dept.TaskTimer = seconds;
        dept.taskTimer_txt.gameObject.SetActive(true);
        dept.IsTaskRunning = true;
    }

    public void AlertDeptStaffEnergyZero(Department dept)
    {
        dept.IsStaffEnergyZero = true;
        // Only the icon's Image component is enabled; the icon's GameObject active state is left
        // alone.
        dept.alertIcon.GetComponent<Image>().enabled = true;
    }
    #endregion

    #region Staff
    public void ShowStaffDetails(Staff staff)
    {
        staffDetailedInfo = staff;
        OpenAfresh(staffDetails);
    }

    public void ShowStaffCollectionPopup()
    {
        staffCollectionPopup.SetActive(true);
    }

    /// <summary>
    /// Buys the entry's staff member when the cash covers its cost; otherwise nothing happens.
    /// </summary>
    public void BuyStaff(Staff_StaffCollection entry)
    {
        if (TopBar._topBar.Cash >= entry.buyCost)
        {
            TopBar._topBar.DecreaseCash(entry.buyCost);
            // The Staff behind the entry becomes active, the entry shows itself unlocked, and the
            // first-purchase flag is set so the save records it.
            entry._staffScript.IsActive = true;
            entry.UnlockStaff();
            TopBar._topBar.StaffCount += 1;
            StaffCollectionPopup.instance.isFirstStaffBought = true;
            DataManager._dataManager.SaveGame();
        }
    }

    public void NewStaffPopup(Staff staff)
    {
        // Counts the new member in the top bar without checking or spending any cash.
        TopBar._topBar.StaffCount += 1;
        newStaffPopup.ShowPopup(staff);
    }
    #endregion

    public bool IsPointerOverUIObject()
    {
        // True when the pointer is over an object that the current EventSystem tracks, such as a
        // UI panel.
        return EventSystem.current.IsPointerOverGameObject();
    }
}
