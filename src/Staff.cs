/*
 * Holds one staff member's identity, department link and energy, and drains or refills that energy
 * each frame from a time budget while the member is assigned. Energy is derived from
 * timeLeftForZeroEnergy against totalTimeForZeroEnergy, so code that changes energy must also set
 * that time, as StaffDetails does. Setting CurrDeptID resolves the Department through DataTypes,
 * and setting IsAssigned re-arms the per-frame update. SaveStaff and LoadStaff use the same
 * attribute names on one XML element.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class Staff : MonoBehaviour
{
    [SerializeField]
    private int staffID;
    public int StaffID
    {
        get { return staffID; }
        set { staffID = value; }
    }

    [SerializeField]
    private bool isActive;
    public bool IsActive
    {
        get { return isActive; }
        set { isActive = value; }
    }

    [SerializeField]
    private string staffName;
    public string StaffName
    {
        get { return staffName; }
        set { staffName = value; }
    }

    [SerializeField]
    private string designation;
    public string Designation
    {
        get { return designation; }
        set { designation = value; }
    }

    #region Department Information
    [Header("Dept Information")]
    [SerializeField]
    private bool isAssigned;
    public bool IsAssigned
    {
        get { return isAssigned; }
        set
        {
            isAssigned = value;
            // Assigning or unassigning always re-arms the energy update, including after it
            // stopped at zero or at full.
            isUpdateEnergy = true;
        }
    }


    [SerializeField]
    private int currDeptID;
    public int CurrDeptID
    {
        get { return currDeptID; }
        set
        {
            currDeptID = value;
            // Setting the ID also refreshes currDept; an ID of 0 clears it.
            GetCurrentDepartment();
        }
    }
    [SerializeField]
    private Department currDept;
    public Department CurrDept
    {
        get { return currDept; }
        set
        {
            currDept = value;
        }
    }

    public bool isAssignedToTask;

    public bool isThinkingForTask;

    #endregion

    #region Energy Information

    [Header("Energy Information")]
    [SerializeField]
    private float energy;
    public float Energy
    {
        get { return energy; }
        set { energy = value; }
    }

    [SerializeField]
    private float totalEnergy;
    public float TotalEnergy
    {
        get { return totalEnergy; }
        set { totalEnergy = value; }
    }
    public int skills;
    public int dedication;
    public int empathy;
    public float totalTimeForZeroEnergy;
    public float timeLeftForZeroEnergy;

    public bool isUpdateEnergy;
    #endregion

    [Header("Picture Information")]
    public Sprite staffPicture_holder;
    public Sprite staffPicture_collection;
    public Sprite staffPicture_details;
    public Sprite staffPicture_store;

    private void Start()
    {
        // Example: skills 3, dedication 4 and empathy 2 give 9 * 1500 / 5 = 2700 seconds to drain
        // from full, and the member starts with all of it left.
        totalTimeForZeroEnergy = (float)(skills + dedication + empathy) * 1500 / 5;
        timeLeftForZeroEnergy = totalTimeForZeroEnergy;
    }

    public void GetCurrentDepartment()
    {
        if (CurrDeptID != 0)
        {
            currDept = DataTypes._dataTypes.GetDepartment(CurrDeptID);
        }
        else
        {
            CurrDept = null;
        }
    }

    private void Update()
    {
        float deltaTime = TimeController.deltaTime;
        TimeController.timeAfterLastRun = 0;
        // Nothing changes while unassigned, so an idle member keeps its energy.
        if (IsAssigned)
        {
            // In the Rest Room time flows back in: timeLeftForZeroEnergy grows, and the
            // department's GeneralTime shows the seconds still needed to reach full.
            if (currDept != null && currDept.DeptName == "Rest Room")
            {
                if (isUpdateEnergy)
                {
                    if (energy < TotalEnergy)
                    {
                        timeLeftForZeroEnergy += deltaTime;
                        CurrDept.GeneralTime = (totalTimeForZeroEnergy - timeLeftForZeroEnergy);
                    }
                    else
                    {
                        // Once full, the refill stops, the time budget is reset to the full amount
                        // and the room's timer is switched off.
                        isUpdateEnergy = false;
                        timeLeftForZeroEnergy = totalTimeForZeroEnergy;
                        CurrDept.GeneralTime = 0;
                        currDept.StartTimer = false;
                        energy = 100;

                    }
                }
            }
            else
            {
                if (isUpdateEnergy)
                {
                    // Because Energy is rounded up below, it stays at least 1 until the remaining
                    // time reaches zero or less; only then does this branch pin everything at 0.
                    if (Energy > 0)
                    {
                        timeLeftForZeroEnergy -= deltaTime;

                    }
                    else
                    {
                        isUpdateEnergy = false;
                        Energy = 0;
                        timeLeftForZeroEnergy = 0;

                        // The department alert is raised only for members not busy with a task.
                        if (!isAssignedToTask)
                        {
                            SelectionManager._selectionManager.AlertDeptStaffEnergyZero(currDept);
                        }
                    }
                }
            }

            // Example: TotalEnergy 100 with 1350 of 2700 seconds left gives ceil(50) = 50; 1
            // second left gives ceil(0.037) = 1.
            Energy = Mathf.CeilToInt(TotalEnergy * timeLeftForZeroEnergy / totalTimeForZeroEnergy);
        }
    }

    #region XML Save Load
    public void SaveStaff(XmlDocument d)
    {
        XmlElement Staff = d.CreateElement("Staff");
        Staff.SetAttribute("StaffID", StaffID.ToString());
        Staff.SetAttribute("IsActive", IsActive.ToString());
        Staff.SetAttribute("TotalEnergy", TotalEnergy.ToString());
        Staff.SetAttribute("Energy", Energy.ToString());
       
        Staff.SetAttribute("IsAssigned", IsAssigned.ToString());
        Staff.SetAttribute("CurrDeptID", CurrDeptID.ToString());

        Staff.SetAttribute("isAssignedToTask", isAssignedToTask.ToString());
        Staff.SetAttribute("isThinkingForTask", isThinkingForTask.ToString());
        Staff.SetAttribute("TimeLeftForZeroEnergy", timeLeftForZeroEnergy.ToString());

        // Appends under the document's root element, so the caller must have created one.
        d.DocumentElement.AppendChild(Staff);
    }

    public void LoadStaff(XmlElement e)
    {
         StaffID = int.Parse(e.GetAttribute("StaffID"));
         isActive = bool.Parse(e.GetAttribute("IsActive"));
         TotalEnergy = float.Parse(e.GetAttribute("TotalEnergy"));
         Energy = float.Parse(e.GetAttribute("Energy"));
        
         // Set through the properties so the IsAssigned setter re-arms the energy update and the
         // CurrDeptID setter looks the department up again.
         IsAssigned = bool.Parse(e.GetAttribute("IsAssigned"));
         CurrDeptID = int.Parse(e.GetAttribute("CurrDeptID"));

        isAssignedToTask = bool.Parse(e.GetAttribute("isAssignedToTask"));
        // isThinkingForTask is optional and keeps its current value when absent. The other
        // attributes are read unconditionally, and a missing one yields an empty string that Parse
        // rejects with an exception.
        if (e.HasAttribute("isThinkingForTask"))
        {
            isThinkingForTask = bool.Parse(e.GetAttribute("isThinkingForTask"));
        }

        timeLeftForZeroEnergy = float.Parse(e.GetAttribute("TimeLeftForZeroEnergy"));
    }

    #endregion
}
