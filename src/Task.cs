/*
 * Represents one task card, filled either from a template task by CreateTask or from a saved XML
 * element by LoadTask, and written back as attributes by SaveTask. Several property setters update
 * the card's UI or look up the required department, so assigning through properties rather than
 * fields changes behaviour. StartTask branches on the Type string to spend cash, build a
 * department, start a department timer or load a surgery scene. While a construction or
 * self-surgery task is started, Update redraws its progress. A surgery's outcome comes back
 * through static MyConstants fields and is applied the next time the task is loaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Xml;
using System;

public class Task : MonoBehaviour
{
	// General Information
	[Header("General Information")]
	public int taskID;

	[SerializeField] private string taskName;

	[SerializeField] private string taskDesc;

	[SerializeField] private string type;


	// Reward Information
	[Header("Reward Information")]
	[SerializeField] private int cashReward;

	[SerializeField] private int levelUpReward;

	// Requirements Information
	[Header("Requirements Information")]
	[SerializeField] private int staffReqCount;

	[SerializeField] private string[] staffReqType;
	[SerializeField] private int currentAssignedStaff;
	[SerializeField] private int[] staffAssignedID;

	[SerializeField] private int deptReq_ID;
	[SerializeField] private int cashReq;

	public Department RequiredDept;
	public bool isTakesTime;
	public float totalTimeToComplete;

    [SerializeField] private string sceneName;

	// Status
	[Header("Status")]
	[SerializeField] private int status; // 0: not started, 1: started, 2 : completed

	[Header("Rush")]
	public int RushCost;
    
	// UI Items
	[Header("UI Items")]
	public Text taskName_txt;

	public Image progress_fill;
	public Text progress_txt;
	public GameObject highlighted;

	// Variables
	public float prog;

	public string TaskName
	{
		get
		{
			return taskName;
		}

		// Setting the name also writes it to taskName_txt, so that reference must be assigned
		// first.
		set
		{
			taskName = value;

			taskName_txt.text = taskName;
		}
	}

	public string TaskDesc
	{
		get
		{
			return taskDesc;
		}

		set
		{
			taskDesc = value;
		}
	}

	public string Type
	{
		get
		{
			return type;
		}

		set
		{
			type = value;

			// Only the "Surgery" type swaps the card sprite; other types keep whatever sprite the
			// card already has.
			if (type == "Surgery")
			{
				GetComponent<Image>().sprite = TaskManager._taskManager.SurgerySprite;
			}
		}
	}

	public int CashReward
	{
		get
		{
			return cashReward;
		}

		set
		{
			cashReward = value;
		}
	}

	public int LevelUpReward
	{
		get
		{
			return levelUpReward;
		}

		set
		{
			levelUpReward = value;
		}
	}

	public int StaffReqCount
	{
		get
		{
			return staffReqCount;
		}

		set
		{
			staffReqCount = value;
		}
	}

	public string[] StaffReqType
	{
		get
		{
			return staffReqType;
		}

		set
		{
			staffReqType = value;
		}
	}

	public int CurrentAssignedStaff
	{
		get
		{
			return currentAssignedStaff;
		}

		set
		{
			currentAssignedStaff = value;
		}
	}

	public int[] StaffAssignedID
	{
		get
		{
			return staffAssignedID;
		}

		set
		{
			staffAssignedID = value;
		}
	}

	public int DeptReq_ID
	{
		get
		{
			return deptReq_ID;
		}

		set
		{
			deptReq_ID = value;

			// Resolves the department object each time the id is set; CreateTask and LoadTask rely
			// on this to fill RequiredDept.
			RequiredDept = DataTypes._dataTypes.GetDepartment(DeptReq_ID);
		}
	}

	public int CashReq
	{
		get
		{
			return cashReq;
		}

		set
		{
			cashReq = value;
		}
	}

	public string SceneName
	{
		get
		{
			return sceneName;
		}

		set
		{
			sceneName = value;
		}
	}

	public int Status
	{
		get
		{
			return status;
		}

		set
		{
			status = value;

			// if status is completed
			if (status == 2)
			{
				progress_txt.text = "100 % Complete";
				progress_fill.fillAmount = 1;
			}
		}
	}

	/// <summary>
	/// Copies the Task on incomingTask into this card through the setters, so the name text,
	/// sprite, department and completed display update along the way, then saves the game.
	/// </summary>
	public void CreateTask(GameObject incomingTask)
	{
		Task t = incomingTask.GetComponent<Task>();

		// copying all values
		taskID = t.taskID;
		TaskName = t.TaskName;
		TaskDesc = t.TaskDesc;
		Type = t.Type;
		CashReward = t.CashReward;
		LevelUpReward = t.LevelUpReward;
		// The required count comes from the length of the template's type array, not from its
		// StaffReqCount, and the assigned-id array is a fresh zero-filled array of that length, so
		// assignments are not copied.
		StaffReqCount = t.StaffReqType.Length;
		StaffReqType = t.StaffReqType;
		StaffAssignedID = new int[StaffReqCount];
		DeptReq_ID = t.DeptReq_ID;
		CashReq = t.CashReq;
		isTakesTime = t.isTakesTime;
		totalTimeToComplete = t.totalTimeToComplete;
        Status = t.Status;

        RushCost = t.RushCost;

		DataManager._dataManager.SaveGame();
	}

	public void OpenTaskInformation()
	{
		// Set highlight on with small delay
		highlighted.SetActive(true);

		// A press bounce: shrink to 0.9 over 0.15 s, then a second tween with a 0.1 s delay scales
		// back to 1.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.9f, 0.9f, 0.9f), "time", 0.15f, "islocal", true));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.15f, "islocal", true, "delay", 0.1f));

		TaskManager._taskManager.OpenTaskInformation(gameObject);

		// Tutorial
		Tutorial._instance.CloseClaimTaskTut();
	}

	/// <summary>
	/// Sets the field rather than Status, so starting leaves the progress UI untouched; the Type
	/// branch below decides what starting means.
	/// </summary>
	public void StartTask()
	{
		// Changing task status
		status = 1;

		// Links the department back to this task when one was resolved from DeptReq_ID.
		if (RequiredDept != null)
		{
			RequiredDept.taskId = taskID;
		}

		if (Type == "Construct Department")
		{
			TopBar._topBar.DecreaseCash(CashReq);
			SelectionManager._selectionManager.ConstructDept(RequiredDept); // constructs the required department
		}
		else if (Type == "Assign Staff")
		{
			// An Assign Staff task completes at once if the department already has staff;
			// otherwise it stays started.
			if (RequiredDept.CurrentStaff > 0)
			{
				Status = 2;
			}
		}
		else if (Type == "Self Surgery")
		{
			SelectionManager._selectionManager.StartDepartmentTaskTimer(RequiredDept, totalTimeToComplete);
		}
		else if (Type == "Surgery")
		{
			TopBar._topBar.DecreaseCash(CashReq);
			// The id is kept in a static field so it survives the scene load; LoadTask compares
			// against it to apply the surgery result.
			MyConstants.task_id = taskID;
            StartCoroutine(ChangeScene());
		}

		// Changing staff status
		TaskManager._taskManager.ChangeStaffStatusToAssigned();
	}

    /// <summary>
    /// Starts the fade, waits one second so it can play, then loads the scene named by SceneName.
    /// </summary>
    IEnumerator ChangeScene() {
        
		Fade._Fade.FadeInFadeOut();
        
		yield return new WaitForSeconds(1f);
		SceneManager.LoadScene(SceneName);
    }

	public void ChangeStatus(int status_no)
	{
		Status = status_no;
	}

	private void Update()
	{
		float deltaTime = TimeController.deltaTime;
		TimeController.timeAfterLastRun = 0;

		// Both progress branches run only while status is 1: 30 s left of 120 gives 1 - 0.25 =
		// 0.75, shown as a 75% fill and "75% Completed".
		if (Type == "Construct Department" && status == 1)
		{
			prog = 1 - (RequiredDept.ConstructionTimeLeft / totalTimeToComplete);
			progress_fill.fillAmount = prog;
			prog *= 100;
			progress_txt.text = (Mathf.RoundToInt(prog).ToString()) + "% Completed";
		}
		if (Type == "Self Surgery" && status == 1)
		{
			prog = 1 - (RequiredDept.TaskTimer / totalTimeToComplete);
			progress_fill.fillAmount = prog;
			prog *= 100;
			progress_txt.text = (Mathf.RoundToInt(prog).ToString()) + "% Completed";

			// Self surgery completes itself once progress reaches 100; ChangeStatus goes through
			// the Status setter, which shows full progress, and the status check above then stops
			// further updates.
			if (prog >= 100)
			{
				ChangeStatus(2);
			}
		}
	}

	/// <summary>
	/// Appends one Task element under the document's root, so d must already have a root element.
	/// </summary>
	public void SaveTask(XmlDocument d)
	{
		XmlElement gameInfo_E = d.CreateElement("Task");

		gameInfo_E.SetAttribute("TaskID", taskID.ToString());
		gameInfo_E.SetAttribute("TaskName", TaskName);
		gameInfo_E.SetAttribute("TaskDesc", TaskDesc);
		gameInfo_E.SetAttribute("TaskType", Type);
		gameInfo_E.SetAttribute("CashReward", CashReward.ToString());
		gameInfo_E.SetAttribute("LevelUpReward", LevelUpReward.ToString());
		gameInfo_E.SetAttribute("RushCost", RushCost.ToString());

		// Staff data is written only for Self Surgery tasks, as indexed attributes StaffType0,
		// StaffType1, StaffAssigned0 and so on; LoadTask reads it back only for that type.
		if (Type == "Self Surgery")
		{
			gameInfo_E.SetAttribute("StaffReqCount", StaffReqCount.ToString());

			for (int i = 0; i < staffReqType.Length; i++)
			{
				gameInfo_E.SetAttribute("StaffType" + Convert.ToString(i), staffReqType[i]);
			}
			for (int i = 0; i < StaffAssignedID.Length; i++)
			{
				gameInfo_E.SetAttribute("StaffAssigned" + Convert.ToString(i), StaffAssignedID[i].ToString());
			}

			gameInfo_E.SetAttribute("CurrentStffAssigned", CurrentAssignedStaff.ToString());
		}


		gameInfo_E.SetAttribute("DeptReqID", DeptReq_ID.ToString());
		gameInfo_E.SetAttribute("CashReq", CashReq.ToString());
		gameInfo_E.SetAttribute("isTakesTimes", isTakesTime.ToString());
		gameInfo_E.SetAttribute("TotalTimeToComplete", totalTimeToComplete.ToString());

        gameInfo_E.SetAttribute("SceneName", SceneName);

		gameInfo_E.SetAttribute("Status", Status.ToString());

		d.DocumentElement.AppendChild(gameInfo_E);
	}

	/// <summary>
	/// Restores a card from an element written by SaveTask; the parse calls throw if a required
	/// attribute is missing or malformed.
	/// </summary>
	public void LoadTask(XmlElement e)
	{
		taskID = int.Parse(e.GetAttribute("TaskID"));
		TaskName = e.GetAttribute("TaskName");
		TaskDesc = e.GetAttribute("TaskDesc");
		// Type is set before the branches below that test it, and its setter may swap the sprite.
		Type = e.GetAttribute("TaskType");
		cashReward = int.Parse(e.GetAttribute("CashReward"));
		LevelUpReward = int.Parse(e.GetAttribute("LevelUpReward"));
		RushCost = int.Parse(e.GetAttribute("RushCost"));

		if (Type == "Self Surgery")
		{
			StaffReqCount = int.Parse(e.GetAttribute("StaffReqCount"));
			StaffReqType = new string[StaffReqCount];
			StaffAssignedID = new int[StaffReqCount];

			// Indices come from the attribute names: "StaffType" and "StaffAssigned" are 9 and 13
			// characters long, so StaffAssigned2 fills slot 2, and an index at or above
			// StaffReqCount throws. The count attribute is spelled CurrentStffAssigned, so it
			// fails the StaffAssigned test.
			foreach (XmlAttribute item in e.Attributes)
			{
				if (item.Name.Contains("StaffType"))
				{
					int index = int.Parse(item.Name.Substring(9));
					StaffReqType[index] = item.Value;
				}
				else if (item.Name.Contains("StaffAssigned"))
				{
					int index = int.Parse(item.Name.Substring(13));
					StaffAssignedID[index] = int.Parse(item.Value);
				}
			}

			CurrentAssignedStaff = int.Parse(e.GetAttribute("CurrentStffAssigned"));
		}
		else
		{
			// Tasks of any other type carry no staff arrays after loading.
			StaffReqCount = 0;
			StaffReqType = null;
			StaffAssignedID = null;
		}

		CashReq = int.Parse(e.GetAttribute("CashReq"));
		DeptReq_ID = int.Parse(e.GetAttribute("DeptReqID"));
		isTakesTime = bool.Parse(e.GetAttribute("isTakesTimes"));
		totalTimeToComplete = float.Parse(e.GetAttribute("TotalTimeToComplete"));
		Status = int.Parse(e.GetAttribute("Status"));
        SceneName = e.GetAttribute("SceneName");

		// A stored id of 0 means no surgery result is pending. On a match the id is cleared either
		// way, and only success marks the task completed; failure keeps the loaded status.
		if (Type == "Surgery")
		{
			if (MyConstants.task_id != 0 && taskID == MyConstants.task_id)
			{
				if (MyConstants.isTaskSuccessful == true)
				{
					print("Task Successful " + MyConstants.task_id);
					ChangeStatus(2);
					MyConstants.task_id = 0;
				}
				else
				{
					print("task status" + status);
					print("Task Failed " + MyConstants.task_id);
					MyConstants.task_id = 0;
				}
			}
		}

		// Status 3 removes the card entirely once loaded.
		if (Status == 3)
			Destroy(gameObject);
	}
}
