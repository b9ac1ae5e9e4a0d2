/*
 * Buttons on a filled staff holder that open staff details or unassign the staff through
 * SelectionManager.
 */
using UnityEngine;

public class DeptHolderDone : MonoBehaviour {

	void Start () {

    }

    void OnEnable () {
		
	}

    public void energy()
    {
        SelectionManager._selectionManager.OpenStaffDetails();
    }

    public void cross()
    {
        SelectionManager._selectionManager.UnAssignStaffFromDeptHolder();
    }
}
