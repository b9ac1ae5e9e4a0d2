/*
 * Walks tasks through their life cycle, mostly by tapping the task popups: the information panel,
 * building a department, assigning staff, a task done by staff in holders, rushing with hearts,
 * the surgery scene, automatic task creation, button states and failed requirements. From the
 * assertions, status 0 is not started, 1 is running or waiting and 2 is ready to claim. Give hands
 * out templates by index (1 Staff the Clinic, 2 Cure nausea, 6 Remove the appendix) through the
 * helper in TaskSceneTest.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TaskTests : TaskSceneTest
{
    [Fact]
    public void TaskIconListsTasksAndACardOpensItsInformation()
    {
        Wait(3);
        Tap("TaskIcon");
        Tap("Build the Clinic");
        Assert.True(Shows("Canvas/TaskPopup_2/Name: Build the Clinic"));
        Assert.True(Shows("Canvas/TaskPopup_2/Description: Build a clinic to treat more patients."));
        Assert.True(Shows("Canvas/TaskPopup_2/CashReward/Amount: 200"));
        Assert.True(Shows("Canvas/TaskPopup_2/XPReward/Amount: 100"));
        // A 60-second task shows "1M " with a trailing space, the same way the formatter renders
        // 120 seconds.
        Assert.True(Shows("Canvas/TaskPopup_2/TimeToComplete/Time: 1M "));
        Assert.True(Shows("Canvas/TaskPopup_2/CashRequirement/Status/Tick [picture tick]"));
        Assert.True(Shows("Canvas/TaskPopup_2/TaskButton/Start [button]"));
    }

    [Fact]
    public void ConstructDepartmentBuildsItThenClaimPaysTheRewards()
    {
        Wait(3);
        Tap("Build the Clinic");
        Tap("Start");
        // Starting the build costs 100 of the 500 cash.
        Assert.Equal(400, Top.Cash);
        Wait(30);
        // Halfway through the 60-second build, the timer shows 30 seconds left and the card shows
        // 50 percent.
        Assert.True(Shows("Departments/Clinic/ConstructionTimer: Ready in 30S"));
        Assert.Equal("50% Completed", Card("Build the Clinic").progress_txt.text);
        Wait(31);
        Assert.True(Dept(3).IsActive);
        Assert.False(Dept(3).deptDoor.activeSelf);
        // The new clinic is built with no staff, so its status is Lacking Staff.
        Assert.Equal("Lacking Staff", Dept(3).Status);
        Assert.Equal("100 % Complete", Card("Build the Clinic").progress_txt.text);

        Tap("Build the Clinic");
        Tap("Claim");
        // Claiming pays 200 cash and 100 XP, which is enough for level 2.
        Assert.Equal(600, Top.Cash);
        Assert.Equal(2, Top.LevelNo);
        // After 0.85 seconds the reward pop-ups have shrunk to zero, the card is gone and one task
        // remains.
        Wait(0.85f);
        Assert.Equal(Vector3.zero, Tasks.cash_txt.transform.parent.localScale);
        Assert.Equal(Vector3.zero, Tasks.level_txt.transform.parent.localScale);
        Assert.Null(Card("Build the Clinic"));
        Assert.Equal("1", Tasks.taskCount_txt.text);
    }

    [Fact]
    public void AssignStaffWaitsForStaffOpeningAssignModeThenCompletes()
    {
        Wait(3);
        Build(3);
        StaffMember(2).IsActive = true;
        Task task = Give(1);
        Tap("Staff the Clinic");
        Tap("Start");
        // With no staff in the clinic, Start leaves the task at status 1 and opens assign mode on
        // the clinic a second later.
        Assert.Equal(1, task.Status);
        Wait(1.1f);
        Assert.True(SelectionManager._selectionManager.isAssignStaff);
        Assert.Equal(Dept(3), SelectionManager._selectionManager.Dept);
        Tap("Clinic/Holder1");
        Tap("Anna");
        Tap("Staff the Clinic");
        Tap("Start");
        // With Anna in the clinic, a second Start completes the task at once, and claiming pays
        // 200.
        Assert.Equal(2, task.Status);
        Tap("Claim");
        Assert.Equal(600, Top.Cash);
    }

    [Fact]
    public void SelfSurgeryTakesStaffFromHoldersRunsTheTimerAndFreesThemOnClaim()
    {
        Wait(3);
        Build(3);
        Staff jesse = StaffMember(3);
        jesse.IsActive = true;
        Task task = Give(2);
        Tap("Cure nausea");
        // Start stays non-interactable until the staff holder is filled.
        Assert.True(Shows("Canvas/TaskPopup_2/TaskButton/Start [button, not interactable]"));
        Tap("TaskPopup_2/Holder1");
        Assert.True(Shows("Canvas/AssignStaffPopup/Designation: Nurse"));
        // Only one nurse, Jesse, is offered for the holder.
        Assert.Equal(1, Tasks.AssignStaffPopup.transform.GetChild(1).childCount);
        Tap("Jesse");
        Assert.True(jesse.isThinkingForTask);
        Assert.True(Shows("Canvas/TaskPopup_2/StaffRequirement/Holders/Holder1/Frame/Portrait [picture Jesse]"));

        Tap("TaskPopup_2/Holder1");
        Wait(0.2f);
        // Tapping the filled holder brings up its cross after a short wait, and the cross empties
        // the holder and frees Jesse.
        Tap("TaskPopup_2/Holder1/Cross");
        Assert.False(jesse.isThinkingForTask);
        Assert.False(Tasks.AllStaffHolders.transform.GetChild(0).GetComponent<Task_CurrentStaff>().IsAssigned);

        Tap("TaskPopup_2/Holder1");
        Tap("Jesse");
        Tap("Start");
        Assert.True(Dept(3).IsTaskRunning);
        // The task runs for 30 seconds: 15 seconds give 50 percent and 15 seconds left, and 31
        // seconds finish it.
        Wait(15);
        Assert.Equal("50% Completed", task.progress_txt.text);
        Assert.True(Shows("Departments/Clinic/TaskTimer: 15S"));
        Wait(16);
        Assert.Equal(2, task.Status);
        Tap("Cure nausea");
        Tap("Claim");
        // Claiming releases Jesse from both his department and the task.
        Assert.False(jesse.IsAssigned);
        Assert.False(jesse.isAssignedToTask);
    }

    [Fact]
    public void RushPaysHeartsAndEndsTheTaskTimer()
    {
        Wait(3);
        Build(3);
        StaffMember(3).IsActive = true;
        Task task = Give(2);
        Tap("Cure nausea");
        Tap("TaskPopup_2/Holder1");
        Tap("Jesse");
        Tap("Start");
        Wait(0.5f);
        Tap("Cure nausea");
        Tap("TaskButton/Rush");
        // Rushing this task costs 2 hearts.
        Assert.True(Shows("Canvas/RushPopup/Cost: 2"));

        // With only 1 heart the rush fails: the task keeps running and the popup stays open.
        Top.Hearts = 1;
        Tap("RushPopup/Rush");
        Assert.Equal(1, task.Status);
        Assert.True(Tasks.rushTaskPopup.activeSelf);

        Top.Hearts = 10;
        Tap("RushPopup/Rush");
        Assert.Equal(8, Top.Hearts);
        Assert.Equal(2, task.Status);
        Assert.False(Tasks.rushTaskPopup.activeSelf);
        Assert.False(Dept(3).IsTaskRunning);
        Assert.False(Dept(3).taskTimer_txt.gameObject.activeSelf);
        // A paid rush finishes the task, stops the clinic's task timer and hides it, and puts the
        // clinic's own timer back above 40 seconds.
        Assert.True(Dept(3).GeneralTime > 40);
    }

    [Theory]
    [InlineData(true, 2)]
    [InlineData(false, 1)]
    public void SurgeryPaysLoadsItsSceneAndAppliesTheResultOnce(bool successful, int status)
    {
        Wait(3);
        Give(6);
        Tap("Remove the appendix");
        Tap("Start");
        // Starting surgery costs 50 cash, stores 7 as the task id for the surgery scene, and loads
        // that scene about a second later.
        Assert.Equal(450, Top.Cash);
        Assert.Equal(7, MyConstants.task_id);
        Wait(1.1f);
        Assert.Equal("Surgery", SceneManager.GetActiveScene().name);
        MyConstants.isTaskSuccessful = successful;
        // The result flag set before returning decides the status (2 on success, 1 on failure),
        // and the task id goes back to 0 so the result cannot be applied again.
        host.Run("load Hospital");
        Assert.Equal(status, Card("Remove the appendix").Status);
        Assert.Equal(0, MyConstants.task_id);
    }

    [Fact]
    public void NewTasksComeFromTheTutorialThenEvery600SecondsUpToFour()
    {
        // The first tutorial task appears between 1.9 and 2.1 seconds. While the tutorial flags
        // are unset, 600 more seconds add no task.
        Wait(1.9f);
        Assert.Equal(0, Tasks.TaskPopup_1.transform.GetChild(0).childCount);
        Wait(0.2f);
        Assert.NotNull(Card("Build the Clinic"));
        Wait(600);
        Assert.Equal(1, Tasks.TaskPopup_1.transform.GetChild(0).childCount);

        // Once every tutorial flag is set, automatic creation starts and the timer counts down.
        Tasks.isTutorial_FIRSTTASK = Tasks.isTutorial_CLAIMTASK = Tasks.isTutorial_ASSIGNSTAFF = true;
        Tasks.isTutotial_DEPTTASK = Tasks.isTutotial_ASSIGNSTAFFTOTASK = true;
        Tasks.CheckIfCanCreateTaskAutomatically();
        Wait(1);
        Assert.StartsWith("Next Task in", Tasks.timerText.text);
        Wait(603);
        Assert.NotNull(Card("Staff the Clinic"));
        // By this point the list has reached four tasks, the timer is hidden, and 700 more seconds
        // add nothing, so four is the limit.
        Wait(1205);
        Assert.Equal(4, Tasks.TaskPopup_1.transform.GetChild(0).childCount);
        Assert.False(Tasks.timerText.enabled);
        Wait(700);
        Assert.Equal(4, Tasks.TaskPopup_1.transform.GetChild(0).childCount);
    }

    [Fact]
    public void TimerTextTellsWhenTheTemplatesRunOut()
    {
        Wait(3);
        // With the template index at the end, no new task can be made; with no tasks left either,
        // the text reports that everything is done.
        Tasks.currTaskIndex = Tasks.totalTasks;
        Tasks.GenerateTask();
        Assert.Equal("No New Tasks", Tasks.timerText.text);
        Tasks.TaskCount = 0;
        Tasks.SetNextTaskText();
        Assert.Equal("All Tasks Completed", Tasks.timerText.text);
    }

    // Which of start (0), rush (1) and claim (2) shows, per Type and Status.
    [Theory]
    [InlineData(0, 0, 0, true)]
    [InlineData(0, 1, 2, false)]
    [InlineData(0, 2, 2, true)]
    [InlineData(1, 0, 0, true)]
    [InlineData(1, 1, 0, true)]
    [InlineData(1, 2, 2, true)]
    [InlineData(2, 0, 0, false)]
    [InlineData(2, 1, 1, true)]
    [InlineData(2, 2, 2, true)]
    [InlineData(6, 0, 0, true)]
    [InlineData(6, 1, 0, true)]
    [InlineData(6, 2, 2, true)]
    public void TaskButtonFollowsTypeAndStatus(int template, int status, int button, bool interactable)
    {
        Wait(3);
        Build(3);
        Task task = Give(template);
        // A running or finished Cure nausea needs a staff member in its holder, so Jesse (id 3) is
        // put in the first holder before the status changes.
        if (template == 2 && status > 0)
        {
            task.StaffAssignedID[0] = 3;
            task.CurrentAssignedStaff = 1;
        }
        task.ChangeStatus(status);
        Tasks.OpenTaskInformation(task.gameObject);
        // Exactly one of the three buttons is shown, and the expected button's interactable state
        // is checked.
        for (int i = 0; i < 3; i++)
            Assert.Equal(i == button, TaskButton(i).activeSelf);
        Assert.Equal(interactable, TaskButton(button).GetComponent<Button>().interactable);
    }

    // A requirement that fails shows its cross and keeps start from being pressed.
    [Theory]
    [InlineData("cash")]
    [InlineData("unbuilt")]
    [InlineData("busy")]
    [InlineData("emptied")]
    public void FailedRequirementShowsACrossAndBlocksStart(string failure)
    {
        Wait(3);
        Build(3);
        StaffMember(3).IsActive = true;
        // Each case breaks one requirement. Cash: 50 is below the clinic's cost of 100. Unbuilt:
        // Staff the Clinic is pointed at department 2. Busy: the clinic already has a task
        // running. Emptied: Cure nausea has its holder filled and then cleared.
        Task task = failure == "cash" ? Card("Build the Clinic") : Give(failure == "emptied" ? 2 : 1);
        if (failure == "cash")
            Top.Cash = 50;
        if (failure == "unbuilt")
            task.DeptReq_ID = 2;
        if (failure == "busy")
            Dept(3).IsTaskRunning = true;
        Tap(task.TaskName);
        if (failure == "emptied")
        {
            Tap("TaskPopup_2/Holder1");
            Tap("Jesse");
            Tap("TaskPopup_2/Holder1");
            Wait(0.2f);
            Tap("TaskPopup_2/Holder1/Cross");
        }
        GameObject status = failure == "cash" ? Tasks.cash_status : failure == "emptied" ? Tasks.staff_status : Tasks.dept_status;
        // The second child of each status object is its cross.
        Assert.True(status.transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("'Start' is not interactable.", host.Tap("Start"));
    }
}
