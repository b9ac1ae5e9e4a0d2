/*
 * One staff slot on a task. AssignHolder fills it with a staff looked up by number, or empties it
 * and makes it pulse every few seconds to invite a tap. Before the selected task starts, tapping
 * an empty slot asks TaskManager for available staff, and tapping a filled slot toggles a pair of
 * tick and cross buttons that slide out beside it. Once hasTaskStarted is set, Update keeps the
 * staff's energy readout current.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Task_CurrentStaff : MonoBehaviour
{
    public int holderNo;

    public bool IsAssigned;

    public bool hasTaskStarted;

    public Staff assignedStaff;

    public Image assignedStaff_GO;
    public GameObject holderOptions;
    public bool isHolderClicked;


    private GameObject tick;
    private GameObject cross;
    private Text staffEnergyText;
    private Image staffEnergyBar;

	// Use this for initialization
	void Start () {
	    // Tick and cross must be the first and second children of holderOptions.
	    tick = holderOptions.transform.GetChild(0).gameObject;
        cross = holderOptions.transform.GetChild(1).gameObject;

	  
        staffEnergyText = assignedStaff_GO.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>();
        staffEnergyBar = assignedStaff_GO.transform.GetChild(1).GetComponent<Image>();
	}

    private void OnDisable()
    {
        // Stops the repeating pulse while hidden; it restarts only on the next AssignHolder(0).
        CancelInvoke();
    }

    public void AssignHolder(int staff_no)
    {
        // Staff number 0 means an empty slot.
        if (staff_no != 0)
        {
            CancelInvoke("StaffHolderPop");

            assignedStaff = DataTypes._dataTypes.GetStaff(staff_no);
            IsAssigned = true;
            GetComponent<Image>().enabled = false;
            assignedStaff_GO.enabled = true;
            assignedStaff_GO.sprite = assignedStaff.staffPicture_holder;
            assignedStaff_GO.SetNativeSize();
            assignedStaff_GO.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            IsAssigned = false;
            if (assignedStaff != null)
            {
                assignedStaff = null;
            }
            GetComponent<Image>().enabled = true;
            assignedStaff_GO.sprite = null;
            assignedStaff_GO.enabled = false;
            assignedStaff_GO.transform.parent.gameObject.SetActive(false);

            // First pulse after 1 s, then one every 3 s, until a staff is assigned or the object
            // is disabled.
            InvokeRepeating("StaffHolderPop", 1, 3);
        }

    }

    public void TapStaffHolder()
    {
        // Taps are ignored unless the selected task has status 0, not started.
        if (TaskManager._taskManager.SelectedTask.Status == 0)
        {
            if (IsAssigned == false)
            {
                CancelInvoke("StaffHolderPop");
                TaskManager._taskManager.TapHolder(gameObject);
                TaskManager._taskManager.ShowAvailableStaff();
            }
            else
            {
                // isHolderClicked flips as soon as each coroutine starts, so the next tap takes
                // the other branch.
                if (!isHolderClicked)
                {
                    TaskManager._taskManager.MoveHoldersAway();
                    TaskManager._taskManager.DisableHolderButtons();
                    TaskManager._taskManager.TapHolder(gameObject);
                    StartCoroutine(EnableButtons());

                }
                else
                {
                    TaskManager._taskManager.MoveHoldersBack();
                    TaskManager._taskManager.TapHolder(gameObject);
                    StartCoroutine(DisableButtons());
                }
            }
        }
    }

    IEnumerator EnableButtons()
    {
        isHolderClicked = true;
        // Tick slides to local x -60 and cross to 60 over 0.3 s, and both appear 0.1 s in, while
        // still moving.
        iTween.MoveTo(tick, iTween.Hash("x", -60, "time", 0.3f, "islocal", true));
        iTween.MoveTo(cross, iTween.Hash("x", 60, "time", 0.3f, "islocal", true));

        yield return new WaitForSeconds(0.1f);
        tick.SetActive(true);
        cross.SetActive(true);
    }

    IEnumerator DisableButtons()
    {
        Debug.Log("Disbaling Buttons");
        isHolderClicked = false;
        iTween.MoveTo(tick, iTween.Hash("x", 0, "time", 0.3f, "islocal", true));
        iTween.MoveTo(cross, iTween.Hash("x", 0, "time", 0.3f, "islocal", true));

        yield return new WaitForSeconds(0.1f);
        tick.SetActive(false);
        cross.SetActive(false);

    }

    private void Update()
    {
        if (hasTaskStarted)
        {
            // Needs assignedStaff set whenever hasTaskStarted is true; the readout keeps its last
            // value once energy reaches 0.
            if (assignedStaff.Energy > 0)
            {
                staffEnergyText.text = assignedStaff.Energy + "/" + assignedStaff.TotalEnergy;
                staffEnergyBar.fillAmount = assignedStaff.Energy / assignedStaff.TotalEnergy;

                // Below a quarter of full energy the bar is recolored; otherwise its color is set
                // back to white.
                if (staffEnergyBar.fillAmount < 0.25f)
                {
                    staffEnergyBar.color = new Vector4(200, 0, 0, 255);
                }
                else
                {
                    staffEnergyBar.color = Vector4.one;
                }
            }
        }
    }

    public void StaffHolderPop()
    {       
            StartCoroutine(StafffHolderPop_E());       
    }

    IEnumerator StafffHolderPop_E()
    {
        // Two pulses, each up to 1.1 scale and back at 0.15 s per leg, for 0.6 s in all.
        for (int i = 0; i < 2; i++)
        {
            iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.15f, "islocal", true, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(0.15f);

            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.15f, "islocal", true, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(0.15f);
        }
    }
}
