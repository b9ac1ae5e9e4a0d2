/*
 * One staff slot on a department's current-staff panel. AssignHolder fills it with a staff
 * member's picture and energy, or, for ID 0, empties it and shows the holder's own image. Update
 * then keeps the energy text and bar in step every frame. An available, empty slot pulses to
 * invite a tap, and tapping an available slot passes it to SelectionManager. IsAvailable is never
 * changed in this class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Dept_StaffHolder : MonoBehaviour {

    [SerializeField]
    private int holderNo;

    public int HolderNo
    {
        get
        {
            return holderNo;
        }

        set
        {
            holderNo = value;
        }
    }

    [SerializeField]
    private bool isAvailable;

    public bool IsAvailable
    {
        get
        {
            return isAvailable;
        }

        set
        {
            isAvailable = value;
           

        }
    }

    [SerializeField]
    private bool isAssigned;

    public bool IsAssigned
    {
        get
        {
            return isAssigned;
        }

        set
        {
            isAssigned = value;
        }
    }
    [Header("Staff Information")]
    public Staff assignedStaff;
    public Image assignedStaff_GO;
    private Text staffEnergyText;
    private Image staffEnergyBar;
    public bool isChangeBarColor;

    void Start () {
        // The energy text and bar sit at fixed child positions under assignedStaff_GO.
        staffEnergyText = assignedStaff_GO.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>();
        staffEnergyBar = assignedStaff_GO.transform.GetChild(1).GetChild(0).GetComponent<Image>();
    }

    void OnEnable()
    {
        // The pulse starts one second after enabling and repeats every three seconds. It is
        // decided only here, so a slot whose state changes while enabled keeps its current pulse
        // choice until it is re-enabled.
        if(IsAvailable && !IsAssigned)
        {
            InvokeRepeating("StaffHolderPop", 1, 3f);
        }
    }
    void OnDisable()
    {
        // Clears the repeating pulse so the next OnEnable decides afresh instead of adding a
        // second repeat.
        CancelInvoke();
    }

    void StaffHolderPop()
    {
        StartCoroutine(StaffHolderPop_E());
    }

    IEnumerator StaffHolderPop_E()
    {
        // Two bumps of +0.15 then -0.15 local scale at 0.15 seconds each, so one pulse lasts 0.6
        // seconds and ends at the starting scale.
        int i = 0;
        while (i < 2)
        {

            iTween.ScaleAdd(gameObject, iTween.Hash("amount", new Vector3(0.15f, 0.15f, 0.15f), "time", 0.15f, "islocal", true, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(0.15f);

            iTween.ScaleAdd(gameObject, iTween.Hash("amount", new Vector3(-0.15f, -0.15f, -0.15f), "time", 0.15f, "islocal", true, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(0.15f);
            i++;
        }

   
    }

    public void AssignHolder(int staff_no)
    {
        if (staff_no != 0)
        {
            // staff_no is the staff ID that Department's StaffID_H setters forward.
            assignedStaff = DataTypes._dataTypes.GetStaff(staff_no); 
            IsAssigned = true;
            gameObject.GetComponent<Image>().enabled = false;
            assignedStaff_GO.sprite = assignedStaff.staffPicture_holder;
            assignedStaff_GO.SetNativeSize();
            assignedStaff_GO.transform.parent.gameObject.SetActive(true);
            // Resolved again here so filling the slot does not depend on Start having run.
            staffEnergyText = assignedStaff_GO.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>();
            staffEnergyBar = assignedStaff_GO.transform.GetChild(1).GetChild(0).GetComponent<Image>();

            staffEnergyText.text = assignedStaff.Energy + "/" + assignedStaff.TotalEnergy;
            staffEnergyBar.fillAmount = assignedStaff.Energy / assignedStaff.TotalEnergy;

            
            // Below a quarter full, the bar gets the low-energy colour; otherwise it is set to
            // white.
            if (staffEnergyBar.fillAmount < 0.25f)
            {
                staffEnergyBar.color = new Vector4(200, 0, 0, 255);
            }
            else
            {
                staffEnergyBar.color = Vector4.one;
            }

        }
        else
        {
            // ID 0 empties the slot: the holder's own image returns and the portrait's parent is
            // hidden.
            IsAssigned = false;
            assignedStaff = null;
            gameObject.GetComponent<Image>().enabled = true;
            assignedStaff_GO.sprite = null;
            assignedStaff_GO.gameObject.transform.parent.gameObject.SetActive(false);
        }
    }

    public void TapHolder()
    {
        // Unavailable slots ignore taps. A tap also stops the pulse while the holder stays
        // enabled.
        if (IsAvailable == true)
        {
           
            SoundController._SC.PlayTabTap();
            SelectionManager._selectionManager.TapDeptStaffHolder(gameObject);
            CancelInvoke();
        }
    }

    void Update()
    {
        // Refreshes only while assigned; AssignHolder sets assignedStaff whenever it sets the
        // flag.
        if (isAssigned)
        {
            if (assignedStaff.Energy < assignedStaff.TotalEnergy)
            {
                staffEnergyText.text = assignedStaff.Energy + "/" + assignedStaff.TotalEnergy;
                staffEnergyBar.fillAmount = assignedStaff.Energy / assignedStaff.TotalEnergy;
                if (staffEnergyBar.fillAmount < 0.25f)
                {
                    staffEnergyBar.color = new Vector4(200, 0, 0, 255);
                }
                else
                {
                    staffEnergyBar.color = Vector4.one;
                }
            }
            else
            {
                // At or above full energy, the text is capped at the total and the bar filled, and
                // its colour is left unchanged.
                staffEnergyText.text = assignedStaff.TotalEnergy + "/" + assignedStaff.TotalEnergy;
                staffEnergyBar.fillAmount = 1;
            }


        }
    }
}
