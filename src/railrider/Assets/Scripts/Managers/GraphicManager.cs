/*
 * Spawns leaderboard marker objects along the track when the player's score or distance comes near
 * an entry of a fetched leaderboard. Update calls Think, which runs at a random 0.1 to 0.3 s
 * interval of Railrider time. Think calls CheckObjectType for every type to flag entries the
 * player has reached, then TrySpawnAnything spawns at most one flagged type through the object
 * manager's graphics manager. Three tables keyed by object type hold the shared state: a
 * pending-spawn flag, the leaderboard index still to be passed, and a per-type check time.
 * onStartLevelEvent resets these tables and sets the started flag; nothing spawns before it runs,
 * and isSpawningAllowed must then be set true through its setter.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GraphicManager : MonoBehaviour
{
	/// <summary>
	/// Set by onStartLevelEvent and cleared when the falling guide is removed; Think and
	/// CanSpawnRightNow do nothing while it is false.
	/// </summary>
	bool _isLevelStarted;
	bool _isSpawningAllowed;

	/// <summary>
	/// Railrider time before which Think returns at once; level start resets it to 0 so the first
	/// check runs on the next Update.
	/// </summary>
	float _nextThinkTime;
	/// <summary>
	/// Earliest Railrider time for the next spawn, pushed 8 seconds past each successful spawn.
	/// </summary>
	float _nextSpawnTime;

	public bool isSpawningAllowed
	{
		get
		{
			return _isSpawningAllowed;
		}
		set
		{
			_isSpawningAllowed = value;
		}
	}

	/// <summary>
	/// Distance the player must reach before another graphic may spawn; CanSpawnRightNow compares
	/// it with Railrider.distance, level start sets it to 480 to 639, and each spawn moves it 512
	/// to 5120 past the placement point via IncrementInterp.
	/// </summary>
	double _nextAutoSpawnInterp = 480;
	public double nextAutoSpawnInterp
	{
		get
		{
			return _nextAutoSpawnInterp;
		}
		set
		{
			_nextAutoSpawnInterp = value;
		}
	}

    // these are our different graphic object types
    ObjectType[] _objectTypes =
    {
        ObjectType.Graphic_PlayerScore
        ,ObjectType.Graphic_PlayerDistance
        ,ObjectType.Graphic_FriendScore_Today
        ,ObjectType.Graphic_FriendScore_Week
        ,ObjectType.Graphic_FriendScore_AllTime
        ,ObjectType.Graphic_FriendDistance_Today
        ,ObjectType.Graphic_FriendDistance_Week
        ,ObjectType.Graphic_FriendDistance_AllTime
        ,ObjectType.Graphic_OverallScore_Today
        ,ObjectType.Graphic_OverallScore_Week
        ,ObjectType.Graphic_OverallScore_AllTime
        ,ObjectType.Graphic_OverallDistance_Today
        ,ObjectType.Graphic_OverallDistance_Week
        ,ObjectType.Graphic_OverallDistance_AllTime
        ,ObjectType.Invalid
    };

    // contains the value to compare with for each/all graphic object types
	Dictionary<ObjectType,double> _shouldSpawnGraphicTable;
	/// <summary>
	/// Per type, -1 means nothing pending; a value of zero or more is the movement interp at which
	/// CheckObjectType saw the entry reached, and TrySpawnType treats any such value as a spawn
	/// request. The table is built on first read if the level has not started yet.
	/// </summary>
	public Dictionary<ObjectType,double> shouldSpawnGraphicTable
	{
		get
		{
			if(null == _shouldSpawnGraphicTable)
			{
				Init_shouldSpawnGraphicTable();
			}
			
			return _shouldSpawnGraphicTable;
		}
	}

	/// <summary>
	/// Per type, the index of the next leaderboard entry to pass; it starts at the list's last
	/// index and drops by one after each spawn or dropped spawn, so entries are visited from the
	/// end of the list toward index 0, and -1 means no list or none left.
	/// </summary>
	Dictionary<ObjectType,int> _currentIndexTable;
	public Dictionary<ObjectType,int> currentIndexTable
	{
		get
		{
			if(null == _currentIndexTable)
			{
				Init_currentIndexTable();
			}
			
			return _currentIndexTable;
		}
	}

	Dictionary<ObjectType,float> _nextCheckTimeTable;
	public Dictionary<ObjectType,float> nextCheckTimeTable
	{
		get
		{
			if(null == _nextCheckTimeTable)
			{
				Init_nextCheckTimeTable();
			}
			
			return _nextCheckTimeTable;
		}
	}

    /// <summary>
    /// Registers with Railrider so other code reaches this manager through rr.graphicManager.
    /// </summary>
    void Awake()
    {
		Railrider.onStartLevelEvent += onStartLevelEvent;
		ScoreTracker.onFillLeaderboardEvent += onFillLeaderboardEvent;
		Railrider.onFallingGuideSetEvent += onFallingGuideSetEvent;
		
		Railrider rr = Railrider.Instance;
		if( null != rr )
		{
			rr.graphicManager = this;
		}
    }

	/// <summary>
	/// Removes the same three handlers added in Awake, so the static events keep no reference to a
	/// destroyed instance.
	/// </summary>
	void OnDestroy()
	{
		Railrider.onStartLevelEvent -= onStartLevelEvent;
		ScoreTracker.onFillLeaderboardEvent -= onFillLeaderboardEvent;
		Railrider.onFallingGuideSetEvent -= onFallingGuideSetEvent;
	}
	
	void Update()
	{
		Think( AverageDeltaTime.DtOnUpdate );
	}
	
	void Think( float dt )
	{
		Railrider _rr = Railrider.Instance;
		if(null == _rr)
		{
			return;
		}
		
		// Throttle: the random spread set below makes checks run every 0.1 to 0.3 seconds of
		// Railrider time instead of every frame.
		if(_nextThinkTime > _rr.time)
		{
			return;
		}

		_nextThinkTime = _rr.time
				 + UnityEngine.Random.Range(0.1f,0.3f);

		// Nothing is checked or spawned while paused or in credits, without a falling guide,
		// character or movement component, with a dead character, before the level starts, or when
		// interp has not increased since the previous frame.
		if(_rr.isPaused || _rr.isInCredits || null == _rr.fallingGuide || !_isLevelStarted || null == _rr.charComp || !_rr.charComp.alive || null == _rr.movComp || _rr.movComp.prevInterp >= _rr.movComp.interp )
		{
			return;
		}

		
		// Leaderboard checks need Game Center authentication; the walk starts at a random type and
		// wraps once around the array, e.g. with 15 types and start 7 it visits 7 to 14 and then 0
		// to 6.
		if( _rr.isPlayerAuthenticatedViaGameCenter )
		{
			int max = _objectTypes.Length;
			int start = UnityEngine.Random.Range(0,max);
			int idx = start;
			do
			{
				CheckObjectType(_rr, dt, _objectTypes[idx]);
				idx = (idx+1) % max;
			}while(idx != start);
		}
		
		// Runs even without authentication, in which case it can only act on flags already present
		// in the table.
		TrySpawnAnything(_rr, dt);
	}
	
	/// <summary>
	/// Maps a type to the live player value it is compared with: score for score boards, distance
	/// for distance boards, both truncated to long; any other type, such as Invalid, gets
	/// long.MaxValue.
	/// </summary>
	long GetCheckValueForObjectType( Railrider _rr, float dt, ObjectType objectType )
	{
		switch(objectType)
		{
		case ObjectType.Graphic_FriendScore_Today:
		case ObjectType.Graphic_FriendScore_Week:
		case ObjectType.Graphic_FriendScore_AllTime:
		case ObjectType.Graphic_OverallScore_Today:
		case ObjectType.Graphic_OverallScore_Week:
		case ObjectType.Graphic_OverallScore_AllTime:
		case ObjectType.Graphic_PlayerScore:
			return (long)_rr.charComp.score;
			
		case ObjectType.Graphic_FriendDistance_Today:
		case ObjectType.Graphic_FriendDistance_Week:
		case ObjectType.Graphic_FriendDistance_AllTime:
		case ObjectType.Graphic_OverallDistance_Today:
		case ObjectType.Graphic_OverallDistance_Week:
		case ObjectType.Graphic_OverallDistance_AllTime:
		case ObjectType.Graphic_PlayerDistance:
			return (long)_rr.distance;
			
		default:
			break;
		}
		
		return long.MaxValue;
	}
	
	/// <summary>
	/// Flags a leaderboard type once the player's value comes within 80 of the entry at the type's
	/// current index. Example: index 2 holds 1000, so the threshold is 920; a score of 950 sets the
	/// flag to the current interp, while 900 leaves it alone. While the condition holds, each later
	/// check overwrites the flag until TrySpawnType clears it.
	/// </summary>
	void CheckObjectType( Railrider _rr, float dt, ObjectType objectType )
	{
		// Player score and distance types are never flagged here.
		if(objectType == ObjectType.Graphic_PlayerScore || objectType == ObjectType.Graphic_PlayerDistance)
		{
			return;
		}
		
		if(ScoreTracker.instance == null)
		{
			return;
		}
		
		int curIndex = currentIndexTable[objectType];
		
		// -1 means the list was empty or absent when filled, or every entry has already been
		// passed.
		if(curIndex < 0)
		{
			return;
		}
		
		List<GameCenterScore> list = ScoreTracker.instance.GetLeaderboardForObjectType(objectType);
		if( null == list )
		{
			return;
		}
		
		// An index beyond the current list is skipped rather than read.
		if( curIndex >= list.Count )
		{
			return;
		}
		
		long checkValue = GetCheckValueForObjectType(_rr,dt,objectType);
		long idxValue = GetValueForIndexAndLeaderboardList(curIndex,ref list);
		idxValue = idxValue - 80;
		
		if(checkValue >= idxValue)
		{
			shouldSpawnGraphicTable[objectType] = _rr.movComp.interp;
		}
	}
	
	/// <summary>
	/// Tries types in array order, not the randomized order Think uses, and stops at the first
	/// spawn, so at most one graphic appears per Think. Types after that one keep their flags, but
	/// because _nextSpawnTime is now 8 s ahead, leaderboard types still flagged during that wait
	/// are dropped by TrySpawnType.
	/// </summary>
	bool TrySpawnAnything( Railrider _rr, float dt )
	{
		bool ret = false;
		for(int i=0; i<_objectTypes.Length; ++i)
		{
			if(TrySpawnType(_rr,dt,_objectTypes[i]))
			{
				ret = true;
				break;
			}
		}

		return ret;
	}
	
	/// <summary>
	/// All gates must pass: level started and spawning allowed, Railrider time at or past
	/// _nextSpawnTime, and distance at or past nextAutoSpawnInterp.
	/// </summary>
	bool CanSpawnRightNow( Railrider _rr, float dt, ObjectType objectType )
	{
		if(!_isLevelStarted || !isSpawningAllowed)
		{
			return false;
		}
		if(_nextSpawnTime > _rr.time)
		{
			return false;
		}
		if(nextAutoSpawnInterp > _rr.distance)
		{
			return false;
		}
		return true;
	}
	
	bool TrySpawnType( Railrider _rr, float dt, ObjectType objectType )
	{
		// Only types flagged with a value of zero or more go on.
		if(!shouldSpawnGraphicTable.ContainsKey(objectType) || shouldSpawnGraphicTable[objectType] < 0)
		{
			return false;
		}
		if(!CanSpawnRightNow(_rr,dt,objectType))
		{
			// for now, we will skip spawning objects we can't the instant we should
			// we don't want too many (scores) AllTime objects to spawn on accident
            switch (objectType)
            {
                case ObjectType.Graphic_FriendScore_Today:
                case ObjectType.Graphic_FriendScore_Week:
                case ObjectType.Graphic_FriendScore_AllTime:
                case ObjectType.Graphic_FriendDistance_Today:
                case ObjectType.Graphic_FriendDistance_Week:
                case ObjectType.Graphic_FriendDistance_AllTime:
                case ObjectType.Graphic_OverallScore_Today:
                case ObjectType.Graphic_OverallScore_Week:
                case ObjectType.Graphic_OverallScore_AllTime:
                case ObjectType.Graphic_OverallDistance_Today:
                case ObjectType.Graphic_OverallDistance_Week:
                case ObjectType.Graphic_OverallDistance_AllTime:
                    {
                        // Lowering the index means the blocked entry is never shown and the next
                        // check targets the entry below it; player and Invalid types keep their
                        // flag instead.
                        currentIndexTable[objectType]--;
                        shouldSpawnGraphicTable[objectType] = -1;
                    } break;
                default: break;
            }
			
			return false;
		}
		
		// The flag is cleared before spawning, so a failed spawn below leaves the index unchanged
		// and the same entry can be flagged again on a later Think.
		shouldSpawnGraphicTable[objectType] = -1;
		_nextSpawnTime = _rr.time + 8;
		
		// Places the object spawnAhead further along the falling guide than the player's current
		// interp, using the default sequence's setting.
		double placementInterp = _rr.fallingGuide.IncrementInterp(_rr.movComp.interp,_rr.sequenceManager.defaultSequence.spawnAhead);

		// Pooled instance from pool 0 of the graphics ObjectManager, at the guide's position and
		// raw orientation for that interp.
		Transform newGO = _rr.objectManager.graphicsObjectManager.SpawnObject(objectType, _rr.fallingGuide.GetSplinePosition(placementInterp), _rr.fallingGuide.GetRawSplineOrientation(placementInterp), placementInterp, /*fromPool*/true, 0);
		if(null == newGO)
		{
			return false;
		}
		else
		{
	        // The next spawn gate is measured from where this object was placed, a random 512 to
	        // 5120 further on.
	        nextAutoSpawnInterp = Railrider.Instance.fallingGuide.IncrementInterp(placementInterp,UnityEngine.Random.Range(512f,5*1024f));
		}
		
        // After a successful spawn each leaderboard type moves its index one entry down, so the
        // next check targets the following entry; player and Invalid types leave the index table
        // unchanged.
        switch (objectType)
        {
            case ObjectType.Graphic_FriendScore_Today:
                {
                    currentIndexTable[objectType]--;
                }break;
            case ObjectType.Graphic_FriendScore_Week:
                {
                    currentIndexTable[objectType]--;
                }break;
            case ObjectType.Graphic_FriendScore_AllTime:
                {
                    currentIndexTable[objectType]--;
                }break;

            case ObjectType.Graphic_FriendDistance_Today:
                {
                    currentIndexTable[objectType]--;
                }break;
            case ObjectType.Graphic_FriendDistance_Week:
                {
                    currentIndexTable[objectType]--;
                }break;
            case ObjectType.Graphic_FriendDistance_AllTime:
                {
                    currentIndexTable[objectType]--;
                }break;

            case ObjectType.Graphic_OverallScore_Today:
                {
                    currentIndexTable[objectType]--;
                }break;
            case ObjectType.Graphic_OverallScore_Week:
                {
                    currentIndexTable[objectType]--;
                }break;
            case ObjectType.Graphic_OverallScore_AllTime:
                {
                    currentIndexTable[objectType]--;
                }break;

            case ObjectType.Graphic_OverallDistance_Today:
                {
                    currentIndexTable[objectType]--;
                }break;
            case ObjectType.Graphic_OverallDistance_Week:
                {
                    currentIndexTable[objectType]--;
                }break;
            case ObjectType.Graphic_OverallDistance_AllTime:
                {
                    currentIndexTable[objectType]--;
                }break;
            default:
                break;
        }

		return true;
	}
	/// <summary>
	/// Resets per-level state; the fill loop reuses onFillLeaderboardEvent for every
	/// GameCenterScoresType so each type's index starts at its list's last entry, while a type
	/// whose list is null keeps its previous index. Without a ScoreTracker every index becomes -1,
	/// which turns leaderboard checks off.
	/// </summary>
	void onStartLevelEvent()
	{
		Init_shouldSpawnGraphicTable();
		Init_nextCheckTimeTable();
		if(ScoreTracker.instance != null)
		{
			foreach(GameCenterScoresType gameCenterScoresType in Enum.GetValues(typeof(GameCenterScoresType)))
			{
				onFillLeaderboardEvent(gameCenterScoresType);
			}
		}
		else
		{
			Init_currentIndexTable();
		}

		// Spawning stays off until something sets isSpawningAllowed through its setter.
		isSpawningAllowed = false;

		_nextThinkTime = 0;
		_nextSpawnTime = 0;
        // Integer overload of Random.Range, so the value is 480 to 639.
        nextAutoSpawnInterp = UnityEngine.Random.Range(480, 640);

		_isLevelStarted = true;
	}
	
	/// <summary>
	/// Removing the guide (old set, new null) ends the level for this manager; replacing one guide
	/// with another leaves it running.
	/// </summary>
	void onFallingGuideSetEvent(FallingGuide newValue, FallingGuide oldValue)
	{
		if(null != oldValue && null == newValue)
		{
			_isLevelStarted = false;
		}
	}
	
	/// <summary>
	/// Reuses the existing dictionary when present and sets every listed type, Invalid included, to
	/// -1, meaning no pending spawn.
	/// </summary>
	void Init_shouldSpawnGraphicTable()
	{
		if( null == _shouldSpawnGraphicTable )
		{
			_shouldSpawnGraphicTable = new Dictionary<ObjectType, double>();
		}
		
		for(int i=0; i<_objectTypes.Length; ++i)
		{
			_shouldSpawnGraphicTable[_objectTypes[i]] = -1;
		}
	}
	
	/// <summary>
	/// -1 in every entry means no leaderboard entry to check until a fill event sets one.
	/// </summary>
	void Init_currentIndexTable()
	{
		if( null == _currentIndexTable )
		{
			_currentIndexTable = new Dictionary<ObjectType, int>();
		}
		
		for(int i=0; i<_objectTypes.Length; ++i)
		{
			_currentIndexTable[_objectTypes[i]] = -1;
		}
	}
	
	void Init_nextCheckTimeTable()
	{
		if( null == _nextCheckTimeTable )
		{
			_nextCheckTimeTable = new Dictionary<ObjectType, float>();
		}
		
		for(int i=0; i<_objectTypes.Length; ++i)
		{
			_nextCheckTimeTable[_objectTypes[i]] = -1;
		}
	}
	
	/// <summary>
	/// Points the type's index at the last entry of its newly filled list, and an empty list gives
	/// -1; types the converter maps outside the table are ignored. Because ScoreTracker can raise
	/// this again mid-level, a refill restarts the walk from the end of that list.
	/// </summary>
	void onFillLeaderboardEvent( GameCenterScoresType gameCenterScoresType )
	{
		if(ScoreTracker.instance == null)
		{
			return;
		}
		ObjectType objType = ScoreTracker.GetObjectTypeForGameCenterScoresType(gameCenterScoresType);
		
		if(!currentIndexTable.ContainsKey(objType))
		{
			return;
		}
		List<GameCenterScore> list = ScoreTracker.instance.GetLeaderboardForObjectType(objType);
		if(null != list)
		{
			currentIndexTable[objType] = list.Count-1;
		}
	}

	void onScoreTrackerRetrieveScoresCompleteEvent()
	{
	}

	/// <summary>
	/// Bounds-checked readers of one leaderboard entry: a negative or too-large index or a null
	/// list gives an empty string for the text getters and 0 for the numeric ones; the ref
	/// parameter is only read.
	/// </summary>
	public string GetPlayerIdForIndexAndLeaderboardList(int idx, ref List<GameCenterScore> list)
	{
		if(idx < 0 || null == list || idx >= list.Count)
		{
			return string.Empty;
		}
		return list[idx].playerId;
	}

	public string GetAliasForIndexAndLeaderboardList(int idx, ref List<GameCenterScore> list)
	{
		if(idx < 0 || null == list || idx >= list.Count)
		{
			return string.Empty;
		}
		return list[idx].alias;
	}

	public int GetRankForIndexAndLeaderboardList(int idx, ref List<GameCenterScore> list)
	{
		if(idx < 0 || null == list || idx >= list.Count)
		{
			return 0;
		}
		return list[idx].rank;
	}

	public long GetValueForIndexAndLeaderboardList(int idx, ref List<GameCenterScore> list)
	{
		if(idx < 0 || null == list || idx >= list.Count)
		{
			return 0;
		}
		return list[idx].value;
	}

	public string GetFormattedValueForIndexAndLeaderboardList(int idx, ref List<GameCenterScore> list)
	{
		if(idx < 0 || null == list || idx >= list.Count)
		{
			return string.Empty;
		}
		return list[idx].formattedValue;
	}
}
