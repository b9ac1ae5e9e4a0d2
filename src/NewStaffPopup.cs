/*
 * Shows a reward popup for a staff member three seconds after ShowPopup, filling name, designation
 * and picture from the stored Staff. OK hides the popup and opens that member's detail view.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewStaffPopup : MonoBehaviour
{
    public GameObject popup;
    public Text name;
    public Text designation;
    public Image picture;
    private Staff _staff;

    private void Start()
    {
    }

    public void ShowPopup(Staff _staffReward)
    {
        _staff = _staffReward;
        Invoke("ShowDelay", 3f);
    }

    private void ShowDelay()
    {
        popup.SetActive(true);
        name.text = _staff.StaffName;
        designation.text = _staff.Designation;
        picture.sprite = _staff.staffPicture_holder;
    }

    public void OK()
    {
        popup.SetActive(false);
        SelectionManager._selectionManager.ShowStaffDetails(_staff);
    }
}
