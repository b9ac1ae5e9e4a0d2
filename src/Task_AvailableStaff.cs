/*
 * One entry in a list of assignable staff: it shows a staff portrait and energy, and a tap hands
 * that staff to TaskManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Task_AvailableStaff : MonoBehaviour {

    public Text energyText;
    public Image enegyBar;

    Staff staffScript;
    int staffId;
	
	void Start () {
        // Replaces any inspector value with the first child's Text when Start runs.
        energyText = gameObject.transform.GetChild(0).GetComponent<Text>();
	}

    public void SetStaff(Staff _staffScript)
    {
        staffScript = _staffScript;

        gameObject.transform.GetChild(0).GetComponent<Image>().sprite = staffScript.staffPicture_holder;
        energyText.text = staffScript.Energy.ToString() + "/" + staffScript.TotalEnergy.ToString();
        enegyBar.fillAmount = staffScript.Energy / staffScript.TotalEnergy;
    }

    public void AssignStaffToTask()
    {
        TaskManager._taskManager.AssignStaffToTask(staffScript);
    }
	
}
