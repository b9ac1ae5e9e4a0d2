/*
 * Represents one staff card in the collection. On enable it looks up its Staff by staff_id and
 * shows it either unlocked with its energy or locked with its price. The card relies on its
 * children being ordered: 0 a lock overlay, 1 the price or energy text, 2 the get button. Clicking
 * the card opens the details view, and the get button asks SelectionManager to buy it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Staff_StaffCollection : MonoBehaviour
{
    public int staff_id;
    public int buyCost;
    private Text energy_text;
    private GameObject GetButton;

    public Staff _staffScript;

    void Start()
    {

    }

    private void OnEnable()
    {
        _staffScript = DataTypes._dataTypes.GetStaff(staff_id);
        energy_text = gameObject.transform.GetChild(1).GetComponent<Text>();
        if (_staffScript.IsActive)
        {
            UnlockStaff();
        }
        else
        {
            GetComponent<Button>().interactable = false;
            gameObject.transform.GetChild(1).gameObject.SetActive(true);
            // A cost of 0 is shown as Free instead of 0.
            if (buyCost != 0)
            {
                energy_text.text = buyCost.ToString();
            }
            else
            {
                energy_text.text = "Free";
            }
        }
    }

    public void GetStaff()
    {

        // Before the first staff purchase, only the card named Jesse can be bought; other get
        // buttons do nothing.
        if (StaffCollectionPopup.instance.isFirstStaffBought || gameObject.name == "Jesse")
        {

            SoundController._SC.ButtonTap();
            SelectionManager._selectionManager.BuyStaff(GetComponent<Staff_StaffCollection>());
        }
    }

    public void ClickStaff()
    {
        SoundController._SC.ButtonTap();
        SelectionManager._selectionManager.ShowStaffDetails(_staffScript);
    }

    public void UnlockStaff()
    {
        GetComponent<Button>().interactable = true;
        gameObject.transform.GetChild(0).gameObject.SetActive(false);
        energy_text.text = _staffScript.Energy + "/" + _staffScript.TotalEnergy;
        GetButton = gameObject.transform.GetChild(2).gameObject;
        GetButton.SetActive(false);
    }
}
