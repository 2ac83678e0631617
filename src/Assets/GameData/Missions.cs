/*
 * Loads missions and achievements from the "Missions" and "Achievements" XML text resources, then
 * hands missions out by difficulty. Mission and Achievement keep their progress in
 * FastPlayerPrefs, and their property setters write each change straight to storage. MissionPool
 * keeps three lists of pool indices for missions that are neither complete nor assigned.
 * Assigning, releasing and resetting missions move indices between these lists and the pool flags.
 * CreateMissions must run before any other MissionPool call, because it builds both the pool and
 * the lists. ModelHelper is a MonoBehaviour base that runs InitVars through Invoke each time it is
 * enabled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Xml;

public class MissionPool
{
	/// <summary>
	/// Filled in file order by ReadXML; each Mission's indexID equals its slot here.
	/// </summary>
	public Mission[] missionPool;
	/// <summary>
	/// Filled by InitializeAchievements at the slot given by each achievement's ACHIEVEMENTS enum
	/// value, not in file order.
	/// </summary>
	public Achievement[] achievePool;
	
	// We keep track of incomplete mission indicies, so we can find them easily
	private ArrayList incompleteEasyIndices;
	private ArrayList incompleteMediumIndices;
	private ArrayList incompleteHardIndices;

	public MissionPool()
	{
	}

	public void CreateMissions()
	{
		if (ReadXML() == false)
		{
			Debug.Log("Failed mission load");
		}
		// Runs after ReadXML because it walks missionPool. If loading failed partway, some slots
		// may still be null.
		FillIncompleted();

		if (InitializeAchievements() == false)
		{
			Debug.Log("Failed achievement load");
		}
	}

	// Lists all the mission incomplete missions categorized by our difficulties
	private void FillIncompleted()
	{
		incompleteEasyIndices = new ArrayList();
		incompleteMediumIndices = new ArrayList();
		incompleteHardIndices = new ArrayList();

		int poolAmt = missionPool.Length;

		// Add our indexes of the missions to respective arrays for future searching
		for (int i = 0; i < poolAmt; i++)
		{
			if (missionPool[i] == null) { Debug.Log(i); }
			// Only missions that are neither complete nor assigned go into a list. A
			// difficultyFactor outside 1 to 3 leaves the mission out of all three lists.
			if ((missionPool[i].isComplete == false) && (missionPool[i].isAssigned == false))
			{
				if (missionPool[i].difficultyFactor == 1)
				{
					incompleteEasyIndices.Add(i);
				}
				else if (missionPool[i].difficultyFactor == 2)
				{
					incompleteMediumIndices.Add(i);
				}
				else if (missionPool[i].difficultyFactor == 3)
				{
					incompleteHardIndices.Add(i);
				}
			}
		}
	}

	// Sets up the achievements
	private bool InitializeAchievements()
	{
		int count;
		int id; //ID type always number for now
		string type;

		TextAsset aText = (TextAsset)Resources.Load("Achievements", typeof(TextAsset));
		MemoryStream XMLStream = new MemoryStream(aText.bytes);
		XmlTextReader XMLReader = new XmlTextReader(XMLStream);
		bool valset;
		
		string attr_count;
		string attr_persist;
		string attr_id;
		string attr_type;

		// Fill our achievement array
		int i = 0; // this is our achievements index
		while (XMLReader.Read())
		{
			attr_count = null;
			attr_persist = null;
			attr_id = null;
			attr_type = null;
			
			// Get our achievements count
			if (XMLReader.IsStartElement("achievements"))
			{
				// TryParse leaves count at 0 on a bad or missing attribute, so no pool is created
				// and the first achievement element then makes the method return false.
				int.TryParse(XMLReader.GetAttribute("count"), out count);
				if (count > 0)
				{
					achievePool = new Achievement[count];
				}
			}
			// Read each achievement
			else if (XMLReader.IsStartElement("achievement"))
			{
				if (achievePool == null || achievePool.Length <= 0)
				{
					Debug.Log("No achievement count");
					return false;
				}
				
				// Get Achievement type
				attr_type = XMLReader.GetAttribute("type");
				if (attr_type != null)
				{
					type = attr_type;
					// Enum.Parse is case-sensitive and throws if the type name is not an
					// ACHIEVEMENTS member. The parsed value becomes the slot index at the
					// assignment below, so "count" must exceed the largest enum value used.
					id = (int)System.Enum.Parse(typeof(ACHIEVEMENTS), type);
				}
				else
				{
					Debug.Log("ACHIEVEMENT " + i + " missing type");
					return false;
				}
				
				// Get Achievement ID
				attr_id = XMLReader.GetAttribute("id");
				if (attr_id == null)
				{
					Debug.Log("ACHIEVEMENT " + i + " missing type");
				}
				
				// Get Goal Count
				attr_count = XMLReader.GetAttribute("goalCount");
				if (attr_count != null)
				{
					// Reuses count to hold this achievement's goal. A non-numeric goalCount
					// becomes 0.
					int.TryParse(attr_count, out count);
				}
				else
				{
					Debug.Log("ACHIEVEMENT " + i + " missing value");
					return false;
				}
				
				// Get if it persist
				attr_persist = XMLReader.GetAttribute("persist");
				if (attr_persist != null)
				{
					// Substring and case-sensitive match: "true" or "istrue" persist, "True" does
					// not. A missing attribute defaults to persisting.
					if (attr_persist.Contains("true"))
					{
						valset = true;
					}
					else
					{
						valset = false;
					}
				}
				else
				{
					valset = true;
				}
				
				// The constructor reads saved progress and completion from FastPlayerPrefs.
				// goalCount is set only afterwards, so the constructor itself never checks
				// completion.
				achievePool[id] = new Achievement(attr_id, valset, (ACHIEVEMENTS)id);
				achievePool[id].goalCount = count;
				i++;
			}
		}

		return true;
	}

	private void AddIncompleteIndex(int index, int difficulty)
	{
		// Contains keeps an index from appearing twice when a mission is released more than once.
		if (difficulty == 1)
		{
			if (incompleteEasyIndices.Contains(index) == false)
			{
				incompleteEasyIndices.Add(index);
			}
		}
		else if (difficulty == 2)
		{
			if (incompleteMediumIndices.Contains(index) == false)
			{
				incompleteMediumIndices.Add(index);
			}
		}
		else if (difficulty == 3)
		{
			if (incompleteHardIndices.Contains(index) == false)
			{
				incompleteHardIndices.Add(index);
			}
		}
	}


	private void RemoveIncompleteIndex(int index, int difficulty)
	{
		if (difficulty == 1)
		{
			// IndexOf returns -1 when the index is absent, so callers must pass an index that is
			// in the matching list.
			int remIndex = incompleteEasyIndices.IndexOf(index);
			incompleteEasyIndices.RemoveAt(remIndex);
		}
		else if (difficulty == 2)
		{
			int remIndex = incompleteMediumIndices.IndexOf(index);
			incompleteMediumIndices.RemoveAt(remIndex);
		}
		else if (difficulty == 3)
		{
			int remIndex = incompleteHardIndices.IndexOf(index);
			incompleteHardIndices.RemoveAt(remIndex);
		}
	}

	public Mission GetIncompleteMission(int difficulty)
	{
		// Stays -1 when the difficulty is not 1, 2 or 3 or all lists are empty, so the range check
		// below returns null.
		int index = -1;

		if (difficulty == 1)
		{
			if (incompleteEasyIndices.Count > 0)
			{
				index = (int)incompleteEasyIndices[0];
			}
			else if (incompleteMediumIndices.Count > 0)
			{
				index = (int)incompleteMediumIndices[0];
			}
			else if (incompleteHardIndices.Count > 0)
			{
				index = (int)incompleteHardIndices[0];
			}
		}
		else if (difficulty == 2)
		{
			// Falls back to easy, then hard. For example, a request for 2 with no medium left but
			// easy indices [4, 9] returns mission 4.
			if (incompleteMediumIndices.Count > 0)
			{
				index = (int)incompleteMediumIndices[0];
			}
			else if (incompleteEasyIndices.Count > 0)
			{
				index = (int)incompleteEasyIndices[0];
			}
			else if (incompleteHardIndices.Count > 0)
			{
				index = (int)incompleteHardIndices[0];
			}
		}
		else if (difficulty == 3)
		{
			if (incompleteHardIndices.Count > 0)
			{
				index = (int)incompleteHardIndices[0];
			}
			else if (incompleteEasyIndices.Count > 0)
			{
				index = (int)incompleteEasyIndices[0];
			}
			else if (incompleteMediumIndices.Count > 0)
			{
				index = (int)incompleteMediumIndices[0];
			}
		}

		if ((index < 0) || (index >= missionPool.Length))
		{
			return null;
		}
		else
		{
			// Removes the index from the list named by the mission's own difficultyFactor. That is
			// the same list the index was read from, because the lists are filled by that factor.
			RemoveIncompleteIndex(index, missionPool[index].difficultyFactor);
			missionPool[index].isAssigned = true;
			// Clearing isComplete and zeroing currentValue go through the setters, so the fresh
			// state is also written to FastPlayerPrefs.
			missionPool[index].isComplete = false;
			missionPool[index].currentValue = 0;
			return missionPool[index];
		}
	}

	public int GetIncompleteCount()
	{
		return (incompleteEasyIndices.Count +
				incompleteMediumIndices.Count +
				incompleteHardIndices.Count
				);
	}

	public int GetIncompleteEasyCount()
	{
		return incompleteEasyIndices.Count;
	}

	public int GetIncompleteMediumCount()
	{
		return incompleteMediumIndices.Count;
	}

	public int GetIncompleteHardCount()
	{
		return incompleteHardIndices.Count;
	}

	public Mission[] GetAssignedMissions()
	{
		// At most three missions are returned. Unused slots stay null when fewer than three are
		// assigned.
		Mission[] toReturn = new Mission[3];
		int num = 0;

		int poolAmount = missionPool.Length;

		for (int i = 0; i < poolAmount; i++)
		{
			// Walks the pool in index order, so the first three assigned missions are kept.
			if (missionPool[i].isAssigned == true)
			{
				if (num < toReturn.Length)
				{
					if (missionPool[i].isComplete)
					{
						missionPool[i].isComplete = false;
						missionPool[i].currentValue = 0;
					}
						
					toReturn[num] = missionPool[i];
				}
				else
				{
					// Every assigned mission after the third is unassigned, its progress is
					// cleared and it returns to its incomplete list. For example, with five
					// assigned, the fourth and fifth are released.
					missionPool[i].isAssigned = false;
					missionPool[i].isComplete = false;
					missionPool[i].currentValue = 0;
					AddIncompleteIndex(i, missionPool[i].difficultyFactor);
				}
				
				num++;
			}
		}
		return toReturn;
	}

	public void ResetPool()
	{
		// Clear the incomplete lists
		incompleteEasyIndices.Clear();
		// Every mission goes back into a list regardless of its saved state, and the setters below
		// overwrite the stored flags and values.
		incompleteMediumIndices.Clear();
		incompleteHardIndices.Clear();

		// Set missions to incompletes
		int poolAmt = missionPool.Length;
		for (int i = 0; i < poolAmt; i++)
		{
			missionPool[i].isComplete = false;
			missionPool[i].isAssigned = false;
			missionPool[i].currentValue = 0;
			if (missionPool[i].difficultyFactor == 1)
			{
				incompleteEasyIndices.Add(i);
			}
			else if (missionPool[i].difficultyFactor == 2)
			{
				incompleteMediumIndices.Add(i);
			}
			else if (missionPool[i].difficultyFactor == 3)
			{
				incompleteHardIndices.Add(i);
			}
		}


	}

	private bool ReadXML()
	{
		int count;
		TextAsset mText = (TextAsset)Resources.Load("Missions", typeof(TextAsset));
		MemoryStream XMLStream = new MemoryStream(mText.bytes);
		XmlTextReader XMLReader = new XmlTextReader(XMLStream);
		float completeAmount;
		int coinReward;

		MISSIONS type;
		ObjectType rewardType;
		bool valset;
		int difficulty;
		
		string attr_value;
		string attr_description;
		string attr_reward;
		string attr_type;
		string attr_persist;
		string attr_difficulty;
		string attr_icon;
		string attr_rewardType;

		// Fill our mission array
		int i = 0; // this is our missions index
		while (XMLReader.Read())
		{
			attr_value = null;
			attr_description = null;
			attr_reward = null;
			attr_type = null;
			attr_persist = null;
			attr_difficulty = null;
			attr_icon = null;
			attr_rewardType = null;

			// Get our missions count
			if (XMLReader.IsStartElement("missions"))
			{
				// The missions element must come before any mission element; otherwise missionPool
				// is still null and loading stops with false.
				int.TryParse(XMLReader.GetAttribute("count"), out count);
				if (count > 0)
				{
					missionPool = new Mission[count];
				}
			}
			// Read each mission
			else if (XMLReader.IsStartElement("mission"))
			{
				if (missionPool == null || missionPool.Length <= 0)
				{
					Debug.Log("No mission count");
					return false;
				}
				
				// Get mission type
				attr_type = XMLReader.GetAttribute("type");
				if (attr_type != null)
				{
					type = (MISSIONS)System.Enum.Parse(typeof(MISSIONS), attr_type);
				}
				else
				{
					Debug.Log("MISSION " + i + " missing type");
					return false;
				}
				
				// Get Goal Value
				attr_value = XMLReader.GetAttribute("value");
				if (attr_value != null)
				{
					// The value attribute is parsed as an int, so "2.5" fails and the goal becomes
					// 0. The result is stored as a float goal.
					int.TryParse(attr_value, out count);
					completeAmount = count;
				}
				else
				{
					Debug.Log("MISSION " + i + " missing value");
					return false;
				}
				
				// Get Description
				attr_description = XMLReader.GetAttribute("description");
				if (attr_description == null)
				{
					Debug.Log("MISSION " + i + " missing description");
					return false;
				}
				
				// Get Reward
				attr_reward = XMLReader.GetAttribute("reward");
				if (attr_reward != null)
				{
					int.TryParse(attr_reward, out coinReward);
				}
				else
				{
					Debug.Log("MISSION " + i + " missing reward");
					return false;
				}
				
				attr_rewardType = XMLReader.GetAttribute("rewardType");
				if (attr_rewardType != null)
				{
					// Enum.Parse throws if the name is not an ObjectType member. A missing
					// rewardType defaults to Power.
					rewardType = (ObjectType)System.Enum.Parse(typeof(ObjectType), attr_rewardType);
				}
				else
				{
					rewardType = ObjectType.Power;
				}
				
				// Get difficulty count
				attr_difficulty = XMLReader.GetAttribute("difficulty");
				if (attr_difficulty != null)
				{
					int.TryParse(attr_difficulty, out difficulty);
				}
				else
				{
					Debug.Log("MISSION " + i + " missing difficulty");
					return false;
				}
				
				// Get if it persist
				attr_persist = XMLReader.GetAttribute("persist");
				if (attr_persist != null)
				{
					if (attr_persist.Contains("true"))
					{
						valset = true;
					}
					else
					{
						valset = false;
					}
				}
				else
				{
					valset = true;
				}
				
				// Get the missions's icon style name
				attr_icon = XMLReader.GetAttribute("icon");
				if (String.IsNullOrEmpty(attr_icon))
				{
					Debug.Log("MISSION " + i + " missing icon");
					return false;
				}
				
				// i counts mission elements in file order, so "count" must be at least the number
				// of mission elements. The constructor loads saved state for this mission.
				missionPool[i] = new Mission(attr_description, completeAmount, coinReward, type, valset, i);
				missionPool[i].difficultyFactor = difficulty;
				missionPool[i].styleName = attr_icon;
				missionPool[i].rewardType = rewardType;
				i++;
			}
		}

		return true;
	}

}


public class Mission
{
	public string sDescription;
	public MISSIONS missionType;
	/// <summary>
	/// Backing value for currentValue. The constructor loads it from storage only when bPersist is
	/// true.
	/// </summary>
	float _currentValue;
	public float completeValue;
	public int coinReward;
	public ObjectType rewardType;
	public int difficultyFactor; //1 - easy  2- medium  3 - hard (can be extended)
	public string styleName;
	
	// Complete
	bool _isComplete = false;
	// Currently assigned
	bool _isAssigned = false;
	public int indexID;
	// Is persisted
	public bool bPersist = true;
	public Mission(string description, float completeAmount, int reward, MISSIONS type, bool persist, int index)
	{
		sDescription = description;
		completeValue = completeAmount;
		coinReward = reward;
		missionType = type;
		bPersist = persist;
		indexID = index;

		// Storage keys join the type name and the goal. A type T with completeValue 500 uses
		// "T500", "T500Assigned" and "T500Value", so missions with equal type and goal share saved
		// state.
		_isComplete = (FastPlayerPrefs.GetInt(missionType.ToString() + completeValue.ToString(), 0) == 1 ? true: false);
		_isAssigned = (FastPlayerPrefs.GetInt(missionType.ToString() + completeValue.ToString() + "Assigned", 0) == 1 ? true: false);
		if (bPersist)
		{
			_currentValue = FastPlayerPrefs.GetFloat(missionType.ToString() + completeValue.ToString() + "Value", 0);
		}
		
		// A mission saved as both assigned and complete is reopened with zero progress. The
		// setters also save this corrected state.
		if (isAssigned == true && isComplete == true)
		{
			isComplete = false;
			currentValue = 0;
		}
	}

	public float currentValue 
	{
		get { return _currentValue; }
		set 
		{
			_currentValue = value;
			
			// Reaching the goal sets isComplete, which also unassigns the mission. For example,
			// with completeValue 10, setting 12 completes it. Dropping below the goal never clears
			// completion here.
			if (_currentValue >= completeValue)
			{
				isComplete = true;
			}
			
			if (bPersist)
			{
				FastPlayerPrefs.SetFloat(missionType.ToString() + completeValue.ToString() + "Value", _currentValue);
			}
		}
	}
	
	public bool isComplete
	{
		get { return _isComplete; }
		set
		{
			_isComplete = value;
			
			if (_isComplete)
			{
				// A completed mission never stays assigned, so GetAssignedMissions stops returning
				// it.
				isAssigned = false;
			}
			
			// The flag is written on every set, including false.
			FastPlayerPrefs.SetInt(missionType.ToString() + completeValue.ToString(), (_isComplete ? 1 : 0));
		}
	}

	public bool isAssigned
	{
		get { return _isAssigned; }
		set
		{
			_isAssigned = value;
			FastPlayerPrefs.SetInt(missionType.ToString() + completeValue.ToString() + "Assigned", (_isAssigned ? 1 : 0));
		}
	}
	
	public void SaveCurrentValue()
	{
		if (bPersist)
		{
			FastPlayerPrefs.SetFloat(missionType.ToString() + completeValue.ToString() + "Value", _currentValue);
		}
	}
	
}

public class Achievement
{
	public string achieveID;
	
	public float goalCount;
	public bool complete = false;
	public ACHIEVEMENTS achieveType;
	float _currentCount = 0.0f;
	public bool bPersist = true;
	
	public Achievement(string id, bool persist, ACHIEVEMENTS type)
	{
		achieveID = id;
		bPersist = persist;
		achieveType = type;
		
		if (bPersist == true)
		{
			// Progress is stored under the type name plus "Count". The completion flag is stored
			// under achieveID itself.
			_currentCount = FastPlayerPrefs.GetFloat(achieveType.ToString() + "Count", 0);
		}
		else
		{
			_currentCount = 0;
		}
		
		complete = (FastPlayerPrefs.GetInt(achieveID, 0) == 1 ? true: false);
	}
	
	public float currentCount 
	{
		get { return _currentCount; }
		set 
		{
			_currentCount = value;
			// Once complete, the new count is still kept in memory but is no longer checked or
			// saved.
			if (!complete)
			{
				// The non-zero test stops a goal of 0 from completing at a count of 0.
				if (_currentCount >= goalCount && _currentCount != 0)
				{
					Completed(Railrider.Instance);
				}
				
				if (bPersist)
				{
					FastPlayerPrefs.SetFloat(achieveType.ToString() + "Count", _currentCount);
				}
			}
		}
	}
	
	public void SaveCurrentCount()
	{
		if (bPersist)
		{
			FastPlayerPrefs.SetFloat(achieveType.ToString() + "Count", _currentCount);
		}
	}
	
	public void ReportAchievement(Railrider _rr)
	{
		if ((!complete) && (achieveType != ACHIEVEMENTS.The_Champ))
		{
			// Only report if logged in
			if (_rr.isPlayerAuthenticatedViaGameCenter)
			{
				// Progress is sent as a percentage. For example, 3 of a goal of 12 reports 25.
				float percent = ((currentCount / goalCount) * 100.0f);
				GameCenterBinding.reportAchievement(achieveID, percent);
			}
			// Logged even when the player is not authenticated and nothing was sent.
			Debug.Log("Reported achieve " + achieveID);
		}
	}

	public void Completed(Railrider _rr)
	{
		complete = true;
		
		// Marked complete and saved before any reporting, so it counts as complete even if nothing
		// is sent to Game Center.
		FastPlayerPrefs.SetInt(achieveID, 1);
		
		// A null rider still reports when GameCenterBinding says the player is authenticated. A
		// rider that sets shouldAvoidGameCenterBanners suppresses the report.
		if ((null != _rr && _rr.isPlayerAuthenticatedViaGameCenter) || GameCenterBinding.isPlayerAuthenticated())
		{
			if (null == _rr || (false == _rr.shouldAvoidGameCenterBanners))
				GameCenterBinding.reportAchievement(achieveID, 100);
		}
	}
}

public class ModelHelper : MonoBehaviour
{
	/// <summary>
	/// Set by InitVars and hidden from the Inspector so it is not serialized as editable data.
	/// </summary>
	[HideInInspector]
	public bool varsInitialized;

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
	}
	
	public virtual void OnEnable()
	{
		// Invoke with zero delay runs InitVars after OnEnable returns, not inside it, and this
		// happens again on each enable.
		this.Invoke("InitVars", 0f);
	}

	public virtual void OnDisable()
	{
		// Cancels a pending InitVars so a component disabled in the same frame does not
		// initialize.
		if(IsInvoking("InitVars")){
			CancelInvoke("InitVars");
		}
	}
	
	virtual public void InitVars()
	{
		// Overrides should call this base method, or varsInitialized stays false.
		varsInitialized = true;
	}
}
