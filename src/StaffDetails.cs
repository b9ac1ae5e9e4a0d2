/*
 * Fills a staff detail panel each time it is enabled from SelectionManager's staffDetailedInfo. It
 * lets the player spend a coffee (+50 energy, capped at 100) or an energy drink (to 100) on that
 * member. Each purchase sets both Energy and timeLeftForZeroEnergy so Staff's per-frame
 * recalculation keeps the new value, re-arms the energy update for an assigned member, refreshes
 * the item counts and saves the game. The energy text pops and the bar grows in 0.01 steps up to
 * energyTo.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StaffDetails : MonoBehaviour
{
    public Image staffPicture;
    public Text name_text, energy_text, designation_text, currentDept_text;
    public Image energyBar;

    [Space(10f)]
    public Text skills_text;
    public Text dedication_text, empathy_text;
    public Image skill_bar, dedication_bar, empathy_bar;

    [Space(10f)]
    public Text coffeeCount_txt;
    public Text drinkCount_txt;

    [Space(10f)]
    public Button coffeeGetButton;
    public Button drinkGetButton;

    [Space(10f)]
    public GameObject staffCollection;

    private Staff current_staff;
    private float energyFrom, energyTo;

    void Start()
    {

    }

    private void OnEnable()
    {
        // SelectionManager must set staffDetailedInfo before this panel is enabled; the panel
        // reads it only here.
        current_staff = SelectionManager._selectionManager.staffDetailedInfo;
        staffPicture.sprite = current_staff.staffPicture_details;
        name_text.text = current_staff.StaffName;
        energy_text.text = current_staff.Energy + "/" + current_staff.TotalEnergy;
        energyBar.fillAmount = (current_staff.Energy / (float)current_staff.TotalEnergy);
        designation_text.text = current_staff.Designation;

        // Each stat is shown out of 5, so 3 skills fills 0.6 of its bar.
        skills_text.text = current_staff.skills + "/5";
        dedication_text.text = current_staff.dedication + "/5";
        empathy_text.text = current_staff.empathy + "/5";

        skill_bar.fillAmount = (float)current_staff.skills / 5;
        dedication_bar.fillAmount = (float)current_staff.dedication / 5;
        empathy_bar.fillAmount = (float)current_staff.empathy / 5;

        if (current_staff.isAssignedToTask)
        {
            currentDept_text.text = "On a task";
        }
        else if(current_staff.CurrDept != null)
        {
            currentDept_text.text = current_staff.CurrDept.DeptName;
        }
        else
        {
            currentDept_text.text = "Not Assigned";
        }

        SetGetEnergyDetails();        
    }

    public void SetGetEnergyDetails()
    {
        coffeeCount_txt.text = TopBar._topBar.Coffees.ToString();
        drinkCount_txt.text = TopBar._topBar.EnergyDrinks.ToString();

        // A button is disabled at zero stock so the matching purchase can't run.
        if (TopBar._topBar.Coffees == 0)
        {
            coffeeGetButton.interactable = false;
        }
        else
        {
            coffeeGetButton.interactable = true;
        } 

        if(TopBar._topBar.EnergyDrinks == 0)
        {
            drinkGetButton.interactable = false;
        }
        else
        {
            drinkGetButton.interactable = true;
        }
    }

    public void GetCoffeeEnergy()
    {
        SoundController._SC.PlayClaimReward();
        // Example: Energy 30 becomes 80, with energyTo 0.8 and the time left at 0.8 of the full
        // drain time; Energy 70 would pass 100, so it is capped at 100 with the full time.
        if (current_staff.Energy + 50 < 100)
        {
            current_staff.Energy += 50;
            energyTo = current_staff.Energy / 100;
            current_staff.timeLeftForZeroEnergy = current_staff.totalTimeForZeroEnergy * current_staff.Energy / 100;
        }
        else
        {
            current_staff.Energy = 100;
            energyTo = current_staff.Energy / 100;
            current_staff.timeLeftForZeroEnergy = current_staff.totalTimeForZeroEnergy;
        }

        StartCoroutine(EnergyIncreaseAnimation());

        // The coffee is consumed even when the member was already full.
        TopBar._topBar.Coffees--;

        energy_text.text = current_staff.Energy + "/" + current_staff.TotalEnergy;

        //CURR DEPT ALERT ICON BUGFIX.
        if (current_staff.IsAssigned)
        {
            // Resumes energy updates for an assigned staff member, and clears the department's
            // zero-energy alert for one who is not on a task.
            current_staff.isUpdateEnergy = true;
            if (!current_staff.isAssignedToTask)
            {
                current_staff.CurrDept.IsStaffEnergyZero = false;
                current_staff.CurrDept.alertIcon.GetComponent<Image>().enabled = false;
            }
        }

        SetGetEnergyDetails();
        DataManager._dataManager.SaveGame();
    }

    public void GetDrinkEnergy()
    {
        SoundController._SC.PlayClaimReward();
        // A drink always restores full energy and the full drain time, whatever the current value.
        current_staff.Energy = 100;
        energyTo = current_staff.Energy / 100;
        current_staff.timeLeftForZeroEnergy = current_staff.totalTimeForZeroEnergy;
        TopBar._topBar.EnergyDrinks--;
        // Shows only the number for now; the animation rewrites it as Energy/TotalEnergy 0.54
        // seconds later.
        energy_text.text = current_staff.Energy.ToString();

        StartCoroutine(EnergyIncreaseAnimation());

        //CURR DEPT ALERT ICON BUGFIX.
        if (current_staff.IsAssigned)
        {
            current_staff.isUpdateEnergy = true;
            if (!current_staff.isAssignedToTask)
            {
                current_staff.CurrDept.IsStaffEnergyZero = false;
                current_staff.CurrDept.alertIcon.GetComponent<Image>().enabled = false;
            }
        }
        SetGetEnergyDetails();

        DataManager._dataManager.SaveGame();

    }

    private IEnumerator EnergyIncreaseAnimation()
    {

        // Scales the energy text up to 2 over 0.25 seconds, back to 1 after 0.3 seconds, then
        // starts filling the bar.
        iTween.ScaleTo(energy_text.gameObject, iTween.Hash("scale", new Vector3(2, 2, 2), "time", 0.25f, "easetype", iTween.EaseType.easeInBack,
                                          "islocal", true));
        yield return new WaitForSeconds(0.3f);
        iTween.ScaleTo(energy_text.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack,
                                          "islocal", true));

        // Going from 0.3 to 0.8, the bar needs 50 ticks of 0.06 seconds, about 3 seconds.
        InvokeRepeating("IncreaseEnergyBar", 0.1f, 0.06f);
        yield return new WaitForSeconds(0.24f);
        energy_text.text = current_staff.Energy + "/" + current_staff.TotalEnergy;
    }

    private void IncreaseEnergyBar()
    {
        energyBar.fillAmount += 0.01f;
        if (energyBar.fillAmount >= energyTo)
        {
            // CancelInvoke with no name stops every pending Invoke on this component.
            CancelInvoke();
        }
    }

    public void Close()
    {
        SoundController._SC.CloseTap();
        gameObject.SetActive(false);
    }
}
