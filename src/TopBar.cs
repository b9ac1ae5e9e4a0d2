/*
 * Keeps the player's XP, level, cash, staff and patient counts, hearts and consumable stock, with
 * setters that push most values straight to their texts. Gains store the final value at once and
 * then animate only the display: cash and hearts count up, icons pop, and the level bar fills in
 * 0.01 steps to fillValue. AddXP folds overflow XP into levels and then calls StaffUnlock, which
 * activates at most one locked staff member per call and announces it through SelectionManager.
 * Everything, including the unlock flags, is saved and loaded as attributes of one TopBar XML
 * element.
 */
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TopBar : MonoBehaviour
{

    #region Level Details
    [SerializeField, Space(10f)]
    private float currentXP;
    public float CurrentXP
    {
        get { return currentXP; }
        set { currentXP = value; }
    }
    [SerializeField]
    private int levelNo;
    public int LevelNo
    {
        get { return levelNo; }
        set
        {
            // Every level change refreshes the level label and bar from the current XP, so XP must
            // be set before the level for the bar to be right.
            levelNo = value;
            levelNo_txt.text = "Level " + levelNo.ToString();
            level_bar.fillAmount = currentXP / TARGET_TO_REACH_LEVEL;
        }
    }

    [SerializeField]
    private int cash;
    public int Cash
    {
        get { return cash; }
        set
        {
            cash = value;
            cash_txt.text = cash.ToString();
        }
    }

    [SerializeField]
    private int staffCount;
    public int StaffCount
    {
        get { return staffCount; }
        set
        {
            staffCount = value;
            staffCount_txt.text = staffCount.ToString();
        }
    }

    [SerializeField]
    private int patientCount;
    public int PatientCount
    {
        get { return patientCount; }
        set
        {
            patientCount = value;
            patientCount_txt.text = patientCount.ToString();
        }
    }

    [SerializeField]
    private int hearts;
    public int Hearts
    {
        get { return hearts; }
        set
        {
            hearts = value;
            hearts_txt.text = hearts.ToString();
        }
    }

    [SerializeField]
    private int coffees;
    public int Coffees
    {
        get { return coffees; }
        set
        {
            // Coffees and EnergyDrinks have no text of their own; StaffDetails reads them when it
            // refreshes.
            coffees = value;
        }
    }

    [SerializeField]
    private int energyDrinks;
    public int EnergyDrinks
    {
        get { return energyDrinks; }
        set
        {
            energyDrinks = value;
        }
    }


    #endregion

    #region UI
    [Header("UI")]
    public Image level_bar;
    public Text levelNo_txt;

    public Text cash_txt;
    public Text staffCount_txt;
    public Text patientCount_txt;
    public Text hearts_txt;


    [Space(10f)]
    public GameObject cashIcon;
    public GameObject heartIcon;
    #endregion

    #region Staff Unlock

    /// <summary>
    /// Each flag marks one level tier already granted, so StaffUnlock skips it afterwards.
    /// </summary>
    [Header("Staff Unlock")]
    public bool isNurse1_Unlocked;
    public bool isNurse2_Unlocked;
    public bool isDoctor1_Unlocked;
    public bool isDoctor2_Unlocked;
    public bool isSurgeon_Unlocked;

    #endregion

    //Singleton
    public static TopBar _topBar;

    //private variables
    int Now;
    /// <summary>
    /// Now and To hold the cash display's start and target for CashAnimation; HeartsNow and
    /// HeartsTo do the same for HeartAnimation.
    /// </summary>
    int To;
    int HeartsNow;
    int HeartsTo;
    /// <summary>
    /// XP needed per level; leftover XP carries into the next level in SetXpBar.
    /// </summary>
    private float TARGET_TO_REACH_LEVEL = 100f;
    private float fillValue;
    
    private void Awake()
    {
        _topBar = this;
    }

    /// <summary>
    /// The stored value jumps straight to the new total; only the displayed number counts up from
    /// HeartsNow to HeartsTo, one per tick.
    /// </summary>
    public void IncreaseHearts(int heartReward)
    {
        HeartsNow = Hearts;
        HeartsTo = Hearts + heartReward;
        Hearts = HeartsTo;
        StartCoroutine(IconAnimation(heartIcon));
        // The repeating tick stops only when HeartsNow equals HeartsTo, so it relies on a positive
        // reward.
        InvokeRepeating("HeartAnimation", 0.1f, 0.01f);
    }

    public void DecreaseHearts(int heartCost)
    {
        Hearts -= heartCost;
    }

    public void IncreaseCash(int cashReward)
    {
        // The stored Cash is final at once. CashAnimation counts the text up by 1 fifteen times
        // from the old value, then snaps to Cash, so 200 plus 50 shows 201 to 215 and then 250.
        Now = Cash;
        To = Cash + cashReward;
        Cash = To;
        StartCoroutine(IconAnimation(cashIcon));
        StartCoroutine(CashAnimation());
    }

    public void DecreaseCash(int cashCost)
    {
        Cash -= cashCost;
    }

    public void IncreasePatient(int patient)
    {
        PatientCount += patient;
    }

    public void IncreaseLevel(int levelReward)
    {
        LevelNo += levelReward;
    }

    public void SetXpBar()
    {
        float TARGET = TARGET_TO_REACH_LEVEL;
        fillValue = 0;
        if (CurrentXP < TARGET)
        {
            fillValue = currentXP / TARGET;
        }
        if (CurrentXP >= TARGET)
        {

            // Example: 250 XP gives 2 levels and leaves 50 XP, so fillValue is 0.5.
            int i = Mathf.FloorToInt(CurrentXP / TARGET);
            // The LevelNo setter briefly sets the bar from the unreduced XP (2.5, shown full); the
            // first LevelBarAnimation tick is already at or above fillValue and snaps it down.
            LevelNo += i;

            float extraValue = currentXP % TARGET;
            CurrentXP = extraValue;

            StartCoroutine(IconAnimation(levelNo_txt.gameObject));

            fillValue = CurrentXP / TARGET_TO_REACH_LEVEL;
        }
        // The bar grows by 0.01 every 0.05 seconds until it reaches fillValue, where it is
        // clamped.
        InvokeRepeating("LevelBarAnimation", 0.1f, 0.05f);
        StaffUnlock();
    }

    public void AddXP(int amount)
    {
        CurrentXP += amount;
        SetXpBar();
    }

    /// <summary>
    /// Does nothing when hearts are short; otherwise spends them and runs the same cash count-up as
    /// IncreaseCash.
    /// </summary>
    public void BuyCash(int cashReward, int heartCost)
    {
        if (Hearts >= heartCost)
        {
            Hearts -= heartCost;

            Now = Cash;
            To = Cash + cashReward;
            Cash = To;
            StartCoroutine(IconAnimation(cashIcon));
            StartCoroutine(CashAnimation());

            SoundController._SC.ButtonTap();
        }
    }
    
    public void StaffUnlock()
    {
        print("Staff Unlock");
        string Designation = "";
        // Tiers are checked in level order (1, 5, 12, 15, 18), and only the first ungranted one is
        // handled per call; a jump past several tiers grants the rest on later calls.
        if (LevelNo >= 1 && !isNurse1_Unlocked)
        {
            isNurse1_Unlocked = true;
            Designation = "Nurse";
        }
        else if(LevelNo >= 5 && !isDoctor1_Unlocked)
        {
            isDoctor1_Unlocked = true;
            Designation = "Doctor";
        }
        else if(levelNo >= 12 && !isSurgeon_Unlocked)
        {
            isSurgeon_Unlocked = true;
            Designation = "Surgeon";
        }
        else if(levelNo >= 15 && !isNurse2_Unlocked)
        {
            isNurse2_Unlocked = true;
            Designation = "Nurse";
        }
        else if(LevelNo >= 18 && !isDoctor2_Unlocked)
        {
            isDoctor2_Unlocked = true;
            Designation = "Doctor";
        }
        else
        {
            Designation = "None";
        }

        // None marks that no tier was due. The first inactive staff member with the tier's
        // designation is activated and announced, and the tier's flag stays set even if none is
        // found.
        if(Designation != "None")
        {
            print("STAFF Successfully Unlocked!");
            Staff[] allStaffs = DataTypes._dataTypes.staff;
            for (int i = 0; i < allStaffs.Length; i++)
            {
                if (allStaffs[i].Designation == Designation && allStaffs[i].IsActive == false)
                {
                    print("Staff Unlocked " + allStaffs[i]);
                    allStaffs[i].IsActive = true;
                    SelectionManager._selectionManager.NewStaffPopup(allStaffs[i]);
                    break;
                }
            }
        }
    }

    IEnumerator IconAnimation(GameObject icon)
    {
        iTween.ScaleTo(icon, iTween.Hash("scale", new Vector3(2, 2, 2), "time", 0.25f, "easetype", iTween.EaseType.easeInBack,
                                          "islocal", true));
        yield return new WaitForSeconds(0.3f);
        iTween.ScaleTo(icon, iTween.Hash("scale", Vector3.one, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack,
                                          "islocal", true));
    }

    IEnumerator CashAnimation()
    {
        
        // Always 15 steps of 0.05 seconds, about 0.75 seconds, whatever the reward.
        for (int i = 0; i < 15; i++)
        {
            Now++;
            cash_txt.text = Now.ToString();
            yield return new WaitForSeconds(0.05f);
        }
        cash_txt.text = Cash.ToString();
    }

    void HeartAnimation()
    {
        HeartsNow++;
        hearts_txt.text = HeartsNow.ToString();
        if (HeartsNow == HeartsTo)
        {
            CancelInvoke("HeartAnimation");
        }
    }

    private void LevelBarAnimation()
    {
        level_bar.fillAmount += 0.01f;
        if (level_bar.fillAmount >= fillValue)
        {
            level_bar.fillAmount = fillValue;
            CancelInvoke("LevelBarAnimation");
        }
    }

    #region XML Save Load

    public void SaveTopBar(XmlDocument d)
    {
        // Appends under the document's root element, which the caller must provide.
        XmlElement TopBar = d.CreateElement("TopBar");
        TopBar.SetAttribute("CurrentXP", CurrentXP.ToString());
        TopBar.SetAttribute("LevelNo", levelNo.ToString());
        TopBar.SetAttribute("Cash", Cash.ToString());
        TopBar.SetAttribute("StaffCount", StaffCount.ToString());
        TopBar.SetAttribute("PatientCount", PatientCount.ToString());
        TopBar.SetAttribute("Hearts", Hearts.ToString());

        TopBar.SetAttribute("Coffees", Coffees.ToString());
        TopBar.SetAttribute("EnergyDrinks", EnergyDrinks.ToString());

        TopBar.SetAttribute("IsNurse1UL", isNurse1_Unlocked.ToString());
        TopBar.SetAttribute("IsNurse2UL", isNurse2_Unlocked.ToString());
        TopBar.SetAttribute("IsDoc1UL", isDoctor1_Unlocked.ToString());
        TopBar.SetAttribute("IsDoc2UL", isDoctor2_Unlocked.ToString());
        TopBar.SetAttribute("IsSurUL", isSurgeon_Unlocked.ToString());
        d.DocumentElement.AppendChild(TopBar);
    }

    public void LoadTopBar(XmlElement e)
    {
        // CurrentXP is read before LevelNo so the LevelNo setter fills the bar from the loaded XP,
        // while the unlock flags are written straight to fields. Every attribute is required,
        // since Parse rejects the empty string a missing one yields.
        CurrentXP = float.Parse(e.GetAttribute("CurrentXP"));
        LevelNo = int.Parse(e.GetAttribute("LevelNo"));
        Cash = int.Parse(e.GetAttribute("Cash"));
        StaffCount = int.Parse(e.GetAttribute("StaffCount"));
        PatientCount = int.Parse(e.GetAttribute("PatientCount"));
        Hearts = int.Parse(e.GetAttribute("Hearts"));

        Coffees = int.Parse(e.GetAttribute("Coffees"));
        EnergyDrinks = int.Parse(e.GetAttribute("EnergyDrinks"));

        isNurse1_Unlocked = bool.Parse(e.GetAttribute("IsNurse1UL"));
        isNurse2_Unlocked = bool.Parse(e.GetAttribute("IsNurse2UL"));
        isDoctor1_Unlocked = bool.Parse(e.GetAttribute("IsDoc1UL"));
        isDoctor2_Unlocked = bool.Parse(e.GetAttribute("IsDoc2UL"));
        isSurgeon_Unlocked = bool.Parse(e.GetAttribute("IsSurUL"));
    }
    #endregion
}
