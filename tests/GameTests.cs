/*
 * Plays the whole hospital scene through the inherited host helpers to check saving and loading,
 * catching up on time spent closed, the tutorial sequence, the music preference and the helicopter
 * schedule. Snapshot and Times record state just after a save. Restart then builds a new Host on
 * the same data folder, so whatever still matches afterwards came from the save file.
 * MoveSaveTimeBack rewrites the saved file between save and restart so that the loaded game sees
 * time as having passed.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests : TaskSceneTest
{
    // Everything the save restores but the running times, which Times gives.
    static string Snapshot()
    {
        // Everything is joined into one string, so a single changed field fails the string
        // comparison after restart.
        string topBar = string.Join(",", Top.Cash, Top.Hearts, Top.LevelNo, Top.CurrentXP, Top.Coffees, Top.EnergyDrinks, Top.StaffCount,
            Top.isNurse1_Unlocked, Top.isDoctor1_Unlocked, StaffCollectionPopup.instance.isFirstStaffBought);
        // Staff and departments are listed in array order, so the loaded arrays must also keep
        // their order to compare equal.
        var staff = DataTypes._dataTypes.staff.Select(s => string.Join(",", s.IsActive, s.IsAssigned, s.CurrDeptID, s.Energy, s.isAssignedToTask));
        var depts = DataTypes._dataTypes.depts.Select(d => string.Join(",", d.IsActive, d.IsConstructing, d.CashDue, d.CurrentStaff, d.StaffID_H1, d.StaffID_H2, d.BedCapacity, d.IsTaskRunning, d.taskId));
        string manager = string.Join(",", Tasks.TaskCount, Tasks.currTaskIndex, Tasks.isTutorial_FIRSTTASK,
            Tasks.isTutorial_CLAIMTASK, Tasks.isTutorial_ASSIGNSTAFF, Tasks.isTutotial_DEPTTASK, Tasks.isTutotial_ASSIGNSTAFFTOTASK);
        // Cards are read in sibling order from the task list, the first child of TaskPopup_1, as
        // name, status and rush cost.
        var cards = Tasks.TaskPopup_1.transform.GetChild(0).Cast<Transform>().Select(c => c.GetComponent<Task>().TaskName + ":" + c.GetComponent<Task>().Status + ":" + c.GetComponent<Task>().RushCost);
        return string.Join("|", new[] { topBar, manager }.Concat(staff).Concat(depts).Concat(cards));
    }

    static float[] Times()
    {
        // Each department adds two values, followed by the next-task timer and staff 1's
        // zero-energy timer; the caller pairs old and new values by position.
        return DataTypes._dataTypes.depts.SelectMany(d => new[] { d.ConstructionTimeLeft, d.GeneralTime })
            .Append(Tasks.timeForNextTask).Append(StaffMember(1).timeLeftForZeroEnergy).ToArray();
    }

    void MoveSaveTimeBack(double seconds)
    {
        // The save lives in this test's own temporary folder, so editing it cannot reach another
        // test.
        string path = Path.Combine(dataPath, "SaveGame.xml");
        var d = new XmlDocument();
        d.Load(path);
        var time = (XmlElement)d.DocumentElement.SelectSingleNode("SaveTime");
        // Ticks are 100-nanosecond units, so moving back 120 seconds subtracts 1,200,000,000 ticks
        // from the saved time.
        time.SetAttribute("Ticks", (long.Parse(time.GetAttribute("Ticks")) - TimeSpan.FromSeconds(seconds).Ticks).ToString());
        d.Save(path);
    }

    [Fact]
    public void SaveAndLoadRestoreTheWholeGame()
    {
        // The steps below build up a varied state before saving: the clinic under construction,
        // department 2 built, Jesse bought, Anna placed in the Ward's second holder, extra XP, a
        // coffee, and two more tasks.
        Wait(3.2f);
        Tap("Build the Clinic");
        Tap("Start");
        Build(2);
        Tutorial._instance.ShowAssignStaffForTaskTut();
        Tap("StaffCollectionIcon");
        Wait(0.1f);
        Tap("Jesse/Get");
        Tap("StaffCollectionPopup/Cancel");
        // Anna is switched on directly instead of through a level-up, so that she can be assigned.
        StaffMember(2).IsActive = true;
        Tasks.isTutorial_ASSIGNSTAFF = true;
        Tutorial._instance.ShowAssignStaffTut();
        Tap("AssignStaffIcon");
        Tap("Ward/Holder2");
        Tap("Anna");
        Dept(2).BedCapacity = 30;
        Top.AddXP(30);
        Top.Coffees = 1;
        Task surgery = Give(6);
        Give(2);
        Wait(27.8f);
        // A non-zero amount of cash due at the reception makes sure a value the game built up over
        // time is saved, and not only a starting value.
        Assert.Equal(50, Dept(1).CashDue);
        DataManager._dataManager.SaveGame();
        string saved = Snapshot();
        float[] times = Times();

        Restart();
        Assert.Equal(saved, Snapshot());
        // Each timer after loading must lie within 0.2 seconds below its saved value: it may have
        // run on a little while loading, but must not have been reset or lengthened.
        Assert.All(Times().Zip(times), t => Assert.InRange(t.First, t.Second - 0.2f, t.Second));
    }

    [Fact]
    public void TimeTheGameWasClosedIsCaughtUp()
    {
        Wait(3);
        Tap("Build the Clinic");
        Tap("Start");
        // 120 seconds is more than the clinic's one-minute build time, so on loading the build
        // should already be finished.
        MoveSaveTimeBack(120);
        Restart();
        Wait(0.1f);
        Assert.True(Dept(3).IsActive);
        // Status 2 means the task can be claimed.
        Assert.Equal(2, Card("Build the Clinic").Status);
        Assert.Equal(50, Dept(1).CashDue);
    }

    [Fact]
    public void TutorialLeadsANewPlayerThroughTheFirstTasks()
    {
        Wait(1.1f);
        Assert.True(Tutorial._instance.CollectCashFromDeptTut.activeSelf);
        // The player then collects the cash, and that tap closes the collect-cash pointer.
        Wait(30);
        Tap("CashButton");
        Assert.False(Tutorial._instance.CollectCashFromDeptTut.activeSelf);
        Wait(1.1f);
        Tap("TaskIcon");
        Assert.False(Tutorial._instance.taskIntroTut.activeSelf);
        Tap("Build the Clinic");
        Tap("Start");
        // 61 seconds is longer than the 60-second clinic build, so the claim tutorial shows the
        // next time the task list opens.
        Wait(61);
        Tap("TaskIcon");
        Assert.True(Tutorial._instance.claimTaskTut.activeSelf);
        Tap("Build the Clinic");
        Assert.False(Tutorial._instance.claimTaskTut.activeSelf);
        Tap("Claim");
        Wait(1.5f);

        Tap("Staff the Clinic");
        Tap("Start");
        Assert.True(Tutorial._instance.assignStaffTut.activeSelf);
        Wait(1.1f);
        Assert.False(Tutorial._instance.assignStaffTut.activeSelf);
        // Starting Staff the Clinic opens assign mode on the clinic, department 3, about a second
        // later.
        Assert.Equal(Dept(3), SelectionManager._selectionManager.Dept);
        Tap("Clinic/Holder1");
        Tap("Anna");
        Assert.NotNull(Card("Cure nausea"));
        Tap("Staff the Clinic");
        Tap("Start");
        Wait(1.5f);
        Tap("Staff the Clinic");
        Tap("Claim");
        Wait(1.5f);

        Tap("Cure nausea");
        Tap("TaskPopup_2/Holder1");
        // Start cannot run without a second nurse, and asking for more staff leads to the staff
        // collection tutorial.
        Tap("GetMoreStaff");
        Wait(1.1f);
        Assert.True(Tutorial._instance.AssignStaffForTaskTut.activeSelf);
        Tap("StaffCollectionIcon");
        Assert.False(Tutorial._instance.AssignStaffForTaskTut.activeSelf);
        Wait(0.1f);
        Tap("Jesse/Get");
        Tap("StaffCollectionPopup/Cancel");
        Tap("TaskIcon");
        Tap("Cure nausea");
        Tap("TaskPopup_2/Holder1");
        Tap("Jesse");
        Tap("TaskPopup_2/Start");
        Assert.NotNull(Card("Build the Ward"));
        Wait(1.5f);
        Assert.True(Tutorial._instance.departmentTaskTut.activeSelf);
        Tap("DepartmentTaskTut/Close");
        Assert.False(Tutorial._instance.departmentTaskTut.activeSelf);
        // Once every tutorial step is done, the timer text counts down to the next automatic task.
        Assert.StartsWith("Next Task in", Tasks.timerText.text);
    }

    [Fact]
    public void MusicButtonFollowsAndKeepsTheSoundPreference()
    {
        Wait(0.1f);
        SoundController sound = SoundController._SC;
        // With no saved preference the button starts out as Music Off; one tap turns background
        // music on.
        Assert.True(Shows("Canvas/MusicButton [picture Music Off]"));
        Tap("MusicButton");
        Assert.True(sound.bgMusic.isPlaying);
        // After a restart the preference survives: the button shows Music On and the music is
        // already playing.
        Restart();
        Wait(0.1f);
        Assert.True(Shows("Canvas/MusicButton [picture Music On]"));
        Assert.True(SoundController._SC.bgMusic.isPlaying);
        Tap("MusicButton");
        Assert.False(SoundController._SC.bgMusic.isPlaying);
        Assert.False(SoundController._SC.mainMenuMusic.isPlaying);

        // In the operateNow scene the same button switches the main menu music rather than the
        // background music.
        SceneManager.Register("operateNow", HospitalScene.Build);
        host.Run("load operateNow");
        Tap("MusicButton");
        Assert.True(SoundController._SC.mainMenuMusic.isPlaying);
        Assert.False(SoundController._SC.bgMusic.isPlaying);
    }

    [Fact]
    public void HelicopterFliesAfterASecondThenEvery25Seconds()
    {
        GameObject helicopter = new GameObject("Helicopter");
        helicopter.AddComponent<SelectionHelicopter>();
        // Times add up as 0.9, 1.1, 6.1, 11.1, 26.0 and 26.2 seconds. The helicopter moves between
        // 0.9 and 1.1 seconds, is near 0 after five more and at -50 after ten. It stays there
        // until 25 seconds after its first flight, then jumps back near 50.
        Wait(0.9f);
        Assert.Equal(0, helicopter.transform.localPosition.x);
        Wait(0.2f);
        Assert.InRange(helicopter.transform.localPosition.x, 48, 50);
        Wait(5);
        Assert.InRange(helicopter.transform.localPosition.x, -1, 1);
        Wait(5);
        Assert.Equal(-50, helicopter.transform.localPosition.x);
        Wait(14.9f);
        Assert.Equal(-50, helicopter.transform.localPosition.x);
        Wait(0.2f);
        Assert.InRange(helicopter.transform.localPosition.x, 48, 50);
    }
}
