/*
 * Runs the task list and the task detail popup for a single scene-wide manager reached through the
 * static _taskManager. New tasks are cloned in catalogue order from DataTypes._dataTypes.TheTasks,
 * with at most four open at once. Update counts down timeForNextTask and then calls GenerateTask,
 * and the TaskCount setter re-arms that countdown through CheckIfCanCreateTaskAutomatically.
 * OpenTaskInformation fills the popup, sets the three requirement flags and then calls
 * SetTaskButton, which needs those flags already set. The assign, unassign, start, rush and claim
 * handlers change SelectedTask and then save, and SaveTaskManager and LoadTaskManager carry the
 * counters and tutorial flags through XML.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

public class TaskManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so whichever instance wakes last is the one every other script reaches.
	/// </summary>
	public static TaskManager _taskManager;

	public int currentTaskID;

	//Task Manger Vars
	public GameObject TaskPopup_1;
	public GameObject TaskPopup_2;
	public GameObject TheTask;

	/// <summary>
	/// Backing field for TaskCount; writes should go through the property so the counter text and
	/// the countdown stay in step.
	/// </summary>
	[SerializeField] private int taskCount;
	public Text taskCount_txt;

	[Header ("Task UI - Popup 2")]
	public Text taskName2_txt;
	public Text taskDesc_txt;
	[Space (10)]
	public Text cash_txt;
	public Text level_txt;

	[Space (10)]
	public Text dept_req_txt;
	public GameObject dept_status;

	[Space (10)]
	public Text cash_req_txt;
	public GameObject cash_status;

	[Space (10)]
	public GameObject staff_status;

	public GameObject AllStaffHolders;
	/// <summary>
	/// These three flags are recomputed by ChechCashReq, CheckStaffReq and CheckDeptReq (or forced
	/// true when a requirement does not apply) on every OpenTaskInformation, and
	/// ButtonInteractability enables the start button only when all three are true.
	/// </summary>
	bool isDeptReqOkay;
	bool isStaffReqOkay;
	bool isCashReqOkay;

	//Time to complete
	[Space (10)]
	public Text timeToComplete_txt;

	[Space (10)]
	public GameObject taskButton;

	[Space (10)]
	public Sprite assignementSprite;
	public Sprite SurgerySprite;

	//Assign staff popup
	[Header ("Assign Staff Popup")]
	public GameObject AssignStaffPopup;
	public GameObject staffIcon;
	public Task_AssignStaffPopup _taskAssginStaff;

	//RushTask
	public GameObject rushTaskPopup;

	//random tasks
	public int totalTasks;
	/// <summary>
	/// Seconds left until Update asks for the next task. It is reset to 600 each time the countdown
	/// fires, and it is saved, so a reload resumes from the stored value.
	/// </summary>
	public float timeForNextTask;
	/// <summary>
	/// Index in TheTasks of the next task GenerateTask will clone, so tasks always appear in
	/// catalogue order and each appears only once.
	/// </summary>
	public int currTaskIndex;

	/// <summary>
	/// Gates the countdown in Update. It is turned on only by CheckIfCanCreateTaskAutomatically and
	/// turned off at four open tasks, when the countdown fires, or when the catalogue is used up.
	/// </summary>
	public bool canCreateTasks;

	public Text timerText;

	[Header ("TUTORIALS")]
	public bool isTutorial_FIRSTTASK;
	public bool isTutorial_CLAIMTASK;
	public bool isTutorial_ASSIGNSTAFF;

	public bool isTutotial_DEPTTASK;
	public bool isTutotial_ASSIGNSTAFFTOTASK;


	public Task RushAtReceptionTask;

	[Header ("Helping Sripts")]
	public AssignStaffIcon _assignStaffIcon;

	public Task SelectedTask;
	/// <summary>
	/// The child of taskButton currently shown for SelectedTask. It is null until the first
	/// SetTaskButton call, which then falls back to child 0.
	/// </summary>
	GameObject activeButton;
	public GameObject currentStaffHolder;

	/// <summary>
	/// The setter refreshes the counter text and decides whether the countdown may run. For
	/// example, a claim that takes the count from 4 to 3 shows the timer again, and 0.1 s later
	/// CheckIfCanCreateTaskAutomatically restarts the countdown if every tutorial flag is set.
	/// </summary>
	public int TaskCount {
		get {
			return taskCount;
		}
		set {

			taskCount = value;
			taskCount_txt.text = taskCount.ToString ();

			if (taskCount >= 4) {
				canCreateTasks = false;
				timerText.enabled = false;
			} else {
				Invoke ("CheckIfCanCreateTaskAutomatically", 0.1f);
				timerText.enabled = true;
			}
		}
	}

	void Awake () {
		_taskManager = this;
	}

	/// <summary>
	/// The 0.11 s delay on SetNextTaskText places it after any 0.1 s
	/// CheckIfCanCreateTaskAutomatically that the TaskCount setter has just scheduled, for example
	/// while loading, so a used-up catalogue switches canCreateTasks back off.
	/// </summary>
	void Start () {

		totalTasks = DataTypes._dataTypes.TheTasks.Length;

		Invoke ("AppRunningForTheFirstTime", 2);

		Invoke ("SetNextTaskText", 0.11f);
	}

	/// <summary>
	/// The first time the app runs, the stored flag is set and one task is generated. Separately,
	/// once department 1 has paid out cash for the first time, the task icon tutorial is shown
	/// until the first task has been started.
	/// </summary>
	void AppRunningForTheFirstTime () {
		
		if (!MyUtils.GetBool (MyConstants.IS_FIRST_TIME_APP)) {

			//This is the first time the player has played teh game
			// show guide to generate tasks
			MyUtils.SetBool (MyConstants.IS_FIRST_TIME_APP, true);
			GenerateTask ();



		}

		if (!isTutorial_FIRSTTASK && DataTypes._dataTypes.GetDepartment (1).isCashCollectedFirstTime) {
			Tutorial._instance.ShowTaskIconTut ();
		}
	}

	/// <summary>
	/// Clones the TheTask template into the list container and moves it to the top of the list,
	/// returning the clone for the caller to fill.
	/// </summary>
	public GameObject InstantiateTask () {
		GameObject task;

		task = Instantiate (TheTask, TaskPopup_1.transform.GetChild(0));
		task.transform.localScale = Vector3.one;
		task.transform.SetAsFirstSibling ();

		return task;
	}

	/// <summary>
	/// Clones the given catalogue prefab into the list container and hands the prefab to the
	/// clone's Task.CreateTask. It then raises TaskCount through the property, which can stop the
	/// countdown at four tasks, and saves.
	/// </summary>
	public void CreateTask (GameObject incomingTask) {

		//TaskCount = 0,1,2,3,4
		print (incomingTask.name);
		GameObject task = Instantiate (incomingTask , TaskPopup_1.transform.GetChild (0));
		task.SetActive (true);
		task.transform.localScale = Vector3.one;

		task.GetComponent<Task> ().CreateTask (incomingTask);

		TaskCount++;

		DataManager._dataManager.SaveGame ();

	}

	/// <summary>
	/// Opening Task Information
	/// </summary>

	public void OpenTaskInformation (GameObject taskClicked) {

		SoundController._SC.PlayTabTap ();
		// This drops any pending TaskButtonPop repeat; other pending invokes, such as the next
		// GenerateTask, still run.
		CancelInvoke ("TaskButtonPop");



		//assign that to task
		Task task = taskClicked.GetComponent<Task> ();


		// Only the previously selected task's highlight is cleared here; reopening the same task
		// leaves its highlight as it is.
		if (SelectedTask != null && SelectedTask.gameObject != taskClicked) {
			SelectedTask.highlighted.SetActive (false);
		}



		//Opening task popup
		SelectedTask = task;
		TaskPopup_2.SetActive (true);

		iTween.MoveTo (TaskPopup_2, iTween.Hash (
			"x", 450,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutBack,
			"islocal", true));
		
			// Retracts the assign staff popup in case it was still open for a previously viewed
			// task.
			StartCoroutine (CloseAssignTaskPopup());
		taskName2_txt.text = task.TaskName;
		taskDesc_txt.text = task.TaskDesc;

		cash_txt.text = task.CashReward.ToString ();
		level_txt.text = task.LevelUpReward.ToString ();

		// ClaimRewardAnimation shrinks these reward boxes to zero, so they are restored before the
		// popup is reused.
		cash_txt.transform.parent.localScale = Vector3.one;
		level_txt.transform.parent.localScale = Vector3.one;

		timeToComplete_txt.text = Numbers.SecToString (Mathf.CeilToInt (task.totalTimeToComplete));

		//Disabling all the staff holders.
		foreach (Transform child in AllStaffHolders.transform) {
			child.gameObject.SetActive (false);
			child.GetComponent <Task_CurrentStaff> ().assignedStaff = null;
			child.GetComponent <Task_CurrentStaff> ().IsAssigned = false;
			child.GetComponent <Task_CurrentStaff> ().hasTaskStarted = false;
		}

		// Construct Department and Surgery tasks have no department requirement, so that row is
		// hidden and the flag is forced true.
		if (task.Type == "Construct Department" || task.Type == "Surgery") {
			dept_req_txt.transform.parent.gameObject.SetActive (false);
			isDeptReqOkay = true;
		} else {
			dept_req_txt.transform.parent.gameObject.SetActive (true);
			// CheckDeptReq reads SelectedTask.Status, so SelectedTask must already be set, as it
			// is above.
			CheckDeptReq (task.DeptReq_ID);
		}

		//Setting the task requirments
		if (task.StaffReqCount != 0) {
			//Is there staff requirment
			AllStaffHolders.transform.parent.gameObject.SetActive (true);
			CheckStaffReq (task);

			//activate required number of holders
			for (int i = 0; i < task.StaffReqCount; i++) {
				// AllStaffHolders needs at least StaffReqCount children; holder i serves
				// requirement slot i.
				AllStaffHolders.transform.GetChild (i).gameObject.SetActive (true);
			}

			//Assign already assigned staff
			for (int i = 0; i < task.StaffAssignedID.Length; i++) {
				AllStaffHolders.transform.GetChild (i).GetComponent <Task_CurrentStaff> ().AssignHolder(task.StaffAssignedID [i]);
				if (task.Status != 0){
					AllStaffHolders.transform.GetChild (i).GetComponent <Task_CurrentStaff> ().hasTaskStarted = true;
				}
			}
		} else {
			AllStaffHolders.transform.parent.gameObject.SetActive (false);
			isStaffReqOkay = true;
		}

		//SET CASH REQ
		if (task.CashReq != 0 && task.Status < 1) {
			cash_req_txt.transform.parent.gameObject.SetActive (true);
			cash_req_txt.text = task.CashReq.ToString ();

			ChechCashReq (task);
		} else {
			cash_req_txt.transform.parent.gameObject.SetActive (false);
			isCashReqOkay = true;
		}

		if (task.isTakesTime) {
			// Child 4 of the detail popup is the time section, shown only for tasks that take
			// time.
			TaskPopup_2.transform.GetChild (4).gameObject.SetActive (true);
		} else {
			TaskPopup_2.transform.GetChild (4).gameObject.SetActive (false);
		}

		// A holder picked while an earlier task was open is put back in place and its buttons
		// disabled, and the reference is dropped so it can't act on this task.
		if (currentStaffHolder != null) {
			if (currentStaffHolder.activeSelf) {
				MoveHoldersBack ();
				currentStaffHolder.GetComponent <Task_CurrentStaff> ().StartCoroutine ("DisableButtons");
			}
			currentStaffHolder = null;
		}

		// This must run after the requirement checks above, because ButtonInteractability reads
		// the flags they set.
		SetTaskButton ();
	}

	/// <summary>
	/// Cash_status child 0 is the met mark and child 1 the unmet mark. The test is inclusive, so
	/// Cash 500 against CashReq 500 counts as met.
	/// </summary>
	public void ChechCashReq (Task _taskScript) {

		if (TopBar._topBar.Cash >= _taskScript.CashReq) {
			isCashReqOkay = true;
			cash_status.transform.GetChild (0).gameObject.SetActive (true);
			cash_status.transform.GetChild (1).gameObject.SetActive (false);
		} else {
			cash_status.transform.GetChild (0).gameObject.SetActive (false);
			cash_status.transform.GetChild (1).gameObject.SetActive (true);
			isCashReqOkay = false;
		}

	}

	public void CheckStaffReq (Task _taskScript) {
		// The staff requirement is met only when the assigned count exactly equals the required
		// count, for example 2 of 2; 1 of 2 shows the unmet mark.
		if (_taskScript.CurrentAssignedStaff == _taskScript.StaffReqCount) {
			isStaffReqOkay = true;
			staff_status.transform.GetChild (0).gameObject.SetActive (true);
			staff_status.transform.GetChild (1).gameObject.SetActive (false);
		} else {
			staff_status.transform.GetChild (0).gameObject.SetActive (false);
			staff_status.transform.GetChild (1).gameObject.SetActive (true);
			isStaffReqOkay = false;
		}
	}

	public void CheckDeptReq (int id) {
			// Both status marks are hidden first, so exactly one of them is shown again below.
			foreach (Transform child in dept_status.transform) {
				child.gameObject.SetActive (false);
			}

		Department dept = DataTypes._dataTypes.GetDepartment (id);

			dept_req_txt.text = dept.DeptName;
			if (dept.IsActive) {
				// A task that has not started needs the department active and free of another
				// running task. A task that has already started counts as met even though the
				// department now shows a running task.
				if (SelectedTask.Status == 0) {
					if (!dept.IsTaskRunning) {
						dept_status.transform.GetChild (0).gameObject.SetActive (true);
						isDeptReqOkay = true;
					} else {
						dept_status.transform.GetChild (1).gameObject.SetActive (true);
						isDeptReqOkay = false;
					}

				} else {
					dept_status.transform.GetChild (0).gameObject.SetActive (true);
					isDeptReqOkay = true;
				}
			} else {
				dept_status.transform.GetChild (1).gameObject.SetActive (true);
				isDeptReqOkay = false;

			}






	}

	/// <summary>
	/// Picks which child of taskButton to show from SelectedTask.Type and Status. Status is 0
	/// before start, 1 while running and 2 once done; RushTask sets 2 directly. Child 2 at status 2
	/// is always interactable and pulses. Any Type not listed leaves activeButton unchanged, so the
	/// button shown before is shown again.
	/// </summary>
	public void SetTaskButton () {

		// Cancelling first keeps repeated calls from stacking several TaskButtonPop repeats.
		CancelInvoke ("TaskButtonPop");

		int status = SelectedTask.Status;



		//if active/started
		if (activeButton != null) {
			activeButton.SetActive (false);
		} else {
			activeButton = taskButton.transform.GetChild (0).gameObject;
		}

		//Setting the staff behind the popup
		if (SelectedTask != null) {
			
			if (SelectedTask.Type == "Construct Department") {
				
				if (status == 0) {
					activeButton = taskButton.transform.GetChild (0).gameObject;
					// For status 0 this interactable value is overridden right away by
					// ButtonInteractability.
					activeButton.GetComponent<Button> ().interactable = true;
					ButtonInteractability ();
					InvokeRepeating ("TaskButtonPop", 0.5f, 5);
				}	else	if (status == 1) {
					activeButton = taskButton.transform.GetChild (2).gameObject;
					activeButton.GetComponent<Button> ().interactable = false;
				}


				if (status == 2) {
					activeButton = taskButton.transform.GetChild (2).gameObject;
					activeButton.GetComponent<Button> ().interactable = true;
					InvokeRepeating ("TaskButtonPop", 0.5f, 5);
				}
			} else if (SelectedTask.Type == "Assign Staff") {
				// Assign Staff tasks keep the start button at both status 0 and status 1, so it
				// stays gated by the requirement flags while running.
				if (status == 0 || status == 1)  {
					activeButton = taskButton.transform.GetChild (0).gameObject;
					ButtonInteractability ();
				} else if (status == 2) {
					activeButton = taskButton.transform.GetChild (2).gameObject;
					activeButton.GetComponent<Button> ().interactable = true;
					InvokeRepeating ("TaskButtonPop", 0.5f, 5);

				}
			} else if (SelectedTask.Type == "Self Surgery") {
				
				if (status == 0) {
					activeButton = taskButton.transform.GetChild (0).gameObject;
					ButtonInteractability ();
				} else if (status == 1) {
					activeButton = taskButton.transform.GetChild (1).gameObject;
					activeButton.GetComponent<Button> ().interactable = true;
				} else if (status == 2) {
					activeButton = taskButton.transform.GetChild (2).gameObject;
					activeButton.GetComponent<Button> ().interactable = true;
					InvokeRepeating ("TaskButtonPop", 0.5f, 5);
				}
			} else if (SelectedTask.Type == "Surgery") {
				if (status == 0 || status == 1)  {
					activeButton = taskButton.transform.GetChild (0).gameObject;
					activeButton.GetComponent<Button> ().interactable = true;
					ButtonInteractability ();
				} else if (status == 2) {
					print ("success");
					activeButton = taskButton.transform.GetChild (2).gameObject;
					activeButton.GetComponent<Button> ().interactable = true;
					InvokeRepeating ("TaskButtonPop", 0.5f, 5);
				}
			}

			activeButton.SetActive (true);
		}
	}

	/// <summary>
	/// The pulse repeat is started only when the button is enabled, so a disabled button never
	/// pulses.
	/// </summary>
	void ButtonInteractability () {
		if (isDeptReqOkay && isStaffReqOkay && isCashReqOkay) {
			activeButton.GetComponent <Button> ().interactable = true;
			InvokeRepeating ("TaskButtonPop", 0.5f, 5);
		} else {
			activeButton.GetComponent <Button> ().interactable = false;
		}
	}

	void TaskButtonPop () {
		StartCoroutine (TaskButtonPop_E ());
	}

	/// <summary>
	/// Two grow-and-shrink pulses of 0.3 s each, about 0.6 s in total, repeated every 5 s by the
	/// InvokeRepeating calls in SetTaskButton.
	/// </summary>
	IEnumerator TaskButtonPop_E () {
		for (int i = 0; i < 2; i++) {
			iTween.ScaleTo (activeButton, iTween.Hash (
				"scale", new Vector3 (1.1f,1.1f,1.1f), "time", 0.15f,
				"islocal", true,
				"easetype", iTween.EaseType.linear));
			yield return new WaitForSeconds (0.15f);

			iTween.ScaleTo (activeButton, iTween.Hash (
				"scale", Vector3.one, "time", 0.15f,
				"islocal", true,
				"easetype", iTween.EaseType.linear));
			yield return new WaitForSeconds (0.15f);
		}
	}

	/// <summary>
	/// Assigning staff to task
	/// </summary>

	public void TapHolder (GameObject holder) {
		// ShowAvailableStaff, AssignStaffToTask and UnassignStaffFromTask all use
		// currentStaffHolder, so a holder must be tapped before any of them runs.
		currentStaffHolder = holder;
	}

	/// <summary>
	/// Only holders 0 and 2 move, out to x -100 and x 100; holder 1 stays where it is.
	/// MoveHoldersBack returns them to x -80 and x 80.
	/// </summary>
	public void MoveHoldersAway () {
		GameObject leftHolder = AllStaffHolders.transform.GetChild (0).gameObject;
		GameObject rightHolder = AllStaffHolders.transform.GetChild (2).gameObject;

		iTween.MoveTo (leftHolder, iTween.Hash (
			"x", -100f,
			"time", 0.3f,
			"islocal", true));
		iTween.MoveTo (rightHolder, iTween.Hash (
			"x", 100f,
			"time", 0.3f,
			"islocal", true));

	}

	public void MoveHoldersBack () {
		GameObject leftHolder = AllStaffHolders.transform.GetChild (0).gameObject;
		GameObject rightHolder = AllStaffHolders.transform.GetChild (2).gameObject;

		iTween.MoveTo (leftHolder, iTween.Hash (
			"x", -80f,
			"time", 0.3f,
			"islocal", true));
		iTween.MoveTo (rightHolder, iTween.Hash (
			"x", 80f,
			"time", 0.3f,
			"islocal", true));
	}

	public void DisableHolderButtons () {
		if (currentStaffHolder != null) {
			Debug.Log (currentStaffHolder.name);
			currentStaffHolder.GetComponent <Task_CurrentStaff> ().StartCoroutine ("DisableButtons");
		}
	}

	public void ShowAvailableStaff () {

		_taskAssginStaff.EnableNStaffText ();

		// The holder's position among its siblings picks which entry of StaffReqType this list is
		// filtered by.
		int holderNumber = currentStaffHolder.transform.GetSiblingIndex ();

		Staff[] tempStaffList = DataTypes._dataTypes.staff;

		// Deactivating and reactivating the popup before the tween restarts it even if it was
		// already open.
		AssignStaffPopup.SetActive (false);

		AssignStaffPopup.SetActive (true);
		iTween.MoveTo (AssignStaffPopup, iTween.Hash (
			"x", 810,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutBack,
			"islocal", true));


		Transform content_transform = AssignStaffPopup.transform.GetChild (1).transform;
		AssignStaffPopup.transform.GetChild (2).GetComponent <Text> ().text = SelectedTask.StaffReqType [holderNumber];

		// Destroy takes effect at the end of the frame, so the old icons are still children while
		// the new ones are added.
		foreach (Transform child in content_transform.transform) {
			Destroy (child.gameObject);
		}

		for (int i = 0; i < tempStaffList.Length; i++) {
			// Staff are listed only if they match the required designation, are active, are not
			// assigned, have at least 20 energy and are not already reserved (isThinkingForTask).
			// The no-staff text set at the start stays only if nothing matches.
			if (tempStaffList [i].Designation == (SelectedTask.StaffReqType [holderNumber]) 
				&& tempStaffList [i].IsActive 
				&& !tempStaffList [i].IsAssigned 
				&& tempStaffList[i].Energy >= 20 
				&& !tempStaffList[i].isThinkingForTask) {
				//Add Staff to the list

				_taskAssginStaff.DisableNoStaffText ();

				GameObject icon = Instantiate (staffIcon, content_transform);
				icon.transform.localScale = Vector3.one;

				icon.GetComponent <Task_AvailableStaff> ().SetStaff (tempStaffList [i]);
			}
		}
	}

	public void AssignStaffToTask (Staff staffToAssign) {

		Task_CurrentStaff holder = currentStaffHolder.GetComponent <Task_CurrentStaff> ();

		// Holder.assignedStaff is read right after this call, so AssignHolder must fill it from
		// the id.
		holder.AssignHolder (staffToAssign.StaffID);

		SelectedTask.StaffAssignedID [holder.holderNo] = staffToAssign.StaffID;

		SelectedTask.CurrentAssignedStaff += 1;
		// Setting isThinkingForTask reserves the staff member, which keeps them out of
		// ShowAvailableStaff lists until the task starts or they are unassigned.
		holder.assignedStaff.isThinkingForTask = true;
		holder.assignedStaff.isAssignedToTask = true;

		//Set State
		CheckStaffReq (SelectedTask);
		SetTaskButton ();
		DataManager._dataManager.SaveGame ();
		StartCoroutine (CloseAssignTaskPopup ());
	}

	public void UnassignStaffFromTask () {

		SoundController._SC.UnassignStaff ();

		DisableHolderButtons ();
		Task_CurrentStaff holder = currentStaffHolder.GetComponent <Task_CurrentStaff> ();

		MoveHoldersBack ();


		// The staff flags are cleared before AssignHolder(0), because after that call the holder
		// no longer points at this staff member.
		holder.assignedStaff.isThinkingForTask = false;
		holder.assignedStaff.isAssignedToTask = false;
		holder.AssignHolder (0);
		SelectedTask.StaffAssignedID [holder.holderNo] = 0;
		SelectedTask.CurrentAssignedStaff -= 1;
		CheckStaffReq (SelectedTask);
		SetTaskButton ();

		DataManager._dataManager.SaveGame ();
	}

	/// <summary>
	/// For each filled holder, locks the holder and turns the reservation into a full assignment.
	/// IsAssigned then keeps the staff member out of ShowAvailableStaff until ClaimTask frees them.
	/// </summary>
	public void ChangeStaffStatusToAssigned () {

		foreach (Transform child in AllStaffHolders.transform) {
			Task_CurrentStaff tCS = child.GetComponent <Task_CurrentStaff> ();

			if (tCS.IsAssigned) {
				print ("Assigning- " + tCS.assignedStaff.StaffName);
				tCS.hasTaskStarted = true;
				tCS.assignedStaff.IsAssigned = true;
				tCS.assignedStaff.isAssignedToTask = true;
				tCS.assignedStaff.isThinkingForTask = false;
			}
		}

	}

	/// <summary>
	/// Starting tasks
	/// </summary>

	public void StartTask () {

		CancelInvoke ("TaskButtonPop");
		// Task.StartTask changes the status, so the button is refreshed only after it.
		SelectedTask.StartTask ();
		SetTaskButton ();

		StartCoroutine (CloseTaskBar_E ());

		// Tutorial chain. The first start only sets FIRSTTASK. After the claim tutorial, starts
		// show the assign staff tutorial until its flag is set. Otherwise the first start of task
		// id 9 sets two flags, shows the department tutorial and generates the next task.
		if (!isTutorial_FIRSTTASK) {
			isTutorial_FIRSTTASK = true;
		}else if (isTutorial_CLAIMTASK && !isTutorial_ASSIGNSTAFF) {
			Tutorial._instance.ShowAssignStaffTut ();
		} else if (!isTutotial_DEPTTASK && SelectedTask.taskID == 9) {
			//First task that cures nausea
			isTutotial_DEPTTASK = true;
			isTutotial_ASSIGNSTAFFTOTASK = true;

			Tutorial._instance.Invoke ("ShowDepartmentTaskTut", 0.4f);

			GenerateTask ();
		}

		// The 1 s delayed call reads SelectedTask when it runs, not as it is now.
		if (SelectedTask.Type == "Assign Staff" && SelectedTask.taskID != 5) {
			Invoke ("OpenAssignStaffToDepartment", 1);
		}



		DataManager._dataManager.SaveGame ();
	}

	void OpenAssignStaffToDepartment () {
		_assignStaffIcon.AssignStaffToDepartment ();
		SelectionManager._selectionManager.ZoomOnDepartment (DataTypes._dataTypes.GetDepartment (SelectedTask.DeptReq_ID));
	}

	/// <summary>
	/// Task Rushing
	/// </summary>

	public void OpenRushTaskPopup () {
		rushTaskPopup.SetActive (true);
	}

	public void RushTask () {

		SoundController._SC.OkTap ();

		// With too few hearts nothing happens and the rush popup stays open.
		if (TopBar._topBar.Hearts >= SelectedTask.RushCost) {

			TopBar._topBar.DecreaseHearts (SelectedTask.RushCost);

			//finish the time
			SelectedTask.RequiredDept.TaskTimer = 0;

			//Change State
			SelectedTask.ChangeStatus (2);

			SetTaskButton ();

			rushTaskPopup.SetActive (false);

			DataManager._dataManager.SaveGame ();
		}
	}

	/// <summary>
	/// Claim Task
	/// </summary>

	public void ClaimTask () {

		print ("CLAIMING");


		CancelInvoke ("TaskButtonPop");
		SoundController._SC.PlayClaimReward ();

		//Add Reward
		TopBar._topBar.IncreaseCash (SelectedTask.CashReward);
		TopBar._topBar.AddXP (SelectedTask.LevelUpReward);

		//CommonStuff
		if (SelectedTask.DeptReq_ID != 0) {
			// Frees the department so CheckDeptReq will pass other tasks that need it.
			SelectedTask.RequiredDept.taskId = 0;
			SelectedTask.RequiredDept.IsTaskRunning = false;

		}

		print (SelectedTask.StaffReqCount);

		// Only the first StaffReqCount slots are released, each looked up by its stored staff id.
		for (int i = 0; i < SelectedTask.StaffReqCount; i++) {
			//Deassign Staff
			Staff staff = DataTypes._dataTypes.GetStaff (SelectedTask.StaffAssignedID [i]);
			staff.IsAssigned = false;
			staff.isAssignedToTask = false;
			print ("Deassigning- " + staff.name);

		}

		// Going through the property lowers the counter text and may re-arm the countdown.
		TaskCount -= 1;

		//TUTORIAL
		if (isTutorial_FIRSTTASK && !isTutorial_CLAIMTASK) {
			isTutorial_CLAIMTASK = true;
			GenerateTask ();
		}

		StartCoroutine (ClaimRewardAnimation ());
	}

	IEnumerator ClaimRewardAnimation () {
		iTween.ScaleTo (cash_txt.transform.parent.gameObject, iTween.Hash (
			"scale", Vector3.zero,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInBack,
			"islocal", true));
		yield return new WaitForSeconds (0.3f);
		iTween.ScaleTo (level_txt.transform.parent.gameObject, iTween.Hash (
			"scale", Vector3.zero,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInBack,
			"islocal", true));
		yield return new WaitForSeconds (0.5f);


		// StartCoroutine runs CloseTaskInformation_E up to its first yield at once, so the
		// highlight is cleared before DestroyImmediate. After that, Unity's null checks treat
		// SelectedTask as null.
		StartCoroutine (CloseTaskInformation_E ());

		DestroyImmediate (SelectedTask.gameObject);

		// The save happens only after the claimed task's object has been destroyed.
		DataManager._dataManager.SaveGame ();
	}


	/// <summary>
	/// Task Stuff 
	/// </summary>

	public void OpenTaskBar () {
		StartCoroutine (OpenTaskBar_E ());
	}

	IEnumerator OpenTaskBar_E () {

		SoundController._SC.ButtonTap ();

		// Slides the task list in to x 110.
		iTween.MoveTo (TaskPopup_1, iTween.Hash (
			"x", 110,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutBack,
			"islocal", true));

		if (!isTutorial_FIRSTTASK) {
			Tutorial._instance.CloseTastIconTut ();
		}

		if (isTutorial_FIRSTTASK && !isTutorial_CLAIMTASK) {
			if (DataTypes._dataTypes.GetDepartment (3).IsActive) {
				Tutorial._instance.ShowClaimTaskTut ();
			}
		}

		yield return new WaitForSeconds (0.2f);
	}

	public void CloseTaskBar () {
		// During the tutorial the list can't be closed by this handler; the CLAIMTASK and
		// ASSIGNSTAFFTOTASK flags must both be set first.
		if (isTutorial_CLAIMTASK && isTutotial_ASSIGNSTAFFTOTASK && isTutotial_ASSIGNSTAFFTOTASK) {
			StartCoroutine (CloseTaskBar_E ());
		}
	}

	/// <summary>
	/// Closes in order: the assign popup, then the detail popup, then the task list, with 0.2 s
	/// between steps.
	/// </summary>
	IEnumerator CloseTaskBar_E () {

		if (SelectedTask != null) {
			SelectedTask.highlighted.SetActive (false);
		}
		//Hide Assign Staff Popup
		iTween.MoveTo (AssignStaffPopup, iTween.Hash (
			"x", 445,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutBack,
			"islocal", true));
		yield return new WaitForSeconds (0.2f);
		AssignStaffPopup.SetActive (false);

		SoundController._SC.CloseTap ();

		//Hide Task Information Popup
		iTween.MoveTo (TaskPopup_2, iTween.Hash (
			"x", -245,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInBack,
			"islocal", true));
		yield return new WaitForSeconds (0.2f);
		TaskPopup_2.SetActive (false);
		// Setting x back to -245 gives the next OpenTaskInformation slide the same starting point.
		TaskPopup_2.transform.localPosition = new Vector2 (-245, TaskPopup_2.transform.localPosition.y);

		iTween.MoveTo (TaskPopup_1, iTween.Hash (
			"x", -245,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeInBack,
			"islocal", true));
	}

	IEnumerator CloseAssignTaskPopup () {
		iTween.MoveTo (AssignStaffPopup, iTween.Hash (
			"x", 445,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutBack,
			"islocal", true));
		yield return new WaitForSeconds (0.2f);
		AssignStaffPopup.SetActive (false);
	}

	//Closing Assign Popup in AssignStaffPopup Script
	public void CloseTaskInformation () {
		StartCoroutine (CloseTaskInformation_E ());
	}

	/// <summary>
	/// Works like CloseTaskBar_E but leaves the task list open.
	/// </summary>
	IEnumerator CloseTaskInformation_E () {

		SoundController._SC.CloseTap();
		if (SelectedTask != null) {
			SelectedTask.highlighted.SetActive (false);
		}
		//Hide Assign Staff Popup
		iTween.MoveTo (AssignStaffPopup, iTween.Hash (
			"x", 445,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutBack,
			"islocal", true));
		yield return new WaitForSeconds (0.2f);
		AssignStaffPopup.SetActive (false);

		//Hide Task Information Popup
		iTween.MoveTo (TaskPopup_2, iTween.Hash (
			"x", -245,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInBack,
			"islocal", true));
		yield return new WaitForSeconds (0.2f);

		TaskPopup_2.SetActive (false);
		TaskPopup_2.transform.localPosition = new Vector2 (-245, TaskPopup_2.transform.localPosition.y);
	}


	/// <summary>
	/// Random Task Generation
	/// </summary>
	public void GenerateTask () {
		print ("Generating a task");

		if (TaskCount < 4) {
			if (currTaskIndex < totalTasks) {
				CreateTask (DataTypes._dataTypes.TheTasks [currTaskIndex]);
				currTaskIndex += 1;

				// CreateTask's TaskCount change has already scheduled this check 0.1 s later; this
				// call applies it at once.
				CheckIfCanCreateTaskAutomatically ();
				DataManager._dataManager.SaveGame ();
			} else {
				//Dont Generate Task
				SetNextTaskText ();
			}
		} else {
			//Dont Generate Task
			SetNextTaskText ();
		}
	}

	/// <summary>
	/// Only ever turns the countdown on. The tutorial flags keep automatic tasks from appearing
	/// until the whole tutorial chain is done.
	/// </summary>
	public void CheckIfCanCreateTaskAutomatically () {
		//Tutorial cond
		if (TaskCount < 4 && isTutorial_FIRSTTASK && isTutorial_ASSIGNSTAFF && isTutorial_CLAIMTASK && isTutotial_ASSIGNSTAFFTOTASK && isTutotial_DEPTTASK ) {
			canCreateTasks = true;
		}
	}

	/// <summary>
	/// Changes nothing until the catalogue is used up. Then it stops the countdown and picks the
	/// text by whether any tasks are still open.
	/// </summary>
	public void SetNextTaskText () {
		if (currTaskIndex >= totalTasks) {
			canCreateTasks = false;
			if (TaskCount > 0) {
				timerText.text = "No New Tasks";
			} else {
				timerText.text = "All Tasks Completed";
			}
		}
	}

	void Update () {
		// Uses TimeController.deltaTime rather than Unity's Time.deltaTime.
		float deltaTime = TimeController.deltaTime;

		if (canCreateTasks) {
			// Example: with 0.5 s left and a 0.6 s frame, the timer drops to -0.1 and the text
			// shows 0. The next frame takes the else branch once, because canCreateTasks becomes
			// false.
			if (timeForNextTask > 0) {
				timeForNextTask -= deltaTime;

				TimeController.timeAfterLastRun = 0;
				timerText.text = "Next Task in\n" + Numbers.SecToString (Mathf.CeilToInt (timeForNextTask));
			} else {
				canCreateTasks = false;

				// Re-armed to 600 s. The countdown resumes when GenerateTask's TaskCount change
				// runs CheckIfCanCreateTaskAutomatically.
				timeForNextTask = 600f;

				Invoke ("GenerateTask", 2);
			}
		}
	}

	/// <summary>
	/// Rush Task FIRSTTASK
	/// </summary>

	public void OpenRushAtReceptionTask () {
		OpenTaskBar ();
		// Opens catalogue task id 9 through that task's own OpenTaskInformation.
		DataTypes._dataTypes.GetTask (9).OpenTaskInformation ();
	}

	/// <summary>
	/// Saving and Loading
	/// </summary>

	/// <summary>
	/// Saving Task Manager
	/// </summary>
	public void SaveTaskManager (XmlDocument d) {
		// The attribute names must match those read in LoadTaskManager; the department flag is
		// stored as IsTutorial_DEPTTASK.
		XmlElement _TaskManager = d.CreateElement ("TaskManager");

		_TaskManager.SetAttribute ("TaskCount", TaskCount.ToString ());
		_TaskManager.SetAttribute ("timeForNextTask", timeForNextTask.ToString ());
		_TaskManager.SetAttribute ("currTaskIndex", currTaskIndex.ToString ());
		_TaskManager.SetAttribute ("IsTutorial_FIRSTTASK", isTutorial_FIRSTTASK.ToString ());
		_TaskManager.SetAttribute ("IsTutorial_CLAIMTASK", isTutorial_CLAIMTASK.ToString ());
		_TaskManager.SetAttribute ("IsTutorial_ASSIGNSTAFF", isTutorial_ASSIGNSTAFF.ToString ());
		_TaskManager.SetAttribute ("IsTutorial_DEPTTASK", isTutotial_DEPTTASK.ToString ());
		_TaskManager.SetAttribute ("isTutotial_ASSIGNSTAFFTOTASK", isTutotial_ASSIGNSTAFFTOTASK.ToString ());

		d.DocumentElement.AppendChild (_TaskManager);
	}

	public void LoadTaskManager (XmlElement e) {

		// Going through the property updates the counter text at once. Its deferred 0.1 s check
		// then runs after all the tutorial flags below have been loaded.
		TaskCount = int.Parse (e.GetAttribute ("TaskCount"));
		currTaskIndex = int.Parse (e.GetAttribute ("currTaskIndex"));
		timeForNextTask = float.Parse (e.GetAttribute ("timeForNextTask"));
		isTutorial_FIRSTTASK = bool.Parse (e.GetAttribute ("IsTutorial_FIRSTTASK"));
		isTutorial_CLAIMTASK = bool.Parse (e.GetAttribute ("IsTutorial_CLAIMTASK"));
		isTutorial_ASSIGNSTAFF = bool.Parse (e.GetAttribute ("IsTutorial_ASSIGNSTAFF"));
		isTutotial_DEPTTASK = bool.Parse (e.GetAttribute ("IsTutorial_DEPTTASK"));
		isTutotial_ASSIGNSTAFFTOTASK = bool.Parse (e.GetAttribute ("isTutotial_ASSIGNSTAFFTOTASK"));
	}
}
