/*
 * Runs the single active task in level and challenge modes. The task id, status and target
 * counters live in GameDataScript, and the task's settings come from ConfigData.Task. UpdataView
 * starts CheckTaksStatus, which can accept or finish tasks that need no NPC. IsNpcHasTask and
 * TaskTrigger move a task forward from NPC visits and gameplay events. FinishTask gives rewards,
 * picks the next task id and refreshes NPC unlocks, and LevelToDekaron and DekaronToLevel save and
 * restore the level task around a challenge. InitTaskParam must refresh the cached AcceptNpcId,
 * FinishNpcId and TaskType before the NPC and trigger checks read them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;


public class TaskScript : MonoBehaviour
{
	/// <summary>
	/// Values of GameDataScript.TaskStatus. A task only moves forward: NOT_ACCEPT, then HAS_ACCEPT,
	/// then FINISH, and then back to NOT_ACCEPT for the next task id.
	/// </summary>
	public const int NOT_ACCEPT = 0;
	public const int HAS_ACCEPT = 1;
	public const int FINISH = 2;
	
	/// <summary>
	/// NPC ids. They are keys into ConfigData.NPC and are compared with a task's Access and
	/// Delivery values. NPC_TZJR is also passed to TrophyTrigger as an id.
	/// </summary>
	public const int NULL = 0;
	public const int NPC_CZ = 1;
	public const int NPC_EB = 2;
	public const int NPC_SR = 3;
	public const int NPC_GJ = 4;
	public const int NPC_MXJ = 5;
	public const int NPC_NZJ = 6;
	public const int NPC_ZJ = 7;
	public const int NPC_MW = 8;
	public const int NPC_CM = 9;
	public const int NPC_TZJR = 10;
	public const int NPC_CSM = 11;


	/// <summary>
	/// Task type values, compared with Task.Type as cached in TaskType. TaskTrigger takes one of
	/// them as its OpType.
	/// </summary>
	public const int GET_PROPS = 1;
	public const int KILL_MONSTER = 2;
	public const int SAVE_NPC = 3;
	public const int VISIT_NPC = 4;
	public const int SELL_PROPS = 5;
	public const int UPGRADE = 6;
	public const int ENDLESS = 7;
	public const int NO_TASK = -1;

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one other scripts reach.
	/// </summary>
	public static TaskScript Instance;

	public GameObject UITask;

	/// <summary>
	/// The three fields below are copied from config by InitTaskParam. A value of -1 in AcceptNpcId
	/// or FinishNpcId means the step needs no NPC dialogue.
	/// </summary>
	private int CurrentTid; //当前任务Id
	private int AcceptNpcId; //接任务的NPCid;
	private int FinishNpcId;
	private int TaskType;
	/// <summary>
	/// Seconds left in the countdown run by DoDelayBackToSurface. It is loaded from the task's
	/// Backtoground value.
	/// </summary>
	private int DelayTime;

	/// <summary>
	/// While false, UpdataView does nothing. TaskTrigger clears it for the countdown, and
	/// DoDelayBackToSurface sets it again.
	/// </summary>
	public bool updateViewFlag = true;
	private TaskValueScript m_value;

	/// <summary>
	/// Timers for Update. The arrow is shown after 30 seconds hidden and hidden after 3 seconds
	/// shown.
	/// </summary>
	private float showArrowCd = 30;
	private float hideArrowCd = 3;
	/// <summary>
	/// Holds the last direction hint, which ShowTargetArrow overwrites.
	/// </summary>
	private string tipsStr = "去那边区域看看吧！";
	/// <summary>
	/// Makes InitNpcName read the NPC names from config only on its first call.
	/// </summary>
	private bool fristInit = true;

	private string npcCzName;
	private string npcSrName;
	private string npcGjName;
	private string npcMxjName;
	private string npcNzjName;
	private string npcCsmName;

	/// <summary>
	/// Caches the TaskValueScript on UITask. Its TaskDec label receives all task text.
	/// </summary>
	void Awake()
	{
		Instance = this;
		UITask.SetActive(true);
		m_value = UITask.GetComponent<TaskValueScript>();
		updateViewFlag = true;
	}

	/// <summary>
	/// Alternates the hero's direction arrow. Each timer restarts when it runs out, even if
	/// ShowTargetArrow then decides not to show the arrow.
	/// </summary>
	void Update(){
		if (HeroScript.instance == null) {
			return;
		}

		if (!HeroScript.instance.TargetArrow.gameObject.activeInHierarchy) {
			if (showArrowCd > 0) {
				showArrowCd -= Time.deltaTime;
			} else {
				showArrowCd = 30;
				// Outside level mode the 30-second timer still restarts, but the arrow is never
				// shown.
				if(BattleMap.instance.gameType == GameType.levelMode){
					ShowTargetArrow (true);
				}
			}
		} else {
			if (hideArrowCd > 0) {
				hideArrowCd -= Time.deltaTime;
			} else {
				hideArrowCd = 3;
				ShowTargetArrow (false);
			}
		}
	}

	/// <summary>
	/// The panel is shown only in level and challenge modes. Other modes hide it.
	/// </summary>
	public void ShowPanel()
	{
		if (IsLevelMode () || IsDekaronMode ()) {
			UITask.gameObject.SetActive (true);
			UpdataView ();
		} else {
			UITask.gameObject.SetActive (false);
		}
	}

	public void HidePanel()
	{
		UITask.gameObject.SetActive(false);
	}

	/// <summary>
	/// When Story is 0, PlayStory is added and started once. While it plays, the status check is
	/// skipped, so the task waits for a later UpdataView call.
	/// </summary>
	public void UpdataView()
	{
		if (updateViewFlag) {
			
			CurrentTid = GameDataScript.TaskId;

			if (GameDataScript.Story == 0) {
				if (!gameObject.GetComponent<PlayStory> ()) {						
					gameObject.AddComponent<PlayStory> ().BeginStage ();
				}
				if (gameObject.GetComponent<PlayStory> ().IsPlay) {
					return;
				}
			}

			// Passes the current id so the coroutine can tell if the task changed during its wait.
			StartCoroutine(CheckTaksStatus (CurrentTid));
		}

	}

	//检查任务的状态。
	IEnumerator CheckTaksStatus(int CurrentTid){
		// Waits 0.1 s. If TaskId changed in the meantime, this run stops, because the newer id has
		// its own check.
		yield return new WaitForSeconds (0.1f);
		if (CurrentTid != GameDataScript.TaskId)
			yield break;

		// Task 1, when not yet accepted, is accepted directly, before any config lookup.
		if (CurrentTid == 1 && GameDataScript.TaskStatus == 0) {
			AcceptTask ();
		} else {

			// An id missing from config only clears the task text.
			if (ConfigData.Task.ContainsKey (CurrentTid)) {
				Task TaskCfg = ConfigData.Task [CurrentTid];
				InitTaskParam (TaskCfg);
				if (GameDataScript.TaskStatus == NOT_ACCEPT) {
					// A task with no accept NPC (Access -1) is accepted at once.
					if (TaskCfg.Access == -1) { //不需要npc对话的直接接受任务
						AcceptTask (); 
					}
				} else if (GameDataScript.TaskStatus == FINISH) {//已经完成的，任务栏显示1/1
					if (TaskCfg.Delivery == -1) { //不需要npc对话的直接完成任务
						FinishTask ();
					}
				} else if (GameDataScript.TaskStatus == HAS_ACCEPT && FinishNpcId == -1 && TaskType == -1) {
					GameDataScript.SetTaskStatus (FINISH);
					FinishTask ();

				} else if (GameDataScript.TaskStatus == HAS_ACCEPT && TaskType != -1 && GameDataScript.TaskTargetCur == GameDataScript.TaskTargetMax) {
					GameDataScript.SetTaskStatus (FINISH);
					FinishTask ();
				}

				// Shows TaskCfg's text under whatever status holds after the branches above.
				ShowTaskTips (TaskCfg);
			} else {
				Debug.Log ("not exist taskid " + CurrentTid);
				m_value.TaskDec.text = string.Empty;
			}
		}
	}

	//初始化任务需要操作的数据
	void InitTaskParam(Task TaskCfg){
		// IsNpcHasTask, TaskTrigger and ShowTaskTips read these cached copies, not the config.
		AcceptNpcId = TaskCfg.Access;
		FinishNpcId = TaskCfg.Delivery;
		TaskType = TaskCfg.Type;
	}


	bool IsLevelMode(){
		return BattleMap.instance.gameType == GameType.levelMode;
	}

	bool IsDekaronMode(){
		return BattleMap.instance.gameType == GameType.DedaronMode;
	}

	//接取某个任务
	public void AcceptTask(){
		// Acts only when the status is NOT_ACCEPT, so repeat calls do nothing once the task is
		// accepted.
		CurrentTid = GameDataScript.TaskId;
		if(IsLevelMode() || IsDekaronMode())
		{
			if (GameDataScript.TaskStatus == NOT_ACCEPT) {
				Task TaskCfg = ConfigData.Task [CurrentTid];
				Debug.Log("accept task :" + CurrentTid);
				AnalyseScript.Instance.AnalyseTrigger ("accept_task");
				GameDataScript.SetTaskStatus (HAS_ACCEPT);
				// The target id and max come from Para and ParaNum, and progress starts at 0.
				GameDataScript.SetTaskTarget (TaskCfg.Para);
				GameDataScript.SetTaskTargetCur (0);
				GameDataScript.SetTaskTargetMax (TaskCfg.ParaNum);

				InitTaskParam (TaskCfg);


				//播放对白要简单多了
				StoryScript.Instance.ShowPanel (TaskCfg.AccessDialogueBegin, TaskCfg.AccessDialogueEnd);
				// ChangeChapter 1 loads TaskCfg.LevelID behind the loading panel. AfterLoading
				// hides the panel after a fixed delay.
				if (TaskCfg.ChangeChapter == 1) {
					ShowLoadingPanel (true);
					BattleMap.instance.NextLevel (TaskCfg.LevelID);
					TrophyScript.Instance.TrophyTrigger (NPC_TZJR, 1);
					StartCoroutine (AfterLoading ());
				}
				SignScript.Instance.FlushCsmHint ();
			}
		}
	}

	/// <summary>
	/// The 2-second wait is a fixed time. It does not track when NextLevel completes.
	/// </summary>
	IEnumerator AfterLoading(){
		yield return new WaitForSeconds (2f);
		ShowLoadingPanel (false);
	}

	/// <summary>
	/// While the loading panel is shown, gameStop pauses the game.
	/// </summary>
	public void ShowLoadingPanel(bool flag){
		// The int overload of Random.Range excludes its max, so tipsId runs from 1 to Count. With
		// 5 tips it gives 1 to 5, which assumes the Tips keys are 1 to Count.
		if (flag) {
			int tipsId = Random.Range (1, ConfigData.Tips.Count + 1);
			UIEvent.instance.LoadingTxt.text = ConfigData.Tips [tipsId].Description;
			BattleMap.instance.gameStop = true;
		} else {
			BattleMap.instance.gameStop = false;
		}
		UIEvent.instance.Loading.gameObject.SetActive (flag);
		}

	/// <summary>
	/// Shows the challenge reward tip after a 3-second delay.
	/// </summary>
	IEnumerator GetDekaronTaskRewards(string str){
		yield return new WaitForSeconds (3f);
		BattleMap.ShowTips (str);
	}

	//完成某个任务 
	public void FinishTask(){
		// Does nothing unless the status is already FINISH. Callers set FINISH first.
		if(IsLevelMode() || IsDekaronMode())
		{
			if (GameDataScript.TaskStatus == FINISH) {
				CurrentTid = GameDataScript.TaskId;
				Task TaskCfg = ConfigData.Task[CurrentTid];
				Debug.Log("finish task :" + CurrentTid);

				AnalyseScript.Instance.AnalyseTrigger ("finish_task");
				// For a challenge, this branch gives the reward, plays dialogue and restores the
				// level task through DekaronToLevel. It returns early, so the dialogue and unlocks
				// below do not run for it.
				if (IsDekaronMode()) {
					if (TaskCfg.Reward > 0 && TaskCfg.RewardNum > 0) {
						GameDataScript.BagPropsAdd(TaskCfg.Reward, TaskCfg.RewardNum);
						string str = "挑战奖励： " + ConfigData.props[TaskCfg.Reward].Name + " * " + TaskCfg.RewardNum.ToString();
						StartCoroutine( GetDekaronTaskRewards(str));
					}
					StoryScript.Instance.ShowPanel (TaskCfg.DeliveryDialogueBegin, TaskCfg.DeliveryDialogueEnd);
					SignScript.Instance.FinishDekaronLevel ();
					DekaronToLevel ();
					return;
				} else {
					// Picks the next task id. A configured NextTask is followed. Otherwise an id
					// below 900 is stored as levelMax, and a random id from 900 to 914 is chosen.
					if(TaskCfg.NextTask > 0 )
					{
						GameDataScript.SetTaskId (TaskCfg.NextTask);
					}
					else if(CurrentTid < 900)
					{
						PlayerPrefs.SetInt("levelMax", CurrentTid);
						// Random.Range excludes 915, so this picks 900 to 914. A repeat of the
						// stored levelID is moved one step, for example 905 to 906, or 914 to 913
						// at the top.
						int levelId = (int)UnityEngine.Random.Range (900, 915);
						if (levelId == PlayerPrefs.GetInt ("levelID")) {
							levelId = levelId + 1 > 914 ? levelId - 1 : levelId + 1;
						}
						GameDataScript.SetTaskId (levelId);
					}
					else
					{
						// From a 900+ task, this rechecks the NextTask of the stored levelMax
						// task, so a chain added to config resumes. Otherwise another random id is
						// chosen.
						int nextTask = ConfigData.Task[PlayerPrefs.GetInt("levelMax")].NextTask;
						if(nextTask > 0)
						{
							GameDataScript.SetTaskId(nextTask);
						}
						else
						{
							int levelId = (int)UnityEngine.Random.Range(900, 915);
							if (levelId == PlayerPrefs.GetInt("levelID"))
							{
								levelId = levelId + 1 > 914 ? levelId - 1 : levelId + 1;
							}
							GameDataScript.SetTaskId(levelId);
						}
					}

					// The new task id starts unaccepted. The reward below still comes from the
					// finished task's config.
					GameDataScript.SetTaskStatus (NOT_ACCEPT);
					if (TaskCfg.Reward > 0 && TaskCfg.RewardNum > 0) {
						GameDataScript.BagPropsAdd(TaskCfg.Reward, TaskCfg.RewardNum);
						string str = ConfigData.props [TaskCfg.Reward].Name + " * " + TaskCfg.RewardNum.ToString();
						BattleMap.ShowTips (str);
					}
			
					//获取下个任务信息
					if (ConfigData.Task.ContainsKey(GameDataScript.TaskId)) {
						Task NextTaskCfg = ConfigData.Task [GameDataScript.TaskId];
						InitTaskParam (NextTaskCfg);
					} 
				}


				//任务完成播放的对白
				StoryScript.Instance.ShowPanel (TaskCfg.DeliveryDialogueBegin, TaskCfg.DeliveryDialogueEnd);
				// Passes the finished id, so only unlocks whose OpenTask or UnlockTask equals it
				// show a banner.
				UnLockNpcShow (CurrentTid);
			}
		}
	}


	/// <summary>
	/// Shows the arrow only for an accepted task whose Target is 1. TargetXY is "x,y", measured
	/// against the hero's old coordinates.
	/// </summary>
	public void ShowTargetArrow(bool show){
		if (show) {
			if (GameDataScript.TaskStatus == HAS_ACCEPT) {
				if (ConfigData.Task [GameDataScript.TaskId].Target == 1) {
					string[] arr = ConfigData.Task [GameDataScript.TaskId].TargetXY.Split (',');
					int x = int.Parse (arr [0]) - BattleMap.instance.x_coordinate_old;
					int y = int.Parse (arr [1]) - BattleMap.instance.y_coordinate_old;
					float dx = Mathf.Abs (x);
					float dy = Mathf.Abs (y);
					// Within 4 columns and 7 rows of the target, the arrow is hidden. Example:
					// target 10,3 with the hero at 2,5 gives x=8 and y=-2; dx 8 > dy 2 and x > 0,
					// so the arrow points right.
					if (dx > 4 || dy > 7) {
						// When x is 0 this falls to the else branch, where dx 0 is never greater
						// than dy, so the arrow points vertically.
						if (x > 0) {
							if (dx > dy) {
								tipsStr = "我应该去右边看看！";
								HeroScript.instance.TargetArrow.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 90));
								HeroScript.instance.TargetArrow.transform.parent = HeroScript.instance.rightGo.transform;
								HeroScript.instance.TargetArrow.transform.localPosition = Vector3.zero;
							} else {
								// A negative y points up (180 degrees) and any other y points down
								// (0 degrees), matching the rotation each branch sets.
								if (y < 0) {
									tipsStr = "我应该去上面看看！";
									HeroScript.instance.TargetArrow.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 180));
									HeroScript.instance.TargetArrow.transform.parent = HeroScript.instance.upGo.transform;
									HeroScript.instance.TargetArrow.transform.localPosition = Vector3.zero;
								} else {
									tipsStr = "我应该去下面看看！";
									HeroScript.instance.TargetArrow.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
									HeroScript.instance.TargetArrow.transform.parent = HeroScript.instance.downGo.transform;
									HeroScript.instance.TargetArrow.transform.localPosition = Vector3.zero;
								}
							}
						} else {
							if (dx > dy) {
								tipsStr = "我应该去左边看看！";
								HeroScript.instance.TargetArrow.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, -90));
								HeroScript.instance.TargetArrow.transform.parent = HeroScript.instance.leftGo.transform;
								HeroScript.instance.TargetArrow.transform.localPosition = Vector3.zero;
							} else {
								if (y < 0) {
									tipsStr = "我应该去上面看看！";
									HeroScript.instance.TargetArrow.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 180));
									HeroScript.instance.TargetArrow.transform.parent = HeroScript.instance.upGo.transform;
									HeroScript.instance.TargetArrow.transform.localPosition = Vector3.zero;
								} else {
									tipsStr = "我应该去下面看看！";
									HeroScript.instance.TargetArrow.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
									HeroScript.instance.TargetArrow.transform.parent = HeroScript.instance.downGo.transform;
									HeroScript.instance.TargetArrow.transform.localPosition = Vector3.zero;
								}
							}
						}
						// Shows the same direction text in the chapter log.
						BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
						BattleMap.instance.chapterLogShow.SetLabelShow (tipsStr);
					} else {
						HeroScript.instance.TargetArrow.SetActive (false);
						return;
					}
				} else {
					HeroScript.instance.TargetArrow.SetActive (false);
					return;
				}
			} else {
				HeroScript.instance.TargetArrow.SetActive (false);
				return;
			}
		}
		// Reached when show is false, or after the arrow has been placed. Every other path has
		// already hidden the arrow and returned.
		HeroScript.instance.TargetArrow.gameObject.SetActive (show);
	}

	//判断npc是否存在我的任务，走任务对话
	public bool IsNpcHasTask(int NpcId){
		// Level mode only, so in challenge mode this always returns false. A VISIT_NPC trigger
		// fires first, which can mark a visit task FINISH before the finish-NPC check below.
		if (IsLevelMode()) { 
			TaskTrigger (VISIT_NPC, NpcId, 1); //在完成或者没接任务之前访问任务对应的NPC 
			if (GameDataScript.TaskStatus != HAS_ACCEPT) {
				if (NpcId == AcceptNpcId && GameDataScript.TaskStatus == NOT_ACCEPT) { //跟任务关联的NPC，成功接取后标记该NPC有任务
					AcceptTask (); 
					return true;
				}
				else if (NpcId == FinishNpcId) { 
					FinishTask ();
					return true;
				}
			} 
		}

		return false;
	}

	//任务触发器，每个任务有不同的触发条件
	public void TaskTrigger(int OpType, int Target, int Num){
		// Events count only while a task is accepted and OpType matches its type. Other events are
		// ignored.
		if(IsLevelMode() || IsDekaronMode())
		{
			if (GameDataScript.TaskStatus == HAS_ACCEPT && OpType == TaskType) {

				// Counting types add Num when the target matches and finish at or above max.
				// Example: max 5, progress 4, a kill with Num 2 gives 6, so the task finishes.
				if (OpType == GET_PROPS || OpType == KILL_MONSTER || OpType == SAVE_NPC || OpType == SELL_PROPS) {
					if (GameDataScript.TaskTarget == Target) {
						GameDataScript.SetTaskTargetCur (GameDataScript.TaskTargetCur + Num);
						if (GameDataScript.TaskTargetCur >= GameDataScript.TaskTargetMax) {
							GameDataScript.SetTaskStatus (FINISH);
							BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
							// Level mode and challenge mode pass different keys to SetShow.
							string str = BattleMap.instance.gameType == GameType.levelMode ? "complete" : "complete1";
							BattleMap.instance.chapterLogShow.SetShow (str);
						}
					} 
				} else if (GameDataScript.TaskTarget == Target) {
					GameDataScript.SetTaskStatus (FINISH);
					BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
					string str = BattleMap.instance.gameType == GameType.levelMode ? "complete" : "complete1";
					BattleMap.instance.chapterLogShow.SetShow (str);
				}

				// For get, kill and save tasks that just finished with Backtoground > 0, a
				// countdown of that many seconds starts. The view is frozen through updateViewFlag
				// until it ends.
				if (OpType == GET_PROPS || OpType == KILL_MONSTER || OpType == SAVE_NPC) {
					if (GameDataScript.TaskStatus == FINISH) {
						if (ConfigData.Task [GameDataScript.TaskId].Backtoground > 0) {
							DelayTime = ConfigData.Task [GameDataScript.TaskId].Backtoground;
							ShowTaskTips (ConfigData.Task [GameDataScript.TaskId]);
							Instance.updateViewFlag = false;

							StartCoroutine (DoDelayBackToSurface ());
							return;
						}
					} 

					// Otherwise the view refreshes only while UI1 is active.
					if (GameControy.instance.UI1.activeInHierarchy) {
						UpdataView ();
					}
				}
			} else {
				return;
			}
		}
	}

	IEnumerator DoDelayBackToSurface(){
		
		// Runs once per second by restarting itself. While gameStop is set it waits without
		// counting down.
		yield return new WaitForSeconds (1);
		if (BattleMap.instance.gameStop) {//还在游戏过程中先暂停
			StartCoroutine (DoDelayBackToSurface ());
		}else if (DelayTime > 0) {
			string str = string.Empty;
			if(BattleMap.instance.gameType == GameType.DedaronMode){
				str =  " 秒后离开挑战关卡！";
			}else{
				str = " 秒后回到地面！";
			}
			// Each tick shows the seconds left, with the full message on multiples of 5, then
			// counts down. DelayTime 6 shows 6, "5 ...", 4, 3, 2, 1, then reaches the zero branch.
			if (BattleMap.instance.heroCurrentM > 0) {
				if (DelayTime % 5 == 0) {
					BattleMap.ShowTips (DelayTime.ToString ()+ str);
				} else {
					BattleMap.ShowTips (DelayTime.ToString());
				}
			
				DelayTime--;
				StartCoroutine (DoDelayBackToSurface ());
			} else {
				// When heroCurrentM is not above 0, the countdown stops and the view is refreshed
				// at once.
				Instance.updateViewFlag = true;
				UpdataView ();
			}

		} else {
			// At zero, level mode resumes play only if heroCurrentM is above 0.
			if(BattleMap.instance.gameType == GameType.levelMode && BattleMap.instance.heroCurrentM > 0){
				BattleMap.instance.GoOnGame ();
			}

			// If UI1 is inactive, updateViewFlag stays false until some other call sets it.
			if (GameControy.instance.UI1.activeInHierarchy) {
				Instance.updateViewFlag = true;
				UpdataView ();
			}
		}
	}

	public void LevelToDekaron(){
		//挑战
		BattleMap.instance.SaveGame ();
		GameDataScript.OldTaskId = GameDataScript.TaskId;
		GameDataScript.OldTaskStatus = GameDataScript.TaskStatus;
		GameDataScript.OldTaskTarget = GameDataScript.TaskTarget;
		GameDataScript.OldTaskTargetCur = GameDataScript.TaskTargetCur;
		GameDataScript.OldTaskTargetMax = GameDataScript.TaskTargetMax;

		GameDataScript.SetTaskId (SignScript.Instance.GetDekaronTaskId());
		GameDataScript.SetTaskStatus (NOT_ACCEPT);
		// AcceptTask then runs under challenge mode. FinishTask later takes its challenge branch
		// because of this mode.
		BattleMap.instance.gameType = GameType.DedaronMode;


		AcceptTask ();
	}
	public void DekaronToLevel(){
		//挑战结束，任务回退到挑战前的状态
		ShowLoadingPanel (true);
		GameDataScript.TaskId = GameDataScript.OldTaskId;
		GameDataScript.TaskStatus = GameDataScript.OldTaskStatus;
		GameDataScript.TaskTarget = GameDataScript.OldTaskTarget;
		GameDataScript.TaskTargetCur = GameDataScript.OldTaskTargetCur;
		GameDataScript.TaskTargetMax = GameDataScript.OldTaskTargetMax;

		BattleMap.instance.gameType = GameType.levelMode;
		BattleMap.instance.BeginGameLevel ();
		SignScript.Instance.ShowPanel ();

		StartCoroutine (AfterLoading ());

	}

	//任务执行相关表现
	private void ShowTaskTips(Task taskCfg){
		
		// "-1" marks no text. SetColor passes "-1" through unchanged, so a config description of
		// "-1" also leaves the label as it was.
		string text = "-1";
		switch (GameDataScript.TaskStatus){
		case NOT_ACCEPT:
			text = SetColor (taskCfg.DescriptionBefore, Color.yellow);
			break;
		case HAS_ACCEPT:
			// Progress such as "(2/5)" is added only when max is above 1.
			if (GameDataScript.TaskTargetMax > 1) {
				text = SetColor (taskCfg.Description + "(" + GameDataScript.TaskTargetCur + "/" + GameDataScript.TaskTargetMax + ")", Color.yellow);
			} else {
				text = SetColor (taskCfg.Description, Color.yellow);
			}
			break;
		case FINISH:
			text = SetColor (taskCfg.DescriptionAfter, Color.green);
			break;
		}
		if(text != "-1"){
			m_value.TaskDec.text = text;
			// InitNpcName clears every highlight and hides the finger before one NPC is
			// highlighted.
			InitNpcName ();
			// Highlight order: the accept NPC before acceptance, the finish NPC once finished, and
			// otherwise an NPC chosen by task type.
			if (GameDataScript.TaskStatus == NOT_ACCEPT && AcceptNpcId > 0) {
				LightNpcColor (AcceptNpcId);
			} else if (GameDataScript.TaskStatus == FINISH && FinishNpcId > 0) {
				LightNpcColor (FinishNpcId);
			}else {
				switch(TaskType){
				case TaskScript.VISIT_NPC:
					// For visit tasks, the task target is the NPC id.
					LightNpcColor (GameDataScript.TaskTarget);
					break;
				case TaskScript.SELL_PROPS:
					LightNpcColor (NPC_SR);
					break;
				case TaskScript.UPGRADE:
					LightNpcColor (NPC_GJ);
					break;
				case TaskScript.ENDLESS:
					LightNpcColor (NPC_MXJ);
					break;
				default:
					break;
				}
			}

		}
	}

	//根据任务Id配置高亮Npc
	void LightNpcColor(int NpcId){
		// Moves the finger to the NPC and colors its name label. The label is child 0 or 1
		// depending on the object. Ids without a case do nothing.
		switch(NpcId){
		case TaskScript.NPC_CZ: 
			UIEvent.instance.ShowNpcFinger(UIEvent.instance.cunZhang.transform.localPosition);
			UIEvent.instance.cunZhang.transform.GetChild (0).GetComponent<UILabel> ().text = SetColor (npcCzName, Color.yellow);
			break;
		case TaskScript.NPC_SR:
			UIEvent.instance.ShowNpcFinger(UIEvent.instance.businessman.transform.localPosition);
			UIEvent.instance.businessman.transform.GetChild (1).GetComponent<UILabel> ().text = SetColor (npcSrName, Color.yellow);
			break;
		case TaskScript.NPC_GJ:
			UIEvent.instance.ShowNpcFinger(UIEvent.instance.Upgrade.transform.localPosition);
			UIEvent.instance.Upgrade.transform.GetChild (1).GetComponent<UILabel> ().text = SetColor (npcGjName, Color.yellow);
			break;
		case TaskScript.NPC_MXJ:
			UIEvent.instance.ShowNpcFinger(UIEvent.instance.EndLess.transform.localPosition);
			UIEvent.instance.EndLess.transform.GetChild (1).GetComponent<UILabel> ().text = SetColor (npcMxjName, Color.yellow);
			break;
		case TaskScript.NPC_NZJ:
			UIEvent.instance.ShowNpcFinger(UIEvent.instance.girl.transform.localPosition);
			UIEvent.instance.girl.transform.GetChild (1).GetComponent<UILabel> ().text = SetColor (npcNzjName, Color.yellow);
			break;
		case TaskScript.NPC_CSM:
			UIEvent.instance.ShowNpcFinger (UIEvent.instance.Transfer.transform.localPosition);
			UIEvent.instance.Transfer.transform.GetChild (0).GetComponent<UILabel> ().text = SetColor (npcCsmName, Color.yellow);
			break;
		default:
			break;
		}
	}

	void InitNpcName(){
		// Caches the names once. Every call then writes the plain names back, which removes any
		// earlier highlight.
		if (fristInit) {
			npcCzName = ConfigData.NPC [TaskScript.NPC_CZ].Name;
			npcSrName = ConfigData.NPC [TaskScript.NPC_SR].Name;
			npcGjName = ConfigData.NPC [TaskScript.NPC_GJ].Name;
			npcMxjName = ConfigData.NPC [TaskScript.NPC_MXJ].Name;
			npcNzjName = ConfigData.NPC [TaskScript.NPC_NZJ].Name;
			npcCsmName = ConfigData.NPC [TaskScript.NPC_CSM].Name;
			fristInit = false;
		}

		UIEvent.instance.cunZhang.transform.GetChild (0).GetComponent<UILabel> ().text = npcCzName;
		UIEvent.instance.Upgrade.transform.GetChild (1).GetComponent<UILabel> ().text = npcGjName;
		UIEvent.instance.EndLess.transform.GetChild (1).GetComponent<UILabel> ().text = npcMxjName;
		UIEvent.instance.businessman.transform.GetChild (1).GetComponent<UILabel> ().text = npcSrName;
		UIEvent.instance.girl.transform.GetChild (1).GetComponent<UILabel> ().text = npcNzjName;
		UIEvent.instance.Transfer.transform.GetChild (0).GetComponent<UILabel> ().text = npcCsmName;

		UIEvent.instance.HideNpcFinger ();
	}

	//工程中所有解锁项统一放在这个函数中
	public void UnLockNpcShow(){
		// Passing -1 refreshes visibility without a banner, unless some OpenTask or UnlockTask in
		// config is -1.
		UnLockNpcShow (-1);
	}

	public void UnLockNpcShow (int Opentask){
		// An NPC is shown once its OpenTask is strictly below the current task id. OpenTask 5
		// shows at task 6 but not at task 5. The banner appears only when OpenTask equals the task
		// just finished.
		if (ConfigData.NPC [1].OpenTask < GameDataScript.TaskId) {
			UIEvent.instance.cunZhang.SetActive (true);
			if (ConfigData.NPC [1].OpenTask == Opentask) {
				BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
				BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.NPC [1].Name + " 解锁");
			}
		} else {
			UIEvent.instance.cunZhang.SetActive (false);
		}
		// The Transfer active state set here is replaced by the NPC_CSM check further down.
		UIEvent.instance.Transfer.SetActive (true);
	
		if (ConfigData.NPC [TaskScript.NPC_CSM].OpenTask == Opentask) {
			BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
			BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.NPC [TaskScript.NPC_CSM].Name + " 解锁");
		}
		if (ConfigData.NPC [3].OpenTask < GameDataScript.TaskId) {
			UIEvent.instance.businessman.SetActive (true);
			if (ConfigData.NPC [3].OpenTask == Opentask) {
				BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
				BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.NPC [3].Name + " 解锁");
			}
		} else {
			UIEvent.instance.businessman.SetActive (false);
		}
		if (ConfigData.NPC [4].OpenTask < GameDataScript.TaskId) {
			UIEvent.instance.Upgrade.SetActive (true);
			if (ConfigData.NPC [4].OpenTask == Opentask) {
				BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
				BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.NPC [4].Name + " 解锁");
			}
		} else {
			UIEvent.instance.Upgrade.SetActive (false);
		}
		if (ConfigData.NPC [5].OpenTask < GameDataScript.TaskId) {
			UIEvent.instance.EndLess.SetActive (true);
			if (ConfigData.NPC [5].OpenTask == Opentask) {
				BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
				BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.NPC [5].Name + " 解锁");

				// Turns on the hint icon for the newly unlocked NPC_MXJ.
				GameDataScript.MxjHint = true;
			}
		} else {
			UIEvent.instance.EndLess.SetActive (false);
		}

		if (ConfigData.NPC [6].OpenTask < GameDataScript.TaskId) {
			UIEvent.instance.girl.SetActive (true);
			if (ConfigData.NPC [6].OpenTask == Opentask) {
				BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
				BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.NPC [6].Name + " 解锁");
			}
		} else {
			UIEvent.instance.girl.SetActive (false);
		}

		if (ConfigData.NPC [TaskScript.NPC_CSM].OpenTask < GameDataScript.TaskId) {
			UIEvent.instance.Transfer.SetActive (true);
			if (ConfigData.NPC [TaskScript.NPC_CSM].OpenTask == Opentask) {
				BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
				BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.NPC [TaskScript.NPC_CSM].Name + " 解锁");
			}
		} else {
			UIEvent.instance.Transfer.SetActive (false);
		}
		//成长页面

		if (ConfigData.grow [2].UnlockTask == Opentask) {
			BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
			BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.grow [2].Name + " 解锁");
			GameDataScript.GjHint = true;
		}
		if (ConfigData.grow [3].UnlockTask == Opentask) {
			BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
			BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.grow [3].Name + " 解锁");
			GameDataScript.GjHint = true;
		}
		if (ConfigData.grow [1].UnlockTask == Opentask) {
			BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
			BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.grow [1].Name + " 解锁");
			GameDataScript.GjHint = true;
		}
		if (ConfigData.grow [4].UnlockTask == Opentask) {
			BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
			BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.grow [4].Name + " 解锁");
			GameDataScript.GjHint = true;
		}
		if (ConfigData.grow [5].UnlockTask == Opentask) {
			BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
			BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.grow [5].Name + " 解锁");
			GameDataScript.GjHint = true;
		}
		if (ConfigData.grow [6].UnlockTask == Opentask) {
			BattleMap.instance.chapterLogShow.gameObject.SetActive (true);
			BattleMap.instance.chapterLogShow.SetLabelShow (ConfigData.grow [6].Name + " 解锁");
			GameDataScript.GjHint = true;
		}
		// Runs after the hint flags above are set, so the icons reflect them.
		CheckHintShow ();
	}


	//有商人界面挑战界面处出现的“hint”提示图标，只有有奖励或者有挑战关卡时候才出现
	public void CheckHintShow(){
	
		// Only visible NPCs are updated. The businessman's hint follows MineList being non-empty,
		// and the others follow their GameDataScript flags.
		if (UIEvent.instance.businessman.activeInHierarchy) {
			bool jinshi = GameDataScript.MineList.Count > 0 ? true : false;

			UIEvent.instance.businessman.transform.GetChild (2).gameObject.SetActive (jinshi);
		}

		if (UIEvent.instance.Upgrade.activeInHierarchy) {
			UIEvent.instance.Upgrade.transform.GetChild (2).gameObject.SetActive (GameDataScript.GjHint);
		}

		if (UIEvent.instance.EndLess.activeInHierarchy) {
			UIEvent.instance.EndLess.transform.GetChild (2).gameObject.SetActive (GameDataScript.MxjHint);
		}
		if (UIEvent.instance.girl.activeInHierarchy) {
			UIEvent.instance.girl.transform.GetChild (2).gameObject.SetActive (GameDataScript.NzjHint);
		}
		if (UIEvent.instance.Transfer.activeInHierarchy) {
			UIEvent.instance.Transfer.transform.GetChild (1).gameObject.SetActive (GameDataScript.CsmHint);
		}
	}



	/// <summary>
	/// Wraps text in [RRGGBB]...[-] color markup for UILabel, and passes "-1" through unchanged so
	/// the sentinel survives.
	/// </summary>
	public string SetColor(string inStr, Color c){
		if (inStr != "-1") {
			string str = "[" + c.ToHexStringRGB ().ToString () + "]" + inStr + "[-]";
			return str;
		}else{
			return inStr;
		}
	}
	







}
