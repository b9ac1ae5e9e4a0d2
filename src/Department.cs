/*
 * Holds one department's state and runs its per-frame countdowns. A construction countdown makes
 * the department active. A production cycle pays cash or adds a patient when it ends. A task
 * countdown marks its task done. Many property setters also update the attached UI (door, timer
 * text, cash button, alert icon, staff holders), so any property assignment, including those from
 * LoadDepartment, changes what is shown. Finished countdowns and cash collection call
 * DataManager.SaveGame. SaveDepartment and LoadDepartment convert the state to and from one XML
 * element. Behaviour branches on the names "Ward" and "Rest Room" and on department ID 1.
 */
using UnityEngine;
using System.Xml;
using UnityEngine.UI;

public class Department : MonoBehaviour {

    #region Department Info
    [SerializeField]
    private int deptID;

    public int DeptID
    {
        get
        {
            return deptID;
        }

        set
        {
            deptID = value;
        }
    }

    [SerializeField]
    private string deptName;

    public string DeptName
    {
        get
        {
            return deptName;
        }

        set
        {
            deptName = value;
        }
    }
    [SerializeField]
    private bool isActive;

    /// <summary>
    /// Setting true opens the department: it hides the door and child 2 of the general panel, and
    /// for the Ward it shows child 3. Setting false only stores the flag.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return isActive;
        }

        set
        {
            isActive = value;
            if (isActive)
            {
                deptDoor.SetActive(false);
                GeneralInformationPanel.transform.GetChild(2).gameObject.SetActive(false);
                if (DeptName == "Ward")
                {
                    GeneralInformationPanel.transform.GetChild(3).gameObject.SetActive(true);
                }

            }

        }

    }

    [SerializeField]
    private bool isConstructed;

    public bool IsConstructed
    {
        get
        {
           return isConstructed;
        }

        set
        {
            isConstructed = value;
        }

    }

    [SerializeField]
    private bool isConstructing;

    /// <summary>
    /// Setting true shows the construction text and sets the status. Setting false changes no UI,
    /// so the completion branch in Update hides the text itself.
    /// </summary>
    public bool IsConstructing
    {
        get
        {
            return isConstructing;
        }

        set
        {
            isConstructing = value;
            if (IsConstructing)
            {
                constructionTimerText.gameObject.SetActive(true);

                Status = "Under Construction";
            }

        }
    }

    [SerializeField]
    private string status;
    public string Status
    {
        get
        {
            return status;
        }

        set
        {
            status = value;
        }
    }
    public int speedUpConstructionCost;

    public GameObject deptDoor;

    #endregion
    #region Timer Information

    [Header("Timer Information")]
    [SerializeField]
    private float constructionTimeLeft;

    public float ConstructionTimeLeft
    {
        get
        {

           return constructionTimeLeft;
        }
        set
        {
            constructionTimeLeft = value;
        }
    }

    /// <summary>
    /// TotalGeneralTime is the length of one production cycle. GeneralTime is the time left in the
    /// current cycle, and it is refilled from TotalGeneralTime when it reaches zero.
    /// </summary>
    [SerializeField]
    private float totalGeneralTime;

    public float TotalGeneralTime
    {
        get
        {
            return totalGeneralTime;
        }

        set
        {
            totalGeneralTime = value;
        }
    }
    [SerializeField]
    private float generalTime;

    public float GeneralTime
    {
        get
        {
            return generalTime;
        }

        set
        {
            generalTime = value;
        }
    }
    [SerializeField]
    float taskTimer;
    public float TaskTimer
    {
        get
        {
            return taskTimer;
        }

        set
        {
            taskTimer = value;
        }
    }
    [SerializeField]
    private bool startTimer;

    /// <summary>
    /// Shows or hides timerText along with the flag. Update and RestartTimer write the startTimer
    /// field directly, so their changes leave the text as it is.
    /// </summary>
    public bool StartTimer
    {
        get
        {
            return startTimer;
        }

        set
        {
            startTimer = value;
            if (startTimer)
            {
                timerText.enabled = true;
                timerText.gameObject.SetActive(true);
            }
            else
            {
                timerText.enabled = false;
                timerText.gameObject.SetActive(false);
            }
        }
    }

    public Text taskTimer_txt;
    public Text timerText;
    public Text constructionTimerText;
    #endregion
    #region Cash
    [Space(10)]
    public Button cashButton;
    public int cashReward;

    [SerializeField]
    private int cashDue;

    /// <summary>
    /// Ward and Rest Room never show the cash button. For other departments, a positive amount
    /// shows the button, makes it tappable and starts its scale tween; zero or less hides it.
    /// </summary>
    public int CashDue
    {
        get
        {
            return cashDue;
        }

        set
        {
            cashDue = value;

            if (DeptName != "Ward" && DeptName != "Rest Room")
            {
                if (cashDue > 0)
                {
                    cashButton.gameObject.SetActive(true);
                    cashButton.interactable = true;

                    cashButton.transform.GetComponent<TweenScale>().enabled = true;
                }
                else
                {
                    cashButton.gameObject.SetActive(false);
                    cashButton.interactable = false;
                    cashButton.transform.GetComponent<TweenScale>().enabled = false;
                }
            }
        }


    }

    /// <summary>
    /// Checked for department ID 1 to decide whether to show or close the collect-cash tutorial. It
    /// is saved and loaded only for that department.
    /// </summary>
    public bool isCashCollectedFirstTime;
    public int XPDue;



    #endregion
    #region Staff Information
    [Header("Staff Information")]
    [SerializeField]
    private string staffType;
    public string StaffType
    {
        get
        {
            return staffType;
        }

        set
        {
            staffType = value;
        }

    }
    [SerializeField]
    private int totalStaffCapacity;
    public int TotalStaffCapacity
    {
        get
        {
            return totalStaffCapacity;
        }

        set
        {
            totalStaffCapacity = value;
            // Resizes the staff holders under currentStaffPanel to the new capacity.
            currentStaffPanel.GetComponent<Dept_StaffHolderParent>().SetHolders(TotalStaffCapacity);
        }

    }
    [SerializeField]
    private int currentStaff;
    /// <summary>
    /// Acts only on an active department. With staff present it starts the production timer, hides
    /// the alert and sets isStaffPresent. With zero or fewer it stops the timer, shows the alert
    /// and sets the status to lacking staff. An inactive department only stores the count.
    /// </summary>
    public int CurrentStaff
    {
        get
        {
            return currentStaff;
        }

        set
        {
            currentStaff = value;

            if (isActive)
            {
                if (currentStaff > 0)
                {
                    StartTimer = true;

                    timerText.GetComponent<Text>().enabled = true;
                    isStaffPresent = true;


                    alertIcon.GetComponent<Image>().enabled = false;
                    Status = "Active & looking good!";

                }
                else
                {
                    timerText.GetComponent<Text>().enabled = false;
                    StartTimer = false;
                    isStaffPresent = false;

                    alertIcon.GetComponent<Image>().enabled = true;
                    Status = "Lacking Staff";
                }
            }
        }
    }
    [SerializeField]
    private bool willAssignStaffFirstTime;

    public bool WillAssignStaffFirstTime
    {
        get
        {
            return willAssignStaffFirstTime;
        }

        set
        {
            willAssignStaffFirstTime = value;
        }
    }
    /// <summary>
    /// Each holder ID setter forwards its staff ID to holder slot 0, 1 or 2 of the current-staff
    /// panel. Dept_StaffHolder.AssignHolder treats ID 0 as an empty slot.
    /// </summary>
    [SerializeField]
    private int staffID_H1;
    public int StaffID_H1
    {
        get
        {
            return staffID_H1;
        }

        set
        {
            staffID_H1 = value;
            currentStaffPanel.GetComponent<Dept_StaffHolderParent>().AssignHolder(0, StaffID_H1);
        }

    }
    [SerializeField]
    private int staffID_H2;
    public int StaffID_H2
    {
        get
        {
            return staffID_H2;
        }

        set
        {
            staffID_H2 = value;
            currentStaffPanel.GetComponent<Dept_StaffHolderParent>().AssignHolder(1, StaffID_H2);
        }

    }
    [SerializeField]
    private int staffID_H3;
    public int StaffID_H3
    {
        get
        {
            return staffID_H3;
        }

        set
        {
            staffID_H3 = value;
            currentStaffPanel.GetComponent<Dept_StaffHolderParent>().AssignHolder(2, StaffID_H3);

        }

    }
    public bool isStaffPresent;

    [SerializeField]
    private bool isStaffEnergyZero;
    /// <summary>
    /// Zero energy pauses the production timer and restored energy resumes it. Both go through
    /// StartTimer, so the timer text follows.
    /// </summary>
    public bool IsStaffEnergyZero
    {
        get
        {
            return isStaffEnergyZero;
        }

        set
        {
            isStaffEnergyZero = value;

            if (IsStaffEnergyZero)
            {
                StartTimer = false;
            }
            else
            {
                StartTimer = true;
            }
        }
    }
    public GameObject alertIcon;
    #endregion
    #region Patient Information
    [Header("Patient Information")]
    [SerializeField]
    private int patientCount;
    public int PatientCount
    {
        get
        {
            return patientCount;
        }

        set
        {
            patientCount = value;
        }
    }

    [SerializeField]
    private int bedCapacity;
    public int BedCapacity
    {
        get
        {
            return bedCapacity;
        }

        set
        {
            bedCapacity = value;
        }
    }

    #endregion
    #region Task Information
    [Header("Task Information")]
    public int taskId;
    [SerializeField]
    private bool isTaskRunning;
    /// <summary>
    /// Only turning the task on changes UI. Update hides the task text when the countdown ends.
    /// </summary>
    public bool IsTaskRunning
    {
        get
        {
            return isTaskRunning;
        }

        set
        {
            isTaskRunning = value;
            if (isTaskRunning)
            {
                taskTimer_txt.enabled = true;
            }
        }
    }
    #endregion
    #region Assign Staff
    [Header("Assign Staff")]
    public GameObject currentStaffPanel;
    public GameObject availableStaffPanel;
    #endregion
    #region General Information
    [Header("General Information")]
    public GameObject GeneralInformationPanel;
    #endregion

    #region Model

    [Space(10)]
    public Vector2 cameraZoomPos;
    void Start() {


        // The collect-cash tutorial check runs one second after Start.
        Invoke("ShowCashCollectTut", 1);
    }
    void ShowCashCollectTut()
    {
        // Only department 1 shows this tutorial, and only while isCashCollectedFirstTime is false.
        if (deptID == 1 &&!isCashCollectedFirstTime)
        {
            Tutorial._instance.ShowCollectCashFromDeptTut();

        }
    }
    void OnEnable()
    {
        // Rebuilds the holders from the stored capacity each time the object is enabled.
        currentStaffPanel.GetComponent<Dept_StaffHolderParent>().SetHolders(TotalStaffCapacity);
    }

    private void OnMouseUpAsButton()
    {
        // Ignores clicks over UI or while the camera is panning. A department that is neither
        // active nor under construction ignores clicks entirely.
        if (!SelectionManager._selectionManager.IsPointerOverUIObject() && !IsCameraPanning._camPan.isPanning)
        {
            if (isActive)
            {
                // In assignment mode a click only moves the camera to this department. Otherwise
                // the department overlays are hidden and the general panel opens.
                if (SelectionManager._selectionManager.isAssignStaff)
                {
                    SelectionManager._selectionManager.ZoomOnDepartment(GetComponent<Department>());
                }
                else
                {
                    print("here");
                    DisableDeptUI();
                    SelectionManager._selectionManager.ShowDepartmentGeneralPanel(GetComponent<Department>(), GeneralInformationPanel);
                }
            }
            else if (IsConstructing)
            {
                DisableDeptUI();
                SelectionManager._selectionManager.ShowDepartmentGeneralPanel(GetComponent<Department>(), GeneralInformationPanel);
            }

        }

    }


    void Update() {

        // Dept Construction Timer
        float time = TimeController.deltaTime;
        TimeController.timeAfterLastRun = 0;
        // All three countdowns below subtract the same elapsed time read above.
        if (IsConstructing)
        {

            // The text shows whole seconds rounded up, so 4.2 seconds left is shown as 5 seconds.
            if (constructionTimeLeft > 0)
            {

                ConstructionTimeLeft -= time;
                constructionTimerText.text = "Ready in\n" + Numbers.SecToString(Mathf.CeilToInt(constructionTimeLeft));
            }
            else
            {

                // Completion writes isActive and isConstructed to their fields, so the IsActive
                // setter does not run; the door and panel children are therefore set here by hand.
                // IsConstructing goes through its setter, which does nothing when false.
                IsConstructing = false;

                constructionTimerText.gameObject.SetActive(false);
                isActive = true;
                isConstructed = true;

                deptDoor.SetActive(false);

                alertIcon.transform.parent.gameObject.SetActive(true);
                alertIcon.GetComponent<Image>().enabled = true;
                Status = "Lacking Staff";
                // Gives the construction task status 2, the same status the task countdown sets
                // when it ends.
                DataTypes._dataTypes.GetTask(taskId).ChangeStatus(2);
                GeneralInformationPanel.transform.GetChild(2).gameObject.SetActive(false);

                if (deptName == "Ward")
                {

                    GeneralInformationPanel.transform.GetChild(3).gameObject.SetActive(true);
                    Debug.Log("WARD CONSTRUCTION COMP");
                    TaskManager._taskManager.CloseTaskInformation();
                    TaskManager._taskManager.OpenTaskBar();

                }
                else if (DeptName == "Rest Room")
                {
                    Debug.Log("Break Room Construction Comp");
                    Tutorial._instance.ShowBreakRoomTut();
                }
                // Starts the production timer through the field, leaving timerText as it is. The
                // cycle still needs isStaffPresent, set by CurrentStaff, before it counts.
                startTimer = true;

                DataManager._dataManager.SaveGame();
            }
        }

        //Dept Timer
        if (startTimer && isStaffPresent)
        {
            // The Rest Room never counts down here; it only displays GeneralTime. Other
            // departments count down to zero and then start a new cycle.
            if (DeptName != "Rest Room")
            {
                timerText.gameObject.SetActive(true);
                if (GeneralTime > 0)
                {

                    GeneralTime -= time;
                    timerText.text = Numbers.SecToString(Mathf.CeilToInt(GeneralTime));
                }
                else
                {

                    // When a cycle ends, GeneralTime is refilled and RestartTimer pays out and
                    // restarts before the save. For example, with TotalGeneralTime 60 the reward
                    // arrives every 60 seconds of staffed time.
                    startTimer = false;
                    generalTime = TotalGeneralTime;

                    RestartTimer();
                    DataManager._dataManager.SaveGame();
                }
            }else
            {
                timerText.text = Numbers.SecToString(Mathf.CeilToInt(GeneralTime));
            }
        }


        //task timer
        if (isTaskRunning)
        {
            // When the task countdown ends, the text is hidden. With a non-zero taskId the flag is
            // cleared, the task gets status 2 and the game is saved. With taskId 0 the flag stays
            // set, so this branch runs again every frame.
            if (taskTimer > 0)
            {
                TaskTimer -= time;
                taskTimer_txt.text = Numbers.SecToString(Mathf.CeilToInt(TaskTimer));
            }
            else
            {
                taskTimer_txt.gameObject.SetActive(false);


                //Other Comps
                if (taskId != 0)
                {

                    isTaskRunning = false;
                    print(deptName + " Dept - Changing Status");
                    DataTypes._dataTypes.GetTask(taskId).ChangeStatus(2);
                    DataManager._dataManager.SaveGame();
                }
            }
        }
    }

    /// <summary>
    /// For departments other than Ward and Rest Room, adds cashReward to CashDue through its setter
    /// so the cash button appears; for example, 30 due plus a reward of 20 gives 50. The Ward
    /// instead adds one patient to the top bar. Both paths then refill GeneralTime and turn
    /// startTimer on.
    /// </summary>
    void RestartTimer()
    {

        print("Restart Timer");
        if (DeptName != "Ward" && DeptName != "Rest Room")
        {
            CashDue += cashReward;
            if (deptID == 1 && !isCashCollectedFirstTime)
            {
                Tutorial._instance.ShowCollectCashFromDeptTut();
            }
        }
        if (deptName == "Ward")
        {
            TopBar._topBar.IncreasePatient(1);
        }

        GeneralTime = TotalGeneralTime;
        startTimer = true;
    }

    /// <summary>
    /// Pays the whole CashDue into the top bar before zeroing it, and the CashDue setter then hides
    /// the button. XPDue is cleared without being paid here.
    /// </summary>
    public void GetCashReward()
    {
        SoundController._SC.CashScore();
        cashButton.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
        TopBar._topBar.IncreaseCash(CashDue);

        XPDue = 0;
        CashDue = 0;
        if (deptID == 1 && !isCashCollectedFirstTime)
        {
            Tutorial._instance.CloseCollectCashFromDept();
        }
        DataManager._dataManager.SaveGame();
    }


    /// <summary>
    /// Restores only the alert holder and construction text that DisableDeptUI hides. The staff
    /// panels and the general panel stay closed.
    /// </summary>
    public void EnableDeptUI()
    {
        alertIcon.transform.parent.gameObject.SetActive(true);
        constructionTimerText.enabled = true;
    }
    public void DisableDeptUI()
    {
        currentStaffPanel.SetActive(false);
        availableStaffPanel.SetActive(false);
        GeneralInformationPanel.SetActive(false   );
        alertIcon.transform.parent.gameObject.SetActive(false);
        constructionTimerText.enabled = false;
    }
    #endregion

    #region Save & Load
    /// <summary>
    /// Appends one Department element to the document root. BedCapacity is written only for the
    /// Ward and IsCashCollectedFirstTime only for department 1; LoadDepartment reads them under the
    /// same conditions.
    /// </summary>
    public void SaveDepartment(XmlDocument d)
    {
        XmlElement department = d.CreateElement("Department");
        department.SetAttribute("DeptID", DeptID.ToString());
        department.SetAttribute("IsActive", IsActive.ToString());
        department.SetAttribute("IsConstructing", IsConstructing.ToString());
        department.SetAttribute("ConstructionTimeLeft", ConstructionTimeLeft.ToString());
        department.SetAttribute("TotalGeneralTime", TotalGeneralTime.ToString());
        department.SetAttribute("CurrentGeneralTime", GeneralTime.ToString());

        department.SetAttribute("TaskTime", taskTimer.ToString());
        department.SetAttribute("StartTimer", StartTimer.ToString());

        department.SetAttribute("cashDue", CashDue.ToString());
        department.SetAttribute("XPDue", XPDue.ToString());
        department.SetAttribute("CurrentStaff", CurrentStaff.ToString());
        department.SetAttribute("StaffID_H1", staffID_H1.ToString());
        department.SetAttribute("StaffID_H2", staffID_H2.ToString());
        department.SetAttribute("StaffID_H3", staffID_H3.ToString());
        if (DeptName == "Ward")
        {
            department.SetAttribute("BedCapacity", BedCapacity.ToString());
        }
        department.SetAttribute("TaskID", taskId.ToString());
        department.SetAttribute("IsTaskRunning", isTaskRunning.ToString());

        if (deptID == 1)
        {
            department.SetAttribute("IsCashCollectedFirstTime", isCashCollectedFirstTime.ToString());
        }
        d.DocumentElement.AppendChild(department);
    }

    /// <summary>
    /// Assigns through the property setters, so loading also refreshes the UI, and the order
    /// matters. DeptID comes first so the department 1 check uses the loaded ID. IsActive comes
    /// before CurrentStaff because the staff setter acts only on an active department, and
    /// CurrentStaff can turn StartTimer back on after the saved value is applied. DeptName and
    /// TotalStaffCapacity are not read, so they keep their scene values.
    /// </summary>
    public void LoadDepartment(XmlElement e)
    {
        
        DeptID = int.Parse(e.GetAttribute("DeptID"));
        IsActive = bool.Parse(e.GetAttribute("IsActive"));
        IsConstructing = bool.Parse(e.GetAttribute("IsConstructing"));
            ConstructionTimeLeft = float.Parse(e.GetAttribute("ConstructionTimeLeft"));

        TotalGeneralTime = float.Parse(e.GetAttribute("TotalGeneralTime"));
        GeneralTime = float.Parse(e.GetAttribute("CurrentGeneralTime"));
        // TaskTime is optional; when it is absent, TaskTimer keeps its current value.
        if (e.HasAttribute("TaskTime"))
        {
            TaskTimer = float.Parse(e.GetAttribute("TaskTime"));
        }
        StartTimer = bool.Parse(e.GetAttribute("StartTimer"));
        CashDue = int.Parse(e.GetAttribute("cashDue"));
        XPDue = int.Parse(e.GetAttribute("XPDue"));
        CurrentStaff = int.Parse(e.GetAttribute("CurrentStaff"));
        StaffID_H1 = int.Parse(e.GetAttribute("StaffID_H1"));
        StaffID_H2 = int.Parse(e.GetAttribute("StaffID_H2"));
        StaffID_H3 = int.Parse(e.GetAttribute("StaffID_H3"));

        if (DeptName == "Ward")
        {
            BedCapacity = int.Parse(e.GetAttribute("BedCapacity"));
        }
        taskId = int.Parse(e.GetAttribute("TaskID"));
        IsTaskRunning = bool.Parse(e.GetAttribute("IsTaskRunning"));
        if (deptID == 1)
        {
            isCashCollectedFirstTime = bool.Parse(e.GetAttribute("IsCashCollectedFirstTime"));
        }
    }
    #endregion
}
