using UnityEngine;

/// <summary>
/// Sits on a department's currentStaffPanel, over its Dept_StaffHolder children.
/// </summary>
public class Dept_StaffHolderParent : MonoBehaviour {

    public void SetHolders(int capacity)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<Dept_StaffHolder>().IsAvailable = i < capacity;
        }
    }

    public void AssignHolder(int holderNo, int staffId)
    {
        transform.GetChild(holderNo).GetComponent<Dept_StaffHolder>().AssignHolder(staffId);
    }
}
