/*
 * Holds the tutorial panels and switches them on and off on request; other scripts reach it
 * through the static _instance set in Awake. Some steps are chained by delayed Invoke calls. The
 * task icon's sibling position is saved at Start so it can be restored after a step moves it to
 * the first sibling position.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

    [Header("Tutorials")]
    public GameObject taskIntroTut;
    public GameObject claimTaskTut;
    public GameObject assignStaffTut;
    public GameObject assignStaffIcon;
    public GameObject breakRoomTut;
    public GameObject staffCollectionTut;
    public GameObject departmentTaskTut;
    public GameObject AssignStaffForTaskTut;
    public GameObject CollectCashFromDeptTut;

    [Header("Helping GameObjects")]

    public GameObject myCamera;

    public GameObject taskIcon;
    int taskIconSiblingIndex;

    public bool isAssignStaffForTaskTut = false;
    public bool isCashCollectedFromDept = false;

    public GameObject staffCollectionIcon;
    

    public static Tutorial _instance;

    void Awake()
    {
        // Only the last Tutorial to run Awake is reachable through _instance.
        _instance = this;
    }

	// Use this for initialization
	void Start () {
        // Recorded once here; CloseAssignStaffForTaskTut restores this position after
        // ShowAssignStaffForTaskTut makes the icon the first sibling.
        taskIconSiblingIndex = taskIcon.transform.GetSiblingIndex();
	}

    public void ShowTaskIconTut()
    {
        taskIntroTut.SetActive(true);
    }

    public void CloseTastIconTut()
    {
        taskIntroTut.SetActive(false);
    }

    public void ShowClaimTaskTut()
    {
        claimTaskTut.SetActive(true);
    }

    public void CloseClaimTaskTut()
    {
        claimTaskTut.SetActive(false);
    }

    public void ShowAssignStaffTut()
    {
        Debug.Log("Show Assign Staff Tut");
        assignStaffIcon.SetActive(true);
        assignStaffTut.SetActive(true);
    }

    public void CloseAssignStaffTut()
    {
        assignStaffTut.SetActive(false);
    }

    public void ShowBreakRoomTut()
    {
        breakRoomTut.SetActive(true);
    }

    public void CloseBreakRoomTut()
    {
        breakRoomTut.SetActive(false);
    }

    public void ShowStaffCollectionTut()
    {
        staffCollectionTut.SetActive(true);
    }

    public void CloseStaffCollectionTut()
    {
        staffCollectionTut.SetActive(false);
    }

    public void ShowDepartmentTaskTut()
    {
        // The camera moves for 1 s and the panel is enabled after the same 1 s, so it appears once
        // the move ends.
        iTween.MoveTo(myCamera, iTween.Hash("position", new Vector3(-13.5f, -3.5f, 25), "time", 1, "islocal", true));
        Invoke("EnableDepartmentTaskTut", 1);
    }

    void EnableDepartmentTaskTut()
    {
        departmentTaskTut.SetActive(true);
    }

    public void CloseDepartmentTaskTut()
    {
        departmentTaskTut.SetActive(false);
        SelectionManager._selectionManager.ReturnCameraToDefaultPosition();

    }

    public void ShowAssignStaffForTaskTut()
    {
        isAssignStaffForTaskTut = true;
        AssignStaffForTaskTut.SetActive(true);

        staffCollectionIcon.SetActive(true);
        taskIcon.transform.SetAsFirstSibling();
    }

    public void CloseAssignStaffForTaskTut()
    {
        AssignStaffForTaskTut.SetActive(false);
        taskIcon.transform.SetSiblingIndex(taskIconSiblingIndex);
    }

    public void ShowCollectCashFromDeptTut()
    {
        CollectCashFromDeptTut.SetActive(true);
        // Set while this panel is shown and cleared by CloseCollectCashFromDept.
        isCashCollectedFromDept = true;
    }

    public void CloseCollectCashFromDept()
    {
        CollectCashFromDeptTut.SetActive(false);
        isCashCollectedFromDept = false;
        // Marks department 1's first cash collection, then chains to the task icon tutorial after
        // 1 s.
        DataTypes._dataTypes.GetDepartment(1).isCashCollectedFirstTime = true;
        Invoke("ShowTaskIconTut", 1);
    }
}
