/*
 * Fills the department-details popup from SelectionManager's selected department each time it
 * opens, and closes it on cancel. A department must be selected before the popup is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class DepartmentDetails : MonoBehaviour {

    public Text name_text, staff_text, status_text, patients_text, earnings_text;
    private Department deptClicked;

    void Start()
    {

    }

    void OnEnable()
    {
        deptClicked = SelectionManager._selectionManager.Dept;

        name_text.text = deptClicked.DeptName;
        status_text.text = deptClicked.Status;
        staff_text.text = deptClicked.CurrentStaff.ToString();
        
    }



    public void CancelButton()
    {
        SoundController._SC.CloseTap();
        gameObject.SetActive(false);
    }
}
