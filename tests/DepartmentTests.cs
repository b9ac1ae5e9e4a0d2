/*
 * Plays scenarios in the task scene against the department scripts: waits of game time, taps on
 * named objects and direct changes to staff or hearts, then assertions on cash, hearts, patients,
 * staff energy, panel visibility and the texts that Shows finds by path. The helpers Wait, Tap,
 * Build, Give, Dept, Card, StaffMember and Top come from the TaskSceneTest base class. Waits are
 * in seconds and often end just past a cycle or timer boundary, such as 31 for a 30-second cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DepartmentTests : TaskSceneTest
{
    /// <summary>
    /// Takes the child at zero-based index holderNo of the department's current-staff panel, so
    /// Holder(1, 0) is the holder the taps reach as Reception/Holder1.
    /// </summary>
    static Dept_StaffHolder Holder(int deptId, int holderNo)
    {
        return Dept(deptId).currentStaffPanel.transform.GetChild(holderNo).GetComponent<Dept_StaffHolder>();
    }

    /// <summary>
    /// Opens and then closes the assign-staff tutorial step, which the assign tests do before
    /// tapping AssignStaffIcon.
    /// </summary>
    static void ReachAssignStaffStep()
    {
        Tutorial._instance.ShowAssignStaffTut();
        Tutorial._instance.CloseAssignStaffTut();
    }

    [Fact]
    public void WorkCycleAddsUpCashUntilTheButtonIsTapped()
    {
        // Reception's first 30-second cycle ends within these 31 seconds, leaving 50 due and the
        // cash button shown; 30 more seconds add another 50, so due cash piles up until collected.
        Wait(31);
        Assert.True(Shows("Departments/Reception/CashButton [button]"));
        Assert.Equal(50, Dept(1).CashDue);
        Wait(30);
        Assert.Equal(100, Dept(1).CashDue);
        // Collecting adds the 100 due to the starting 500, giving 600, and hides both the button
        // and the collect-cash tutorial.
        Tap("CashButton");
        Assert.Equal(600, Top.Cash);
        Assert.False(Dept(1).cashButton.gameObject.activeSelf);
        Assert.False(Tutorial._instance.CollectCashFromDeptTut.activeSelf);
        // The task intro tutorial is expected between 0.9 and 1.1 seconds after collecting, not at
        // once.
        Wait(0.9f);
        Assert.False(Tutorial._instance.taskIntroTut.activeSelf);
        Wait(0.2f);
        Assert.True(Tutorial._instance.taskIntroTut.activeSelf);
    }

    [Fact]
    public void WardAdmitsAPatientEachCycleAndPaysNoCash()
    {
        Build(2);
        Dept(2).CurrentStaff = 1;
        // With one staff member the ward's 120-second cycle ends within 121 seconds and admits one
        // patient, while its due cash stays 0 and Top.Cash stays 500.
        Wait(121);
        Assert.Equal(1, Top.PatientCount);
        Assert.Equal(0, Dept(2).CashDue);
        Assert.False(Dept(2).cashButton.gameObject.activeSelf);
        Assert.Equal(500, Top.Cash);
    }

    [Fact]
    public void TappingADepartmentOpensItsPanelButNotAfterADrag()
    {
        // Holding, moving the pointer 40 units and releasing counts as a drag, so the tap after it
        // must not open Reception's information panel.
        Input.mouseHeld = true;
        Wait(0.1f);
        Input.mousePosition = new Vector3(40, 0, 0);
        Wait(0.1f);
        Input.mouseHeld = false;
        Tap("Reception");
        Assert.False(Dept(1).GeneralInformationPanel.activeSelf);

        // A hold without movement is no drag: the next tap opens the panel, and Info fills the
        // details with name, status and the one staff member.
        Input.mouseHeld = true;
        Wait(0.1f);
        Input.mouseHeld = false;
        Tap("Reception");
        Assert.True(Dept(1).GeneralInformationPanel.activeSelf);
        Tap("Info");
        Assert.True(Shows("Canvas/DepartmentDetails/Name: Reception"));
        Assert.True(Shows("Canvas/DepartmentDetails/Status: Active & looking good!"));
        Assert.True(Shows("Canvas/DepartmentDetails/Staff: 1"));
        // Cancel hides the panel and also clears the selected department.
        Tap("Reception/Cancel");
        Assert.False(Dept(1).GeneralInformationPanel.activeSelf);
        Assert.Null(SelectionManager._selectionManager.Dept);
    }

    [Fact]
    public void WardUpgradeAddsBedsAndShortensTheCycle()
    {
        Build(2);
        Tap("Ward");
        Tap("Ward/Upgrade");
        // The preview goes from 20 to 30 beds and from 2M to 1M 30S; a whole number of minutes is
        // shown with a trailing space and no seconds part.
        Assert.True(Shows("Canvas/DeptUpgrade/BedsFrom: 20"));
        Assert.True(Shows("Canvas/DeptUpgrade/BedsTo: 30"));
        Assert.True(Shows("Canvas/DeptUpgrade/TimeFrom: 2M "));
        Assert.True(Shows("Canvas/DeptUpgrade/TimeTo: 1M 30S"));
        // Confirming applies the preview, 90 seconds being 1M 30S, and takes 200 of the 500 cash.
        Tap("DeptUpgrade/Upgrade");
        Assert.Equal(30, Dept(2).BedCapacity);
        Assert.Equal(90, Dept(2).TotalGeneralTime);
        Assert.Equal(300, Top.Cash);
    }

    [Fact]
    public void SpeedUpEndsTheConstructionForHearts()
    {
        Wait(3);
        Tap("Build the Clinic");
        Tap("Start");
        Wait(1);
        Tap("Clinic");
        Tap("SpeedUp");
        Assert.True(Shows("Canvas/SpeedUpPopup/Cost: 3"));
        // With 2 hearts against a cost of 3, Confirm leaves the popup open and spends nothing;
        // with 10 it spends 3, leaving 7.
        Top.Hearts = 2;
        Tap("Confirm");
        Assert.True(SelectionManager._selectionManager.speedUpPopup.activeSelf);
        Assert.Equal(2, Top.Hearts);
        Top.Hearts = 10;
        Tap("Confirm");
        Assert.Equal(7, Top.Hearts);
        Wait(0.1f);
        // A tenth of a second later the clinic is active and its build card has status 2.
        Assert.True(Dept(3).IsActive);
        Assert.Equal(2, Card("Build the Clinic").Status);
    }

    [Fact]
    public void AssignModePutsStaffInADepartmentHolder()
    {
        Wait(3);
        // The assign-staff icon is still hidden 3 seconds in, before the tutorial reaches the
        // assign step.
        Assert.False(Tasks._assignStaffIcon.gameObject.activeSelf);
        Build(3);
        // Anna, StaffMember(2), is made active by hand so that she can be offered to the clinic.
        StaffMember(2).IsActive = true;
        ReachAssignStaffStep();
        Tap("AssignStaffIcon");
        Assert.False(Tasks._assignStaffIcon.TaskIcon.activeSelf);
        Assert.True(Dept(1).currentStaffPanel.activeSelf);
        Assert.False(Dept(2).currentStaffPanel.activeSelf);
        Tap("Reception");
        Assert.Equal(Dept(1), SelectionManager._selectionManager.Dept);

        // A cloned entry of the clinic's available-staff list with staff_ID 0 matches no staff
        // member, and tapping the empty holder must hide it.
        GameObject empty = Object.Instantiate(Dept(3).availableStaffPanel.transform.GetChild(0).gameObject, Dept(3).availableStaffPanel.transform);
        empty.GetComponent<Dept_AvailableStaffPanel>().staff_ID = 0;
        Tap("Clinic/Holder1");
        Assert.False(empty.activeSelf);
        // Of the three staff, only Anna is expected in the clinic's list.
        Assert.True(Shows("Departments/Clinic/AvailableStaff/Anna [button]"));
        Assert.False(Shows("Departments/Clinic/AvailableStaff/Mia [button]"));
        Assert.False(Shows("Departments/Clinic/AvailableStaff/Jesse [button]"));
        // Picking Anna fills Holder1 with her portrait at 100/100 energy, gives the clinic one
        // staff member, starts its timer, hides its alert and marks the assign-staff tutorial
        // done, after which the Staff the Clinic card exists.
        Tap("Anna");
        Assert.True(Shows("Departments/Clinic/StaffPanel/Holder1/Frame/Portrait [picture Anna]"));
        Assert.True(Shows("Departments/Clinic/StaffPanel/Holder1/Frame/Portrait/EnergyBg/Energy: 100/100"));
        Assert.Equal(1, Dept(3).CurrentStaff);
        Assert.True(Dept(3).StartTimer);
        Assert.False(Dept(3).alertIcon.GetComponent<Image>().enabled);
        Assert.Equal("Active & looking good!", Dept(3).Status);
        Assert.True(Tasks.isTutorial_ASSIGNSTAFF);
        Assert.NotNull(Card("Staff the Clinic"));

        // A second tap on the icon leaves assign mode and hides the staff panels; tapping the rest
        // room's alert icon enters assign mode again with that department selected.
        Tap("AssignStaffIcon");
        Assert.False(SelectionManager._selectionManager.isAssignStaff);
        Assert.False(Dept(3).currentStaffPanel.activeSelf);
        Build(4);
        Tap("Rest Room/AlertIcon");
        Assert.True(SelectionManager._selectionManager.isAssignStaff);
        Assert.Equal(Dept(4), SelectionManager._selectionManager.Dept);
    }

    [Fact]
    public void HolderOptionsShowEnergyOrFreeTheStaffMember()
    {
        // The holder options offer Energy, which opens Mia's staff details, and Cross, which frees
        // her: holder, assignment and department id 0 are cleared, Reception reads Lacking Staff,
        // its alert shows and its timer stops.
        Wait(1);
        ReachAssignStaffStep();
        Tap("AssignStaffIcon");
        Tap("Reception/Holder1");
        Tap("DeptHolderDone/Energy");
        Assert.True(Shows("Canvas/StaffDetails/Name: Mia"));
        Tap("DeptHolderDone/Close");
        Assert.False(SelectionManager._selectionManager.deptHolderDone.activeSelf);
        Assert.True(Holder(1, 0).IsAssigned);
        Tap("Reception/Holder1");
        Tap("DeptHolderDone/Cross");
        Assert.False(Holder(1, 0).IsAssigned);
        Assert.False(StaffMember(1).IsAssigned);
        Assert.Equal(0, StaffMember(1).CurrDeptID);
        Assert.Equal("Lacking Staff", Dept(1).Status);
        Assert.True(Dept(1).alertIcon.GetComponent<Image>().enabled);
        Assert.False(Dept(1).StartTimer);
    }

    [Fact]
    public void EnergyRunsOutAtWorkAndComesBackInTheRestRoom()
    {
        Build(4);
        // Mia is at Reception from the start here; 2100 seconds leave her 23 energy and 601 more
        // bring her to 0, so the full drain fits in 2701 seconds.
        Wait(2100);
        ReachAssignStaffStep();
        Tap("AssignStaffIcon");
        Assert.Equal(23, StaffMember(1).Energy);
        Assert.True(Shows("Departments/Reception/StaffPanel/Holder1/Frame/Portrait/EnergyBg/Energy: 23/100"));
        Assert.Equal(200, Holder(1, 0).assignedStaff_GO.transform.GetChild(1).GetChild(0).GetComponent<Image>().color.r);
        Wait(601);
        Assert.Equal(0, StaffMember(1).Energy);
        // At zero energy Reception sets its flag, stops its timer and shows its alert.
        Assert.True(Dept(1).IsStaffEnergyZero);
        Assert.False(Dept(1).StartTimer);
        Assert.True(Dept(1).alertIcon.GetComponent<Image>().enabled);

        Tap("Reception/Holder1");
        Tap("DeptHolderDone/Cross");
        Tap("Rest Room/Holder1");
        Tap("Mia");
        // In the rest room 1349 seconds restore 50 energy with about 22 minutes left on its timer,
        // and 1352 more restore 100 and stop the timer, again 2701 seconds in total.
        Wait(1349);
        Assert.Equal(50, StaffMember(1).Energy);
        Assert.StartsWith("22M ", Dept(4).timerText.text);
        Wait(1352);
        Assert.Equal(100, StaffMember(1).Energy);
        Assert.False(Dept(4).StartTimer);
    }

    [Fact]
    public void StaffOnATaskRunsOutWithoutAnAlert()
    {
        Build(3);
        Staff jesse = StaffMember(3);
        // Jesse works on a task with one second left before zero energy; within 2 seconds he is at
        // 0, yet the clinic is expected not to set its zero-energy flag.
        jesse.IsActive = jesse.IsAssigned = jesse.isAssignedToTask = true;
        jesse.timeLeftForZeroEnergy = 1;
        Wait(2);
        Assert.Equal(0, jesse.Energy);
        Assert.False(Dept(3).IsStaffEnergyZero);
    }

    [Fact]
    public void FinishedWardOpensTheTaskListAndFinishedRestRoomItsPointer()
    {
        // The ward's construction ends within 121 seconds and moves TaskPopup_1 to x = 110.
        Wait(3);
        Give(3);
        Tap("Build the Ward");
        Tap("Start");
        Wait(121);
        Assert.Equal(110, Tasks.TaskPopup_1.transform.localPosition.x);
        Give(5);
        Tap("Build the Rest Room");
        Tap("Start");
        // The rest room's construction ends within 91 seconds and opens the break-room tutorial,
        // which its Close button hides.
        Wait(91);
        Assert.True(Tutorial._instance.breakRoomTut.activeSelf);
        Tap("BreakRoomTut/Close");
        Assert.False(Tutorial._instance.breakRoomTut.activeSelf);
    }
}
