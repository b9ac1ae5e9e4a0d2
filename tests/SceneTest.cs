using System;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the hospital scene through the host, in an empty folder of its own, and fails the test
/// when a script threw (as Unity's console would show).
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "hospital-tests", Guid.NewGuid().ToString("N"));
    protected Host host;

    protected SceneTest()
    {
        Directory.CreateDirectory(dataPath);
        Debug.exceptions.Clear();
        MyConstants.task_id = 0;
        MyConstants.isTaskSuccessful = false;
        Input.mouseHeld = false;
        host = new Host(dataPath);
    }

    protected static TopBar Top { get { return TopBar._topBar; } }

    protected static TaskManager Tasks { get { return TaskManager._taskManager; } }

    protected static Department Dept(int id) { return DataTypes._dataTypes.GetDepartment(id); }

    protected static Staff StaffMember(int id) { return DataTypes._dataTypes.GetStaff(id); }

    protected void Tap(string target) { Assert.Null(host.Tap(target)); }

    protected void Wait(float seconds) { host.Wait(seconds); }

    protected bool Shows(string line) { return host.Screen().Contains(line); }

    /// <summary>Ends the game and starts it again on the same folder.</summary>
    protected void Restart() { host = new Host(dataPath); }

    public void Dispose()
    {
        // One last frame of this test's scene, then an empty scene.
        SceneManager.LoadScene("");
        PlayerLoop.Step(Host.FrameStep);
        Assert.True(Debug.exceptions.Count == 0, string.Join("\n", Debug.exceptions));
        Directory.Delete(dataPath, true);
    }
}

public abstract class TaskSceneTest : SceneTest
{
    protected static Task Card(string taskName)
    {
        foreach (Transform card in Tasks.TaskPopup_1.transform.GetChild(0))
            if (card.GetComponent<Task>().TaskName == taskName)
                return card.GetComponent<Task>();
        return null;
    }

    /// <summary>Hands out a template as GenerateTask does; 1 Staff the Clinic ... 6 Remove the appendix.</summary>
    protected static Task Give(int template)
    {
        Tasks.CreateTask(DataTypes._dataTypes.TheTasks[template]);
        Tasks.currTaskIndex = template + 1;
        return Card(DataTypes._dataTypes.TheTasks[template].GetComponent<Task>().TaskName);
    }

    protected static void Build(int deptId)
    {
        Dept(deptId).IsActive = true;
        Dept(deptId).CurrentStaff = 0;
    }

    protected static GameObject TaskButton(int child) { return Tasks.taskButton.transform.GetChild(child).gameObject; }
}
