/*
 * Upgrade popup for the ward in wardDept. Each upgrade adds 10 beds and shortens the production
 * cycle by 30 seconds, for twice upgrade_cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeptUpgrade : MonoBehaviour {

    public Text bed_from, bed_to, time_from, time_to;
    public int upgrade_cost;
    public Department wardDept;
    void Start () {
		
	}
	
	void OnEnable () {
        Department _dept = SelectionManager._selectionManager.Dept;
        // Previews the upgrade on enable; for example, 20 beds and a 120-second cycle preview as
        // 30 beds and 90 seconds.
        bed_from.text = wardDept.BedCapacity.ToString();
        bed_to.text = (wardDept.BedCapacity + 10).ToString();

        time_from.text = Numbers.SecToString(Mathf.CeilToInt(wardDept.TotalGeneralTime));
        time_to.text = Numbers.SecToString(Mathf.CeilToInt(wardDept.TotalGeneralTime - 30));
    }

    public void UpgradeButton()
    {
        // The new capacity is read back from the preview text, so the popup must have been enabled
        // first to fill it.
        wardDept.BedCapacity = int.Parse(bed_to.text);
        wardDept.TotalGeneralTime =  wardDept.TotalGeneralTime - 30;
        TopBar._topBar.DecreaseCash(upgrade_cost*2);
        DataManager._dataManager.SaveGame();
        gameObject.SetActive(false);
    }

    public void Close()
    {
        SoundController._SC.CloseTap();
        gameObject.SetActive(false);
    }
}
