/*
 * Builds one XML document from a SaveTime element, the top bar, the staff collection popup, every
 * staff member, every department, the task manager and each task card, and writes it to
 * SaveGame.xml in Application.persistentDataPath. LoadGame runs from Start and walks the root's
 * children in file order. It hands each element to the object its name picks and skips names it
 * does not know. Both directions reach the other scripts through their static instances, which
 * their Awake methods set.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Saves the whole game to one XML file and loads it at Start, which runs after every other Start
/// of the scene.
/// </summary>
public class DataManager : MonoBehaviour {

    public static DataManager _dataManager;

    // Reached through the scene, since the popup starts hidden and its Awake has not run yet.
    public StaffCollectionPopup staffCollectionPopup;

    private string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "SaveGame.xml"); }
    }

    void Awake()
    {
        _dataManager = this;
    }

    void Start()
    {
        LoadGame();
    }

    public void SaveGame()
    {
        XmlDocument d = new XmlDocument();
        d.AppendChild(d.CreateElement("SaveGame"));

        XmlElement saveTime = d.CreateElement("SaveTime");
        saveTime.SetAttribute("Ticks", DateTime.UtcNow.Ticks.ToString());
        d.DocumentElement.AppendChild(saveTime);

        TopBar._topBar.SaveTopBar(d);
        staffCollectionPopup.SaveStaffCollection(d);
        foreach (Staff staff in DataTypes._dataTypes.staff)
        {
            staff.SaveStaff(d);
        }
        foreach (Department dept in DataTypes._dataTypes.depts)
        {
            dept.SaveDepartment(d);
        }
        TaskManager._taskManager.SaveTaskManager(d);

        // Last card first: loading puts each card first in the list, which restores this order.
        Transform taskList = TaskManager._taskManager.TaskPopup_1.transform.GetChild(0);
        for (int i = taskList.childCount - 1; i >= 0; i--)
        {
            taskList.GetChild(i).GetComponent<Task>().SaveTask(d);
        }

        // Creating the folder first lets Save succeed on the first run; a folder that already
        // exists is left as it is.
        Directory.CreateDirectory(Application.persistentDataPath);
        d.Save(SavePath);
    }

    void LoadGame()
    {
        // Without a save file the game starts fresh and nothing is loaded.
        if (!File.Exists(SavePath))
            return;

        XmlDocument d = new XmlDocument();
        d.Load(SavePath);
        foreach (XmlElement e in d.DocumentElement.ChildNodes)
        {
            switch (e.Name)
            {
                case "SaveTime":
                    long ticks = long.Parse(e.GetAttribute("Ticks"));
                    // A tick is 100 ns, so a save 900,000,000 ticks old gives 90 seconds of closed
                    // time for the clocks to catch up on.
                    TimeController.timeAfterLastRun = (float)TimeSpan.FromTicks(DateTime.UtcNow.Ticks - ticks).TotalSeconds;
                    break;
                case "TopBar":
                    TopBar._topBar.LoadTopBar(e);
                    break;
                case "IsFirstStaffBought":
                    staffCollectionPopup.LoadStaffCollection(e);
                    break;
                case "Staff":
                    // A StaffID or DeptID that DataTypes does not hold gives null from its lookup,
                    // and the call on that null throws.
                    DataTypes._dataTypes.GetStaff(int.Parse(e.GetAttribute("StaffID"))).LoadStaff(e);
                    break;
                case "Department":
                    DataTypes._dataTypes.GetDepartment(int.Parse(e.GetAttribute("DeptID"))).LoadDepartment(e);
                    break;
                case "TaskManager":
                    TaskManager._taskManager.LoadTaskManager(e);
                    break;
                case "Task":
                    TaskManager._taskManager.InstantiateTask().GetComponent<Task>().LoadTask(e);
                    break;
            }
        }
    }
}
