using UnityEngine;

/// <summary>
/// Every department, every staff member and the task templates, in the order they are handed out.
/// </summary>
public class DataTypes : MonoBehaviour {

    public static DataTypes _dataTypes;

    public Department[] depts;
    public Staff[] staff;
    public GameObject[] TheTasks;

    void Awake()
    {
        _dataTypes = this;
    }

    // An ID no department has, such as 0, gives null.
    public Department GetDepartment(int id)
    {
        foreach (Department dept in depts)
        {
            if (dept.DeptID == id)
                return dept;
        }
        return null;
    }

    public Staff GetStaff(int id)
    {
        foreach (Staff s in staff)
        {
            if (s.StaffID == id)
                return s;
        }
        return null;
    }

    /// <summary>
    /// The task card with this ID in the task list.
    /// </summary>
    public Task GetTask(int id)
    {
        foreach (Transform card in TaskManager._taskManager.TaskPopup_1.transform.GetChild(0))
        {
            Task task = card.GetComponent<Task>();
            if (task.taskID == id)
                return task;
        }
        return null;
    }
}
