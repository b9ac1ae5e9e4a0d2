/*
 * Checks buying staff from the collection popup, the staff details panel with its coffee and
 * energy drink buttons, and the top bar's XP, level, hearts and cash. Most tests wait about a
 * second first so that the scene has finished starting. Details looks up the StaffDetails
 * component again on every use, so it follows whatever the selection manager currently holds.
 */
using UnityEngine.UI;
using Xunit;

public class StaffTests : TaskSceneTest
{
    static StaffDetails Details { get { return SelectionManager._selectionManager.staffDetails.GetComponent<StaffDetails>(); } }

    [Fact]
    public void StaffCollectionGivesJesseFirstThenSellsForCash()
    {
        Wait(1);
        // The collection icon stays hidden until the assign-staff-for-task tutorial step is shown.
        Assert.False(Tutorial._instance.staffCollectionIcon.activeSelf);
        Tutorial._instance.ShowAssignStaffForTaskTut();
        Tap("StaffCollectionIcon");
        Wait(0.1f);
        StaffCollectionPopup popup = StaffCollectionPopup.instance;
        Assert.True(popup.nurse.transform.GetChild(0).gameObject.activeSelf);
        // An iTween component on Jesse's Get button is checked to show that the free nurse is the
        // one being pointed out.
        Assert.NotNull(popup.jesseNurseGetButton.GetComponent<iTween>());
        Assert.True(Shows("Canvas/StaffCollectionPopup/Types/Nurses/Jesse/Text: Free"));
        // Before the first purchase, Anna cannot be bought and Cancel does not close the popup.
        Tap("Anna/Get");
        Assert.False(StaffMember(2).IsActive);
        Tap("StaffCollectionPopup/Cancel");
        Assert.True(popup.gameObject.activeSelf);

        // Jesse is free as the first purchase, which brings the staff count to 2, shows full
        // energy and hides his Get button.
        Tap("Jesse/Get");
        Assert.True(StaffMember(3).IsActive);
        Assert.True(popup.isFirstStaffBought);
        Assert.Equal(2, Top.StaffCount);
        Assert.True(Shows("Canvas/StaffCollectionPopup/Types/Nurses/Jesse/Text: 100/100"));
        Assert.False(popup.jesseNurseGetButton.activeSelf);

        Tap("Doctor");
        Assert.True(popup.staffTypes.transform.GetChild(1).gameObject.activeSelf);
        Assert.False(popup.staffTypes.transform.GetChild(0).gameObject.activeSelf);
        // Tom costs 300: with 200 the purchase fails, and with 500 it succeeds and leaves 200.
        Top.Cash = 200;
        Tap("Tom/Get");
        Assert.False(StaffMember(4).IsActive);
        Top.Cash = 500;
        Tap("Tom/Get");
        Assert.True(StaffMember(4).IsActive);
        Assert.Equal(200, Top.Cash);
        Tap("Tom");
        Assert.True(Shows("Canvas/StaffDetails/Name: Tom"));
        Tap("StaffDetails/Close");
        Tap("StaffCollectionPopup/Cancel");
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void StaffCollectionIconStaysOnALaterStartOnceItsStepIsDone()
    {
        Wait(1);
        // These two saved flags are what should keep the collection icon visible after the
        // restart.
        Tasks.isTutotial_ASSIGNSTAFFTOTASK = true;
        DataManager._dataManager.staffCollectionPopup.isFirstStaffBought = true;
        DataManager._dataManager.SaveGame();
        Restart();
        Wait(1);
        Assert.True(Tutorial._instance.staffCollectionIcon.activeSelf);
        Tap("StaffCollectionIcon");
        Tap("Doctor");
        Assert.True(Shows("Canvas/StaffCollectionPopup/Types/Doctors/Tom/Name: Tom"));
        // Mia is not offered for sale in the collection.
        Assert.False(Shows("Canvas/StaffCollectionPopup/Types/Nurses/Mia/Name: Mia"));
    }

    [Fact]
    public void StaffDetailsShowStatsAndCoffeeAndDrinkRestoreEnergy()
    {
        Staff mia = StaffMember(1);
        // Setting her timer to zero drains Mia's energy on the next frame and marks the reception
        // as having a staff member with no energy.
        mia.timeLeftForZeroEnergy = 0;
        Wait(0.2f);
        Assert.True(Dept(1).IsStaffEnergyZero);
        SelectionManager._selectionManager.ShowStaffDetails(mia);
        Assert.True(Shows("Canvas/StaffDetails/Name: Mia"));
        Assert.True(Shows("Canvas/StaffDetails/Energy: 0/100"));
        Assert.True(Shows("Canvas/StaffDetails/Designation: Nurse"));
        Assert.True(Shows("Canvas/StaffDetails/Skills: 3/5"));
        Assert.True(Shows("Canvas/StaffDetails/Dedication: 4/5"));
        Assert.True(Shows("Canvas/StaffDetails/Empathy: 2/5"));
        // A dedication of 4 out of 5 gives a bar fill of 0.8.
        Assert.Equal(0.8f, Details.dedication_bar.fillAmount);
        Assert.True(Shows("Canvas/StaffDetails/Department: Reception"));
        Assert.True(Shows("Canvas/StaffDetails/Coffees: 2"));

        // Each coffee adds 50 energy and uses one of the two coffees. The first one also restarts
        // the reception's timer and hides its alert. At 100 energy the coffee button becomes
        // non-interactable.
        Tap("Coffee");
        Assert.Equal(50, mia.Energy);
        Assert.Equal(1, Top.Coffees);
        Assert.False(Dept(1).IsStaffEnergyZero);
        Assert.True(Dept(1).StartTimer);
        Assert.False(Dept(1).alertIcon.GetComponent<Image>().enabled);
        Tap("Coffee");
        Assert.Equal(100, mia.Energy);
        Assert.Equal("'Coffee' is not interactable.", host.Tap("Coffee"));
        Tap("Drink");
        Assert.Equal(0, Top.EnergyDrinks);
        Assert.False(Details.drinkGetButton.interactable);
        // Seven seconds later the energy bar has filled up to 1.
        Wait(7);
        Assert.Equal(1, Details.energyBar.fillAmount);

        // Jesse is marked as busy on a task and given one drink; using it leaves none, so the
        // button turns off.
        Staff jesse = StaffMember(3);
        jesse.IsAssigned = jesse.isAssignedToTask = true;
        Top.EnergyDrinks = 1;
        SelectionManager._selectionManager.ShowStaffDetails(jesse);
        Tap("Drink");
        Assert.True(Shows("Canvas/StaffDetails/Drinks: 0"));
        Assert.False(Details.drinkGetButton.interactable);
    }

    [Theory]
    [InlineData(3, "On a task")]
    [InlineData(4, "Not Assigned")]
    public void StaffDetailsTellWhereStaffAre(int staffId, string where)
    {
        // Staff 3 is on a task, while staff 4 has never been placed anywhere.
        StaffMember(3).isAssignedToTask = true;
        SelectionManager._selectionManager.ShowStaffDetails(StaffMember(staffId));
        Assert.Equal(where, Details.currentDept_text.text);
    }

    [Fact]
    public void ClaimedXpLevelsUpAndUnlocksAStaffMember()
    {
        Wait(1);
        // 250 XP raises level 1 to level 3 with 50 XP left over, which the bar shows as 0.5, so
        // level 3 needs 100 XP. Anna unlocks at once.
        Top.AddXP(250);
        Assert.Equal(3, Top.LevelNo);
        Assert.Equal(50, Top.CurrentXP);
        Assert.True(StaffMember(2).IsActive);
        Assert.Equal(2, Top.StaffCount);
        // The new-staff popup for Anna appears only between 2.9 and 3.1 seconds later, and OK
        // opens her details.
        Wait(2.9f);
        Assert.False(Shows("Canvas/NewStaff/Popup/Name: Anna"));
        Wait(0.2f);
        Assert.Equal(0.5f, Top.level_bar.fillAmount, 3);
        Assert.True(Shows("Canvas/NewStaff/Popup/Name: Anna"));
        Assert.True(Shows("Canvas/NewStaff/Popup/Designation: Nurse"));
        Assert.True(Shows("Canvas/NewStaff/Popup/Picture [picture Anna]"));
        Tap("OK");
        Assert.True(Shows("Canvas/StaffDetails/Name: Anna"));
    }

    // Each call unlocks at most one, the first pending of Nurse 1, Doctor 5, Surgeon 12, Nurse 15, Doctor 18.
    [Theory]
    [InlineData(4, "Anna", "")]
    [InlineData(12, "Anna", "Tom", "Sara", "")]
    [InlineData(18, "Anna", "Tom", "Sara", "Jesse", "")]
    public void StaffUnlockFollowsTheLevelThresholds(int level, params string[] unlocked)
    {
        // At level 12 the first three calls unlock Anna, Tom and Sara, and the fourth, marked "",
        // unlocks nobody and leaves the count unchanged.
        Wait(1);
        Top.LevelNo = level;
        foreach (string name in unlocked)
        {
            int before = Top.StaffCount;
            Top.StaffUnlock();
            Assert.Equal(name == "" ? before : before + 1, Top.StaffCount);
            if (name != "")
                Assert.True(System.Array.Find(DataTypes._dataTypes.staff, s => s.StaffName == name).IsActive);
        }
    }

    [Fact]
    public void IncreaseHeartsCountsUpToTheNewTotal()
    {
        Wait(1);
        // The heart total goes from 10 to 15 straight away, while the text counts up and is
        // between 11 and 14 after 0.15 seconds.
        Top.IncreaseHearts(5);
        Assert.Equal(15, Top.Hearts);
        Wait(0.15f);
        Assert.InRange(int.Parse(Top.hearts_txt.text), 11, 14);
        // Cash paid meanwhile leaves the hearts count-up its own end.
        Top.IncreaseCash(100);
        Wait(0.5f);
        Assert.Equal("15", Top.hearts_txt.text);
    }

    [Fact]
    public void BuyCashTradesHeartsOnlyWhenThereAreEnough()
    {
        Wait(1);
        // 20 hearts are more than the 10 held, so nothing changes. 3 hearts buy 100 cash, leaving
        // 7 hearts and 600 cash, and the cash text reaches 600 within a second.
        Top.BuyCash(100, 20);
        Assert.Equal(500, Top.Cash);
        Top.BuyCash(100, 3);
        Assert.Equal(7, Top.Hearts);
        Assert.Equal(600, Top.Cash);
        Wait(1);
        Assert.Equal("600", Top.cash_txt.text);
    }

    [Fact]
    public void IncreaseLevelRaisesTheLevelShown()
    {
        // From level 1, raising by 2 shows Level 3.
        Top.IncreaseLevel(2);
        Assert.True(Shows("Canvas/TopBar/Level: Level 3"));
    }
}
