/*
 * Button handlers for a department's general panel. Cancel restores the department overlays, hides
 * the panel and clears the selection. The other buttons play a tap sound and ask SelectionManager
 * to open the info, upgrade or speed-up popup.
 */
using UnityEngine;

public class DeptGeneralPanel : MonoBehaviour {

    private Department thisDept;

	// Use this for initialization
	void Start () {
        // The panel expects its Department component two levels up in the hierarchy.
        thisDept = gameObject.transform.parent.parent.GetComponent<Department>();

    }
	
	public void cancel()
    {
        SoundController._SC.CloseTap();
        thisDept.EnableDeptUI();
        gameObject.SetActive(false);
        SelectionManager._selectionManager.Dept = null;

    }

    public void info()
    {
        SoundController._SC.ButtonTap();
        SelectionManager._selectionManager.ShowDepartmentInformation();
    }
    public void upgrade()
    {
        SoundController._SC.ButtonTap();
        SelectionManager._selectionManager.ShowDepartmentUpgrade();
    }
    public void speedup()
    {
        SoundController._SC.ButtonTap();
        SelectionManager._selectionManager.ShowDepartmentSpeedupPopup();
    }
}
