/*
 * One entry in a department's available-staff list, bound to a staff member by staff_ID. Each time
 * it is enabled, it looks the staff up, shows their energy, and hides itself if the staff cannot
 * be assigned. Tapping it hands the staff to SelectionManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dept_AvailableStaffPanel : MonoBehaviour {

    public int staff_ID;

    private Staff staffScript;
    public Text energyText;
    private Image energy_bar;
    public bool isBreakRoom;

    void Start()
    {
        energy_bar = energyText.transform.parent.GetChild(1).GetChild(0).GetComponent<Image>();
    }

    void OnEnable()
    {
        // Resolved again here because OnEnable runs before Start on first activation, and GetStaff
        // needs the bar.
        energy_bar = energyText.transform.parent.GetChild(1).GetChild(0).GetComponent<Image>();
        GetStaff();

        // Hides empty entries and entries for staff who are inactive, already placed, or on a task;
        // break rooms also hide staff at full energy of 100.
        if(staffScript == null || staffScript.IsActive == false || staffScript.IsAssigned == true || staffScript.isAssignedToTask == true)
        {
            gameObject.SetActive(false);
        }else if(isBreakRoom && staffScript.Energy == 100)
        {
            gameObject.SetActive(false);
        }
    }

    void GetStaff()
    {
        // staff_ID 0 skips the search, and a missing ID leaves staffScript as it was. An entry
        // that has never found its staff is hidden by the null check in OnEnable.
        if(staff_ID != 0)
        {
            Staff[] array = DataTypes._dataTypes.staff;

            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].StaffID == staff_ID)
                {
                    staffScript = array[i];

                    energyText.text = staffScript.Energy.ToString() + "/" + staffScript.TotalEnergy.ToString();
                    energy_bar.fillAmount = staffScript.Energy / staffScript.TotalEnergy;
                    break;
                }
            }
        }
        
    }

    public void AssignStaffToDept()
    {
        SoundController._SC.PlayTabTap();
        // The first assignment sets isTutorial_ASSIGNSTAFF and generates a task, after which
        // AssignStaffIcon's tutorial branches no longer run.
        if (!TaskManager._taskManager.isTutorial_ASSIGNSTAFF)
        {
            TaskManager._taskManager.isTutorial_ASSIGNSTAFF = true;
            TaskManager._taskManager.GenerateTask();
           
        }
        SelectionManager._selectionManager.AssignStaffToDepartmentHolder(staffScript);
       
    }


}
