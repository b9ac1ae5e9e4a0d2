/*
 * Runs the tabbed staff-collection popup: each tab's sibling index selects the matching child of
 * staffTypes, and one tab highlight and one staff panel are active at a time. Until the first
 * staff member is bought, Start opens the nurse tab and pulses the tutorial's get button, and
 * Cancel refuses to close. isFirstStaffBought is saved and loaded as one XML element.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class StaffCollectionPopup : MonoBehaviour
{
    public GameObject staffTypes;
    public GameObject prevTab, prevStaffType;

    public static StaffCollectionPopup instance;

    [Header("Tutorial Gameobjects")]
    public GameObject nurse;
    public bool isFirstStaffBought;
    public GameObject jesseNurseGetButton;

    private void Awake()
    {
        // Static instance set in Awake so Staff_StaffCollection can read isFirstStaffBought
        // through it.
        instance = this;
    }
    private void Start()
    {
        if (!isFirstStaffBought)
        {
            Debug.Log("Staff Not Bought");
            OpenTheNurseTabForTutorial();
            // Pulses the get button by adding 0.15 to its local scale, repeating with loop type
            // loop.
            iTween.ScaleAdd(jesseNurseGetButton, iTween.Hash(
               "amount", new Vector3(0.15f, 0.15f, 0.15f),
               "time", 0.3f,
               "islocal", true,
               "looptype", iTween.LoopType.loop


                ));
        }
    }

    public void ClickTab(GameObject tab)
    {
        SoundController._SC.PlayTabTap();
        // Child 0 of a tab is its highlight. The previous tab's highlight is hidden and its button
        // re-enabled, while the new tab's button is disabled so it can't be clicked again.
        tab.transform.GetChild(0).gameObject.SetActive(true);
        if (prevTab != null)
        {
            prevTab.transform.GetChild(0).gameObject.SetActive(false);
            prevTab.GetComponent<Button>().interactable = true;
            prevTab = tab;
            prevTab.GetComponent<Button>().interactable = false;
            OpenStaffType(tab.transform.GetSiblingIndex());
        }
        else
        {
            prevTab = tab;
            OpenStaffType(tab.transform.GetSiblingIndex());
        }
    }

    void OpenStaffType(int index)
    {
        // Assumes staffTypes has a child at every tab's sibling index.
        GameObject nowType = staffTypes.transform.GetChild(index).gameObject;
        nowType.SetActive(true);
        if (prevStaffType != null)
        {
            prevStaffType.SetActive(false);
            prevStaffType = nowType;
        }
        else
        {
            prevStaffType = nowType;
        }
    }

    public void ClickStaff(int id)
    {
        Staff _staff = DataTypes._dataTypes.GetStaff(id);
        SelectionManager._selectionManager.ShowStaffDetails(_staff);
    }

    public void Cancel()
    {
        if (isFirstStaffBought)
        {
            SoundController._SC.CloseTap();
            gameObject.SetActive(false);
        }
    }

    public void OpenTheNurseTabForTutorial()
    {
        ClickTab(nurse);
    }

    #region XML Save Load
    public void SaveStaffCollection(XmlDocument d)
    {
        XmlElement FSB = d.CreateElement("IsFirstStaffBought");
        FSB.SetAttribute("isFirstStaffBought", isFirstStaffBought.ToString());
        d.DocumentElement.AppendChild(FSB);
    }

    public void LoadStaffCollection(XmlElement e)
    {
        isFirstStaffBought = bool.Parse(e.GetAttribute("isFirstStaffBought"));
    }
    #endregion
}
