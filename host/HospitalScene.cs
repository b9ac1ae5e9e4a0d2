/*
 * Builds the Hospital scene as a graph of GameObjects: Build creates the manager objects, a root
 * Canvas with the HUD, the staff, four departments, task popups, inactive prefabs, panels and
 * tutorial pointers. It wires the components to each other through their fields and to Button
 * listeners. The helpers at the end make every piece: Make parents a new object, Picture adds an
 * Image, Label adds a Text, Btn adds an Image plus a Button, Panel makes an inactive Image, and
 * Set writes a field by reflection. Build's order matters because later steps read objects made
 * earlier, such as the staff array, the AssignStaffIcon and the Reception's first holder.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scene "Hospital", built in code: every object, reference and value that the Unity scene
/// would hold, set as the inspector sets them (serialized fields, without running setters that
/// reach other scripts). Art is blank placeholder Sprites, named where the player must tell them
/// apart; sounds are blank AudioClips.
/// </summary>
public static class HospitalScene
{
    /// <summary>
    /// Key under which Host registers Build with SceneManager and loads the scene at start-up;
    /// Host's notice about a scene that isn't registered also names it as the way back.
    /// </summary>
    public const string Name = "Hospital";

    /// <summary>
    /// Creates objects in call order, and locals such as staff, assignIcon, reception and
    /// collectionPopup are handed to later helpers, so a step that reads one must stay after the
    /// step that makes it.
    /// </summary>
    public static void Build()
    {
        // Managers: TimeController first, so that it updates before the others.
        Make("TimeController").AddComponent<TimeController>();
        SoundController sound = BuildSound();
        GameObject camera = Make("Main Camera");
        camera.transform.position = new Vector3(0, 0, 25);
        camera.AddComponent<IsCameraPanning>();
        DataTypes dataTypes = Make("DataTypes").AddComponent<DataTypes>();
        SelectionManager selection = Make("SelectionManager").AddComponent<SelectionManager>();
        // SelectionManager and Tutorial both receive this same camera object.
        selection.myCamera = camera;
        Fade fade = Make("Fade").AddComponent<Fade>();
        Tutorial tutorial = Make("Tutorial").AddComponent<Tutorial>();
        tutorial.myCamera = camera;
        TaskManager taskManager = Make("TaskManager").AddComponent<TaskManager>();

        // The Canvas is a root object, made by Make with no parent; the HUD, popups, panels, fade
        // overlay and tutorial pointers all hang under it.
        Transform canvas = Make("Canvas").transform;
        TopBar topBar = BuildTopBar(canvas);

        // HUD icons
        Button taskIcon = Btn("TaskIcon", canvas, taskManager.OpenTaskBar);
        taskManager.taskCount_txt = Label("TaskCount", taskIcon.transform, "0");
        tutorial.taskIcon = taskIcon.gameObject;

        // Created without an action because the AssignStaffIcon whose method becomes the listener
        // can only be added once the button's GameObject exists; the same pattern recurs for every
        // button that carries its own script.
        Button assignButton = Btn("AssignStaffIcon", canvas, null);
        AssignStaffIcon assignIcon = assignButton.gameObject.AddComponent<AssignStaffIcon>();
        assignButton.onClick.AddListener(assignIcon.AssignStaffToDepartment);
        // The Pressed picture is a child of the button and starts inactive.
        assignIcon.pressed_sprite = Picture("Pressed", assignButton.transform).gameObject;
        assignIcon.pressed_sprite.SetActive(false);
        assignIcon.TaskIcon = taskIcon.gameObject;
        // DoctorIcon and StoreIcon sit directly under the Canvas, not under this button, and are
        // only referenced from the icon.
        assignIcon.DoctorIcon = Picture("DoctorIcon", canvas).gameObject;
        assignIcon.StoreIcon = Picture("StoreIcon", canvas).gameObject;
        taskManager._assignStaffIcon = assignIcon;
        tutorial.assignStaffIcon = assignButton.gameObject;

        Button collectionButton = Btn("StaffCollectionIcon", canvas, null);
        StaffCollection staffCollection = collectionButton.gameObject.AddComponent<StaffCollection>();
        collectionButton.onClick.AddListener(staffCollection.GoToStaffCollection);
        // staffIcon is the Image that Btn put on the button itself; ShowStaff and AddStaff are
        // child pictures of the button.
        staffCollection.staffIcon = collectionButton.GetComponent<Image>();
        staffCollection.showStaff = Picture("ShowStaff", collectionButton.transform);
        staffCollection.addStaff = Picture("AddStaff", collectionButton.transform);
        tutorial.staffCollectionIcon = collectionButton.gameObject;

        Button musicButton = Btn("MusicButton", canvas, null);
        SoundSettings soundSettings = musicButton.gameObject.AddComponent<SoundSettings>();
        // Named sprites, so the two music states are told apart by name on the host's screen.
        soundSettings.musicOnSprite = Art("Music On");
        soundSettings.musicOffSprite = Art("Music Off");
        musicButton.onClick.AddListener(soundSettings.MusicBtnClick);

        // Staff and departments
        Transform staffRoot = Make("Staff").transform;
        // Array order matters: staff[0], Mia and the only one created working, staffs the
        // Reception, and BuildStaffCollection picks each buy cost by this index. The three numbers
        // are skills, dedication and empathy.
        Staff[] staff = {
            MakeStaff(staffRoot, 1, "Mia", "Nurse", 3, 4, 2, true),
            MakeStaff(staffRoot, 2, "Anna", "Nurse", 2, 3, 4, false),
            MakeStaff(staffRoot, 3, "Jesse", "Nurse", 3, 3, 3, false),
            MakeStaff(staffRoot, 4, "Tom", "Doctor", 4, 5, 3, false),
            MakeStaff(staffRoot, 5, "Sara", "Surgeon", 5, 4, 5, false),
        };
        // Arguments after assignIcon are construction time, cycle time, cash reward, staff
        // capacity, speed-up cost and camera zoom position. For the Reception, 0, 30, 50, 3, 0
        // give ConstructionTimeLeft 0, TotalGeneralTime and GeneralTime 30, cashReward 50,
        // TotalStaffCapacity 3 and speedUpConstructionCost 0.
        Transform world = Make("Departments").transform;
        Department reception = MakeDepartment(world, 1, "Reception", staff, assignIcon, 0, 30, 50, 3, 0, new Vector2(5, -3));
        Department ward = MakeDepartment(world, 2, "Ward", staff, assignIcon, 120, 120, 0, 2, 5, new Vector2(-5, 4));
        Department clinic = MakeDepartment(world, 3, "Clinic", staff, assignIcon, 60, 45, 80, 2, 3, new Vector2(-13.5f, -3.5f));
        Department restRoom = MakeDepartment(world, 4, "Rest Room", staff, assignIcon, 90, 0, 0, 2, 4, new Vector2(12, 4));
        // Only the Ward gets a bed capacity; the same Ward is later handed to DeptUpgrade as
        // wardDept.
        ward.BedCapacity = 20;

        // The Reception is built and Mia works in its first holder.
        reception.IsActive = true;
        // isConstructed and staffID_H1 are written by field name through Set, so no property code
        // runs for them, while IsActive and CurrentStaff go through their properties.
        Set(reception, "isConstructed", true);
        // 1 is Mia's StaffID, matching the first holder that is filled below.
        Set(reception, "staffID_H1", 1);
        reception.CurrentStaff = 1;
        // GetChild(0) of currentStaffPanel is Holder1, the first holder MakeDeptHolder created
        // (holderNo 0).
        FillHolder(reception.currentStaffPanel.transform.GetChild(0).GetComponent<Dept_StaffHolder>(), staff[0]);
        // Mia's department link is written both ways, the currDeptID field by reflection and
        // CurrDept through its property, so both point at the Reception (DeptID 1).
        Set(staff[0], "currDeptID", 1);
        staff[0].CurrDept = reception;

        // Listed in DeptID order 1 to 4; dataTypes.staff is the same array instance that the
        // departments and the staff collection were built from.
        dataTypes.depts = new[] { reception, ward, clinic, restRoom };
        dataTypes.staff = staff;

        BuildTaskPopups(canvas, taskManager);
        BuildPrefabs(taskManager, dataTypes);
        // BuildPanels hands back the staff collection popup through out, and Build keeps it for
        // the DataManager at the end.
        BuildPanels(canvas, selection, ward, staff, out StaffCollectionPopup collectionPopup);

        // The fade overlay starts inactive and is reached only through Fade's fadeImage field.
        Image overlay = Picture("FadeOverlay", canvas);
        overlay.gameObject.SetActive(false);
        fade.fadeImage = overlay;

        // Needs taskManager because one tutorial button also calls
        // TaskManager.OpenRushAtReceptionTask.
        BuildTutorials(canvas, tutorial, taskManager);

        // DataManager last: its Start loads the save after every other Start.
        Make("DataManager").AddComponent<DataManager>().staffCollectionPopup = collectionPopup;
    }

    /// <summary>
    /// Puts three AudioSources on one object: effects has no clip, the two music sources get named
    /// blank clips, and the remaining clips are only stored in fields, not attached to a source.
    /// </summary>
    static SoundController BuildSound()
    {
        GameObject go = Make("SoundController");
        SoundController sound = go.AddComponent<SoundController>();
        sound.effects = go.AddComponent<AudioSource>();
        sound.bgMusic = go.AddComponent<AudioSource>();
        sound.bgMusic.clip = new AudioClip { name = "Background" };
        sound.mainMenuMusic = go.AddComponent<AudioSource>();
        sound.mainMenuMusic.clip = new AudioClip { name = "Main Menu" };
        sound.buttonTap = new AudioClip { name = "ButtonTap" };
        sound.closeTap = new AudioClip { name = "CloseTap" };
        sound.tabTap = new AudioClip { name = "TabTap" };
        sound.okTap = new AudioClip { name = "OkTap" };
        sound.cashScore = new AudioClip { name = "CashScore" };
        sound.claimReward = new AudioClip { name = "ClaimReward" };
        sound.unassignStaff = new AudioClip { name = "UnassignStaff" };
        return sound;
    }

    /// <summary>
    /// Cash and Hearts labels are children of their icons, so hiding an icon hides its count with
    /// it.
    /// </summary>
    static TopBar BuildTopBar(Transform canvas)
    {
        GameObject go = Make("TopBar", canvas);
        TopBar topBar = go.AddComponent<TopBar>();
        topBar.level_bar = Picture("LevelBar", go.transform);
        topBar.levelNo_txt = Label("Level", go.transform);
        topBar.cashIcon = Picture("CashIcon", go.transform).gameObject;
        topBar.cash_txt = Label("Cash", topBar.cashIcon.transform);
        topBar.staffCount_txt = Label("Staff", go.transform);
        topBar.patientCount_txt = Label("Patients", go.transform);
        topBar.heartIcon = Picture("HeartIcon", go.transform).gameObject;
        topBar.hearts_txt = Label("Hearts", topBar.heartIcon.transform);

        // Starting values: level 1 with 0 XP, 500 cash, 10 hearts, 2 coffees, 1 energy drink, no
        // patients, and a staff count of 1, matching Mia as the only staff member created working.
        topBar.CurrentXP = 0;
        topBar.LevelNo = 1;
        topBar.Cash = 500;
        topBar.Hearts = 10;
        topBar.Coffees = 2;
        topBar.EnergyDrinks = 1;
        topBar.StaffCount = 1;
        topBar.PatientCount = 0;
        return topBar;
    }

    /// <summary>
    /// Creates a staff object named after the person, at full energy, 100 of 100.
    /// </summary>
    static Staff MakeStaff(Transform staffRoot, int id, string name, string designation, int skills, int dedication, int empathy, bool working)
    {
        Staff s = Make(name, staffRoot).AddComponent<Staff>();
        s.StaffID = id;
        s.StaffName = name;
        s.Designation = designation;
        s.IsActive = working;
        s.TotalEnergy = 100;
        s.Energy = 100;
        s.skills = skills;
        s.dedication = dedication;
        s.empathy = empathy;
        // The chained assignment makes all four picture fields the same Sprite, named after the
        // person, so the host shows that name wherever the portrait appears.
        s.staffPicture_holder = s.staffPicture_collection = s.staffPicture_details = s.staffPicture_store = Art(name);
        // IsAssigned is set only for working staff; the others keep its default.
        if (working)
            s.IsAssigned = true;
        return s;
    }

    /// <summary>
    /// Builds one department with its general panel, timers, cash button, alert icon, three staff
    /// holders and one available-staff entry per staff member. Every department starts with Status
    /// "Not Built" and StaffType "Nurse"; Build changes the Reception afterwards.
    /// </summary>
    static Department MakeDepartment(Transform world, int id, string name, Staff[] staff, AssignStaffIcon assignIcon,
        float constructionTime, float cycle, int cash, int capacity, int speedUpCost, Vector2 zoom)
    {
        GameObject go = Make(name, world);
        Department dept = go.AddComponent<Department>();
        dept.DeptID = id;
        dept.DeptName = name;
        dept.Status = "Not Built";
        dept.StaffType = "Nurse";
        dept.ConstructionTimeLeft = constructionTime;
        dept.TotalGeneralTime = cycle;
        // GeneralTime starts equal to TotalGeneralTime, a full cycle.
        dept.GeneralTime = cycle;
        dept.cashReward = cash;
        dept.speedUpConstructionCost = speedUpCost;
        dept.cameraZoomPos = zoom;
        // Host's screen reports "door closed" for the department while this Door object is active.
        dept.deptDoor = Make("Door", go.transform);

        // The general panel sits two levels below the department.
        GameObject panel = Make("GeneralInformationPanel", Make("UI", go.transform).transform);
        panel.SetActive(false);
        DeptGeneralPanel general = panel.AddComponent<DeptGeneralPanel>();
        // The general panel's buttons call DeptGeneralPanel's own methods; Upgrade is created but
        // hidden.
        Btn("Cancel", panel.transform, general.cancel);
        Btn("Info", panel.transform, general.info);
        Btn("SpeedUp", panel.transform, general.speedup);
        Btn("Upgrade", panel.transform, general.upgrade).gameObject.SetActive(false);
        dept.GeneralInformationPanel = panel;

        // Host lists a Text only when its object is active and it is enabled with non-empty text,
        // so each timer label here stays off the screen until scripts show it.
        dept.constructionTimerText = Label("ConstructionTimer", go.transform);
        dept.constructionTimerText.gameObject.SetActive(false);
        dept.timerText = Label("Timer", go.transform);
        // timerText is both disabled and inactive, while taskTimer_txt is only disabled; either
        // one alone keeps a label off the host's screen.
        dept.timerText.enabled = false;
        dept.timerText.gameObject.SetActive(false);
        dept.taskTimer_txt = Label("TaskTimer", go.transform);
        dept.taskTimer_txt.enabled = false;

        dept.cashButton = Btn("CashButton", go.transform, dept.GetCashReward);
        // The TweenScale is added disabled, and the whole cash button starts inactive.
        dept.cashButton.gameObject.AddComponent<TweenScale>().enabled = false;
        dept.cashButton.gameObject.SetActive(false);

        // The lambda captures this dept, so each department's alert passes itself to the one
        // shared AssignStaffIcon.
        Button alert = Btn("AlertIcon", Make("Alert", go.transform).transform, () => assignIcon.TapAlertIcon(dept));
        // With its Image disabled and no children, the alert button has nothing drawn, so Host's
        // Tap reports it as hidden until the image is enabled.
        alert.GetComponent<Image>().enabled = false;
        dept.alertIcon = alert.gameObject;

        GameObject holders = Make("StaffPanel", go.transform);
        holders.SetActive(false);
        holders.AddComponent<Dept_StaffHolderParent>();
        // Always three holders, whatever the capacity: the Ward, Clinic and Rest Room have
        // capacity 2 but still get Holder1 to Holder3.
        for (int i = 0; i < 3; i++)
            MakeDeptHolder(holders.transform, i);
        dept.currentStaffPanel = holders;
        dept.TotalStaffCapacity = capacity;

        GameObject available = Make("AvailableStaff", go.transform);
        available.SetActive(false);
        // Every department gets an entry for each of the five staff, named after the person.
        foreach (Staff s in staff)
        {
            Button entry = Btn(s.StaffName, available.transform, null);
            Dept_AvailableStaffPanel choice = entry.gameObject.AddComponent<Dept_AvailableStaffPanel>();
            entry.onClick.AddListener(choice.AssignStaffToDept);
            choice.staff_ID = s.StaffID;
            // Compares the department's name parameter, so only the Rest Room's entries are marked
            // as break-room entries.
            choice.isBreakRoom = name == "Rest Room";
            // The portrait uses staffPicture_holder, the sprite named after the person.
            Picture("Portrait", entry.transform, s.staffPicture_holder);
            Transform info = Make("Info", entry.transform).transform;
            choice.energyText = Label("Energy", info);
            Picture("Bar", Make("BarBg", info).transform);
        }
        dept.availableStaffPanel = available;
        return dept;
    }

    /// <summary>
    /// Holder names run Holder1 to Holder3 for holderNo 0 to 2, which is how host targets such as
    /// "Clinic/Holder1" reach them.
    /// </summary>
    static void MakeDeptHolder(Transform panel, int holderNo)
    {
        Button button = Btn("Holder" + (holderNo + 1), panel, null);
        Dept_StaffHolder holder = button.gameObject.AddComponent<Dept_StaffHolder>();
        button.onClick.AddListener(holder.TapHolder);
        holder.HolderNo = holderNo;
        holder.assignedStaff_GO = HolderPortrait(button.transform);
        // BarBg is added after EnergyBg, so EnergyBg stays the portrait's first child, which
        // FillHolder relies on.
        Picture("Bar", Make("BarBg", holder.assignedStaff_GO.transform).transform);
    }

    // The frame, hidden while the holder is empty, around the portrait and its energy text.
    static Image HolderPortrait(Transform holder)
    {
        // The Frame starts inactive; FillHolder reaches it as the portrait's parent and activates
        // it.
        GameObject frame = Make("Frame", holder);
        frame.SetActive(false);
        Image portrait = Picture("Portrait", frame.transform);
        // The chain is Portrait, then EnergyBg, then Energy, so the Energy Text is the portrait's
        // first grandchild.
        Label("Energy", Make("EnergyBg", portrait.transform).transform);
        return portrait;
    }

    // What the inspector shows for a holder that a staff member already fills.
    static void FillHolder(Dept_StaffHolder holder, Staff staff)
    {
        // Marks the holder assigned, hides the holder's own empty-slot image, shows the person's
        // sprite in the activated frame, and writes energy "100/100" to match the 100 of 100 that
        // MakeStaff gave.
        holder.assignedStaff = staff;
        holder.IsAssigned = true;
        holder.GetComponent<Image>().enabled = false;
        holder.assignedStaff_GO.sprite = staff.staffPicture_holder;
        holder.assignedStaff_GO.transform.parent.gameObject.SetActive(true);
        // GetChild(0).GetChild(0) is EnergyBg, then Energy, the order HolderPortrait created them
        // in.
        holder.assignedStaff_GO.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "100/100";
    }

    /// <summary>
    /// Builds the task list popup, the task information popup, the assign-staff popup and the rush
    /// popup, and hands each one to TaskManager.
    /// </summary>
    static void BuildTaskPopups(Transform canvas, TaskManager taskManager)
    {
        taskManager.timeForNextTask = 600;

        GameObject list = Make("TaskPopup_1", canvas);
        // Both task popups share the same local position; only the list starts active.
        list.transform.localPosition = new Vector2(-245, 0);
        Make("TaskList", list.transform);
        taskManager.timerText = Label("NextTask", list.transform);
        Btn("Close", list.transform, taskManager.CloseTaskBar);
        taskManager.TaskPopup_1 = list;

        GameObject info = Make("TaskPopup_2", canvas);
        info.transform.localPosition = new Vector2(-245, 0);
        info.SetActive(false);
        taskManager.TaskPopup_2 = info;
        Transform t = info.transform;
        taskManager.taskName2_txt = Label("Name", t);
        taskManager.taskDesc_txt = Label("Description", t);
        // Both reward amounts are Text objects named Amount, told apart by their parent: host
        // targets are CashReward/Amount and XPReward/Amount.
        taskManager.cash_txt = Label("Amount", Picture("CashReward", t).transform);
        taskManager.level_txt = Label("Amount", Picture("XPReward", t).transform);
        Transform time = Make("TimeToComplete", t).transform;
        Label("Label", time, "Time to complete");
        taskManager.timeToComplete_txt = Label("Time", time);

        Transform deptRow = Make("DeptRequirement", t).transform;
        taskManager.dept_req_txt = Label("Department", deptRow);
        // Each requirement row gets a Status object holding hidden Tick and Cross pictures.
        taskManager.dept_status = TickCross(deptRow);
        Transform cashRow = Make("CashRequirement", t).transform;
        taskManager.cash_req_txt = Label("Cash", cashRow);
        taskManager.cash_status = TickCross(cashRow);
        // The staff row has no label, only its status and the three task holders.
        Transform staffRow = Make("StaffRequirement", t).transform;
        taskManager.staff_status = TickCross(staffRow);
        taskManager.AllStaffHolders = Make("Holders", staffRow);
        for (int i = 0; i < 3; i++)
            MakeTaskHolder(taskManager.AllStaffHolders.transform, i, taskManager);

        GameObject buttons = Make("TaskButton", t);
        // Start, Rush and Claim all start hidden; TaskManager holds only their parent, taskButton.
        Btn("Start", buttons.transform, taskManager.StartTask).gameObject.SetActive(false);
        Btn("Rush", buttons.transform, taskManager.OpenRushTaskPopup).gameObject.SetActive(false);
        Btn("Claim", buttons.transform, taskManager.ClaimTask).gameObject.SetActive(false);
        taskManager.taskButton = buttons;
        Btn("Close", t, taskManager.CloseTaskInformation);

        GameObject assign = Make("AssignStaffPopup", canvas);
        assign.SetActive(false);
        Label("Title", assign.transform, "Choose staff");
        Make("List", assign.transform);
        Label("Designation", assign.transform);
        Task_AssignStaffPopup assignPopup = assign.AddComponent<Task_AssignStaffPopup>();
        assignPopup.noStaffText = Label("NoStaff", assign.transform, "No free staff of this kind").gameObject;
        assignPopup.noStaffText.SetActive(false);
        // GetMoreStaff sits under the NoStaff text, so it is shown and hidden with that message.
        assignPopup.GetButton = Btn("GetMoreStaff", assignPopup.noStaffText.transform, assignPopup.GetMoreStaff).gameObject;
        taskManager.AssignStaffPopup = assign;
        taskManager._taskAssginStaff = assignPopup;

        GameObject rush = Make("RushPopup", canvas);
        rush.SetActive(false);
        RushTask rushTask = rush.AddComponent<RushTask>();
        Label("Label", rush.transform, "Finish the task now for hearts:");
        rushTask.rushCost_txt = Label("Cost", rush.transform);
        Btn("Rush", rush.transform, rushTask.Rush);
        Btn("Cancel", rush.transform, rushTask.Cancel);
        taskManager.rushTaskPopup = rush;
    }

    /// <summary>
    /// Pictures named tick and cross, so the host shows which status is visible.
    /// </summary>
    static GameObject TickCross(Transform row)
    {
        GameObject status = Make("Status", row);
        Picture("Tick", status.transform, Art("tick")).gameObject.SetActive(false);
        Picture("Cross", status.transform, Art("cross")).gameObject.SetActive(false);
        return status;
    }

    /// <summary>
    /// Unlike a department holder, the bar sits directly under the portrait, and an Options child
    /// holds Tick and Cross buttons.
    /// </summary>
    static void MakeTaskHolder(Transform holders, int holderNo, TaskManager taskManager)
    {
        Button button = Btn("Holder" + (holderNo + 1), holders, null);
        Task_CurrentStaff holder = button.gameObject.AddComponent<Task_CurrentStaff>();
        button.onClick.AddListener(holder.TapStaffHolder);
        holder.holderNo = holderNo;
        holder.assignedStaff_GO = HolderPortrait(button.transform);
        Picture("Bar", holder.assignedStaff_GO.transform);
        holder.holderOptions = Make("Options", button.transform);
        // Tick calls the same TapStaffHolder as the holder itself, Cross calls
        // TaskManager.UnassignStaffFromTask, and both start hidden.
        Btn("Tick", holder.holderOptions.transform, holder.TapStaffHolder).gameObject.SetActive(false);
        Btn("Cross", holder.holderOptions.transform, taskManager.UnassignStaffFromTask).gameObject.SetActive(false);
    }

    static void BuildPrefabs(TaskManager taskManager, DataTypes dataTypes)
    {
        // A prefab is kept under an inactive parent, so only its copies run.
        GameObject prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        // TheTask is the bare card kept for TaskManager; the templates below are separate cards
        // under the same inactive parent.
        taskManager.TheTask = MakeCard("TheTask", prefabs.transform).gameObject;
        taskManager.SurgerySprite = Art("Surgery");
        taskManager.assignementSprite = Art("Assignment");

        // The staffIcon prefab has Portrait, Energy and Bar children, and a tap on it calls
        // AssignStaffToTask.
        Button icon = Btn("staffIcon", prefabs.transform, null);
        Task_AvailableStaff available = icon.gameObject.AddComponent<Task_AvailableStaff>();
        icon.onClick.AddListener(available.AssignStaffToTask);
        Picture("Portrait", icon.transform);
        available.energyText = Label("Energy", icon.transform);
        available.enegyBar = Picture("Bar", icon.transform);
        taskManager.staffIcon = icon.gameObject;

        // Task arguments are id, type, name, description, required department ID (3 Clinic, 2
        // Ward, 4 Rest Room, 0 none), required designations, cash needed, time, cash reward, XP,
        // rush cost and scene name; only the Surgery task names a scene.
        dataTypes.TheTasks = new[] {
            Template(prefabs, 1, "Construct Department", "Build the Clinic", "Build a clinic to treat more patients.", 3, new string[0], 100, 60, 200, 100, 0, ""),
            Template(prefabs, 2, "Assign Staff", "Staff the Clinic", "Put a staff member to work in the Clinic.", 3, new string[0], 0, 0, 100, 50, 0, ""),
            Template(prefabs, 9, "Self Surgery", "Cure nausea", "A patient feels sick: a nurse in the Clinic can help.", 3, new[] { "Nurse" }, 0, 30, 150, 50, 2, ""),
            Template(prefabs, 4, "Construct Department", "Build the Ward", "Build a ward so patients can stay.", 2, new string[0], 300, 120, 300, 100, 0, ""),
            Template(prefabs, 5, "Assign Staff", "Staff the Ward", "Put a staff member to work in the Ward.", 2, new string[0], 0, 0, 100, 50, 0, ""),
            Template(prefabs, 6, "Construct Department", "Build the Rest Room", "Build a rest room where staff get their energy back.", 4, new string[0], 200, 90, 200, 100, 0, ""),
            Template(prefabs, 7, "Surgery", "Remove the appendix", "Operate on a patient in the operating room.", 0, new string[0], 50, 0, 400, 150, 0, "Surgery"),
        };
    }

    /// <summary>
    /// A task card is a button whose tap opens the task's information, with name and progress
    /// labels, a progress fill at 0 and a hidden highlight; its staff arrays start empty rather
    /// than null.
    /// </summary>
    static Task MakeCard(string name, Transform parent)
    {
        Button button = Btn(name, parent, null);
        Task task = button.gameObject.AddComponent<Task>();
        button.onClick.AddListener(task.OpenTaskInformation);
        task.taskName_txt = Label("Name", button.transform);
        task.progress_txt = Label("Progress", button.transform);
        task.progress_fill = Picture("Fill", button.transform);
        task.progress_fill.fillAmount = 0;
        task.highlighted = Picture("Highlight", button.transform).gameObject;
        task.highlighted.SetActive(false);
        task.StaffReqType = new string[0];
        task.StaffAssignedID = new int[0];
        return task;
    }

    /// <summary>
    /// Makes one task card under Prefabs and fills it; the returned objects become
    /// dataTypes.TheTasks.
    /// </summary>
    static GameObject Template(GameObject prefabs, int id, string type, string name, string description, int dept,
        string[] staff, int cashNeeded, float time, int cashReward, int xp, int rushCost, string scene)
    {
        Task task = MakeCard(name, prefabs.transform);
        task.taskID = id;
        task.taskName_txt.text = name;
        // The card's label is set directly and taskName is also written as a field, so both carry
        // the name.
        Set(task, "taskName", name);
        Set(task, "taskDesc", description);
        Set(task, "type", type);
        Set(task, "deptReq_ID", dept);
        Set(task, "sceneName", scene);
        task.StaffReqType = staff;
        // Staff needs follow from the designation array: "Cure nausea" with { "Nurse" } gets
        // StaffReqCount 1 and a one-slot StaffAssignedID, and an empty array gives 0 and an empty
        // slot array.
        task.StaffReqCount = staff.Length;
        task.StaffAssignedID = new int[staff.Length];
        task.CashReq = cashNeeded;
        // "Cure nausea", with time 30, takes time; "Staff the Clinic", with time 0, does not.
        task.isTakesTime = time > 0;
        task.totalTimeToComplete = time;
        task.CashReward = cashReward;
        task.LevelUpReward = xp;
        task.RushCost = rushCost;
        return task.gameObject;
    }

    /// <summary>
    /// Each Panel is an Image object that starts inactive; SelectionManager receives most of them.
    /// </summary>
    static void BuildPanels(Transform canvas, SelectionManager selection, Department ward, Staff[] staff, out StaffCollectionPopup collectionPopup)
    {
        GameObject detailsGo = Panel("DepartmentDetails", canvas);
        DepartmentDetails details = detailsGo.AddComponent<DepartmentDetails>();
        details.name_text = Label("Name", detailsGo.transform);
        details.status_text = Label("Status", detailsGo.transform);
        details.staff_text = Label("Staff", detailsGo.transform);
        details.patients_text = Label("Patients", detailsGo.transform);
        details.earnings_text = Label("Earnings", detailsGo.transform);
        Btn("Cancel", detailsGo.transform, details.CancelButton);
        selection.departmentDetails = detailsGo;

        GameObject upgradeGo = Panel("DeptUpgrade", canvas);
        DeptUpgrade upgrade = upgradeGo.AddComponent<DeptUpgrade>();
        upgrade.wardDept = ward;
        // The Ward upgrade is set to cost 100.
        upgrade.upgrade_cost = 100;
        upgrade.bed_from = Label("BedsFrom", upgradeGo.transform);
        upgrade.bed_to = Label("BedsTo", upgradeGo.transform);
        upgrade.time_from = Label("TimeFrom", upgradeGo.transform);
        upgrade.time_to = Label("TimeTo", upgradeGo.transform);
        Btn("Upgrade", upgradeGo.transform, upgrade.UpgradeButton);
        Btn("Close", upgradeGo.transform, upgrade.Close);
        selection.deptUpgrade = upgradeGo;

        GameObject holderDoneGo = Panel("DeptHolderDone", canvas);
        DeptHolderDone holderDone = holderDoneGo.AddComponent<DeptHolderDone>();
        Btn("Energy", holderDoneGo.transform, holderDone.energy);
        Btn("Cross", holderDoneGo.transform, holderDone.cross);
        // The only close here that is not a component method: the lambda deactivates the panel
        // itself.
        Btn("Close", holderDoneGo.transform, () => holderDoneGo.SetActive(false));
        selection.deptHolderDone = holderDoneGo;

        GameObject speedUp = Panel("SpeedUpPopup", canvas);
        Label("Label", speedUp.transform, "Finish the construction now for hearts:");
        selection.speedUpCost_txt = Label("Cost", speedUp.transform);
        Btn("Confirm", speedUp.transform, selection.ConfirmSpeedup);
        Btn("Cancel", speedUp.transform, selection.CancelSpeedup);
        selection.speedUpPopup = speedUp;

        // The same popup goes to SelectionManager, to StaffDetails and, through Build, to
        // DataManager.
        collectionPopup = BuildStaffCollection(canvas, staff);
        selection.staffCollectionPopup = collectionPopup.gameObject;

        GameObject staffGo = Panel("StaffDetails", canvas);
        StaffDetails staffDetails = staffGo.AddComponent<StaffDetails>();
        Transform s = staffGo.transform;
        staffDetails.staffPicture = Picture("Picture", s);
        staffDetails.name_text = Label("Name", s);
        staffDetails.designation_text = Label("Designation", s);
        staffDetails.currentDept_text = Label("Department", s);
        staffDetails.energy_text = Label("Energy", s);
        staffDetails.energyBar = Picture("EnergyBar", s);
        staffDetails.skills_text = Label("Skills", s);
        staffDetails.skill_bar = Picture("SkillsBar", s);
        staffDetails.dedication_text = Label("Dedication", s);
        staffDetails.dedication_bar = Picture("DedicationBar", s);
        staffDetails.empathy_text = Label("Empathy", s);
        staffDetails.empathy_bar = Picture("EmpathyBar", s);
        staffDetails.coffeeCount_txt = Label("Coffees", s);
        staffDetails.drinkCount_txt = Label("Drinks", s);
        staffDetails.coffeeGetButton = Btn("Coffee", s, staffDetails.GetCoffeeEnergy);
        staffDetails.drinkGetButton = Btn("Drink", s, staffDetails.GetDrinkEnergy);
        Btn("Close", s, staffDetails.Close);
        staffDetails.staffCollection = collectionPopup.gameObject;
        selection.staffDetails = staffGo;

        // NewStaff is an active holder object; its Popup child is the inactive panel.
        NewStaffPopup newStaff = Make("NewStaff", canvas).AddComponent<NewStaffPopup>();
        newStaff.popup = Panel("Popup", newStaff.transform);
        Label("Title", newStaff.popup.transform, "New staff member!");
        newStaff.name = Label("Name", newStaff.popup.transform);
        newStaff.designation = Label("Designation", newStaff.popup.transform);
        newStaff.picture = Picture("Picture", newStaff.popup.transform);
        Btn("OK", newStaff.popup.transform, newStaff.OK);
        selection.newStaffPopup = newStaff;
    }

    /// <summary>
    /// Builds one tab and one hidden list per designation; each list holds an entry for every staff
    /// member of that designation, in array order.
    /// </summary>
    static StaffCollectionPopup BuildStaffCollection(Transform canvas, Staff[] staff)
    {
        GameObject go = Panel("StaffCollectionPopup", canvas);
        StaffCollectionPopup popup = go.AddComponent<StaffCollectionPopup>();
        Transform tabs = Make("Tabs", go.transform).transform;
        popup.staffTypes = Make("Types", go.transform);
        string[] designations = { "Nurse", "Doctor", "Surgeon" };
        // Indexed by staff array position, not by position within a designation: Mia 0, Anna 150,
        // Jesse 0, Tom 300, Sara 600. It needs an entry for every staff member, or costs[i]
        // throws.
        int[] costs = { 0, 150, 0, 300, 600 };
        foreach (string designation in designations)
        {
            Button tab = Btn(designation, tabs, null);
            // tab is declared inside the loop, so each listener passes its own tab's GameObject.
            tab.onClick.AddListener(() => popup.ClickTab(tab.gameObject));
            Picture("Selected", tab.transform).gameObject.SetActive(false);
            Label("Label", tab.transform, designation + "s");
            // The list object takes the plural name, for example Nurses, the same text as the
            // tab's label.
            GameObject type = Make(designation + "s", popup.staffTypes.transform);
            type.SetActive(false);
            for (int i = 0; i < staff.Length; i++)
            {
                if (staff[i].Designation != designation)
                    continue;
                Button entryButton = Btn(staff[i].StaffName, type.transform, null);
                Staff_StaffCollection entry = entryButton.gameObject.AddComponent<Staff_StaffCollection>();
                entryButton.onClick.AddListener(entry.ClickStaff);
                entry.staff_id = staff[i].StaffID;
                entry.buyCost = costs[i];
                Picture("Lock", entryButton.transform);
                Label("Text", entryButton.transform);
                Button get = Btn("Get", entryButton.transform, entry.GetStaff);
                Label("Label", get.transform, "Get");
                Label("Name", entryButton.transform, staff[i].StaffName);
                Picture("Portrait", entryButton.transform, staff[i].staffPicture_collection);
                // The popup keeps Jesse's Get button and the Nurse tab as direct references.
                if (staff[i].StaffName == "Jesse")
                    popup.jesseNurseGetButton = get.gameObject;
            }
            if (designation == "Nurse")
                popup.nurse = tab.gameObject;
        }
        Btn("Cancel", go.transform, popup.Cancel);
        return popup;
    }

    /// <summary>
    /// Each tutorial is a hidden Pointer panel with a hint, and some get Close buttons bound to
    /// their Tutorial methods.
    /// </summary>
    static void BuildTutorials(Transform canvas, Tutorial tutorial, TaskManager taskManager)
    {
        tutorial.CollectCashFromDeptTut = Pointer(canvas, "CollectCashTut", "Tap the cash over the Reception to collect it");
        tutorial.taskIntroTut = Pointer(canvas, "TaskIntroTut", "Tap the task icon to see your tasks");
        tutorial.claimTaskTut = Pointer(canvas, "ClaimTaskTut", "The task is done: open it and claim the reward");
        tutorial.assignStaffTut = Pointer(canvas, "AssignStaffTut", "Tap the assign-staff icon to put staff to work");
        tutorial.AssignStaffForTaskTut = Pointer(canvas, "AssignStaffForTaskTut", "Get more staff from the staff collection");
        tutorial.staffCollectionTut = Pointer(canvas, "StaffCollectionTut", "Your staff live in the staff collection");
        Btn("Close", tutorial.staffCollectionTut.transform, tutorial.CloseStaffCollectionTut);
        tutorial.breakRoomTut = Pointer(canvas, "BreakRoomTut", "Tired staff get their energy back in the Rest Room");
        Btn("Close", tutorial.breakRoomTut.transform, tutorial.CloseBreakRoomTut);
        tutorial.departmentTaskTut = Pointer(canvas, "DepartmentTaskTut", "The Clinic is working on its task: rush it with hearts");
        Button rush = Btn("Rush", tutorial.departmentTaskTut.transform, tutorial.CloseDepartmentTaskTut);
        // The Rush button has two listeners, added in this order: close the tutorial, then
        // TaskManager.OpenRushAtReceptionTask.
        rush.onClick.AddListener(taskManager.OpenRushAtReceptionTask);
        Btn("Close", tutorial.departmentTaskTut.transform, tutorial.CloseDepartmentTaskTut);
    }

    /// <summary>
    /// A hidden panel holding one Hint label.
    /// </summary>
    static GameObject Pointer(Transform canvas, string name, string hint)
    {
        GameObject go = Panel(name, canvas);
        Label("Hint", go.transform, hint);
        return go;
    }

    #region Building blocks
    /// <summary>
    /// Without a parent the object stays at the scene root, where Host's Screen and Tap start their
    /// walks.
    /// </summary>
    static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    static GameObject Panel(string name, Transform parent)
    {
        // The panel is the Image's own object, made inactive.
        Image image = Picture(name, parent);
        image.gameObject.SetActive(false);
        return image.gameObject;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        // Empty text by default; Host lists and matches only non-empty texts.
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, Sprite sprite = null)
    {
        Image image = Make(name, parent).AddComponent<Image>();
        // Without a sprite the Image gets an unnamed blank one: it still counts as drawn for
        // tapping, but Host lists only pictures whose sprite has a name.
        image.sprite = sprite ?? Art("");
        return image;
    }

    static Button Btn(string name, Transform parent, UnityAction action)
    {
        // Every button is built on an enabled Image, which is what makes it drawn for Host's
        // CanSee.
        GameObject go = Picture(name, parent).gameObject;
        Button button = go.AddComponent<Button>();
        // A null action leaves onClick empty, for callers that add a listener after adding their
        // own script.
        if (action != null)
            button.onClick.AddListener(action);
        return button;
    }

    // A blank placeholder; the name is what the host shows of it.
    static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    // Sets a serialized field as the inspector does, without its property's setter.
    static void Set(object component, string field, object value)
    {
        // GetField searches the object's runtime type for an instance field, public or not; a name
        // it doesn't find makes GetField return null so that SetValue throws, and the value must
        // fit the field's type.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }
    #endregion
}
