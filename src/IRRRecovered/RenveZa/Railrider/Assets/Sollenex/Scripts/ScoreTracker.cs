/*
 * Holds the Game Center leaderboards and the player's own scores, and fetches them through one
 * chain of requests. The first ScoreTracker constructed becomes the shared instance, reads both
 * leaderboard IDs from Railrider and starts RefreshScores. TryRequestNextGameCenterScores moves
 * _requestedGameCenterScoresType forward and sends one request. FillLeaderboard or
 * FillPlayerScores must then be called with the result; it is stored under that same type before
 * the next request goes out. When the types run out, RetrieveScoresComplete flags suspect all-time
 * entries and raises the completion event.
 */
using System.Collections.Generic;
using System;

public class ScoreTracker
{
	// Member Fields
	protected static ScoreTracker _instance;
	public static ScoreTracker instance
	{
		get
		{
			return _instance;
		}
		// Setting a non-null value runs Initialize at once. The constructor is the only place that
		// sets it, so only the first tracker built is ever initialized.
		private set
		{
			_instance = value;
			if(null != _instance)
			{
				_instance.Initialize();
			}
		}
	}
	
	/// <summary>
	/// Indices into topAllTimePoints and topAllTimeDistance whose values reach the cheating
	/// thresholds. Both lists are rebuilt by DetermineCheaters each time a request chain completes.
	/// </summary>
	public List<int> cheaterPointsIndices;
	public List<int> cheaterDistanceIndices;
	
	/// <summary>
	/// Set to false when a refresh starts, and back to true only after RetrieveScoresComplete has
	/// raised its event.
	/// </summary>
	protected bool _areScoresRetrieved = false;
	public bool areScoresRetrieved
	{
		get
		{
			return _areScoresRetrieved;
		}
	}
	
	/// <summary>
	/// Keeps RefreshScores from starting a second request chain while one is running. Only
	/// RetrieveScoresComplete clears it, so it stays set until the last type has been passed.
	/// </summary>
	protected bool _areScoresBeingRefreshed = false;
	
	private string pointLeaderboardID;	
	private string distanceLeaderboardID;
	
	/// <summary>
	/// Built on first access with a key for every enum value, Invalid and Count included, each
	/// mapped to null. A null entry means no result has been stored for that type, so no lookup
	/// here throws for a missing key.
	/// </summary>
	private Dictionary<GameCenterScoresType, List<GameCenterScore>> _leaderboards;
	public Dictionary<GameCenterScoresType, List<GameCenterScore>> leaderboards
	{
		get
		{
			if(null == _leaderboards)
			{
				_leaderboards = new Dictionary<GameCenterScoresType, List<GameCenterScore>>();
				foreach(GameCenterScoresType scoretype in Enum.GetValues(typeof(GameCenterScoresType)))
				{
					_leaderboards[scoretype] = null;	
				} // End for
			} // End if
			return _leaderboards;
		}
	}
	
	/// <summary>
	/// Shortcut views into leaderboards. Each returns null until its request has been filled, and
	/// again after RefreshScores clears the boards.
	/// </summary>
	public List<GameCenterScore> topAllTimePoints
	{
		get
		{
			return leaderboards[GameCenterScoresType.OverallScore_AllTime];
		}
	}
	
	public List<GameCenterScore> topAllTimeDistance
	{
		get
		{
			return leaderboards[GameCenterScoresType.OverallDistance_AllTime];
		}
	}
	
	public List<GameCenterScore> friendPointScores
	{
		get
		{
			return leaderboards[GameCenterScoresType.FriendScore_AllTime];
		}
	}
	
	public List<GameCenterScore> friendDistanceScores
	{
		get
		{
			return leaderboards[GameCenterScoresType.FriendDistance_AllTime];
		}
	}
	
	/// <summary>
	/// Friends picked by the last SelectFriendHighScoresForPush call. It is discarded at the start
	/// of each call and stays null when that call exits early.
	/// </summary>
	public List<GameCenterScore> friendNotificationScores;
			
	/// <summary>
	/// The first entry of the player-score responses. It is null when a response was null, empty or
	/// began with null, and after RefreshScores resets it.
	/// </summary>
	public GameCenterScore playerPointsScore;
	public GameCenterScore playerDistanceScore;
	
	/// <summary>
	/// Type of the request in flight. Fill calls store their data under this value, which ties each
	/// response to the request just before it.
	/// </summary>
	private GameCenterScoresType _requestedGameCenterScoresType = GameCenterScoresType.Invalid;

	/// <summary>
	/// A leaderboard value at or above these limits is listed by DetermineCheaters.
	/// </summary>
	private long cheatingPointsThreshold = 1000000000L;
	private long cheatingDistanceThreshold = 1600000L;
	
	/// <summary>
	/// Any later instance leaves the shared one in place and never runs Initialize.
	/// </summary>
	public ScoreTracker()
	{
		if(null == instance)
		{
			instance = this;
		}
	}
	
	/// <summary>
	/// The points ID comes from the first gcLeaderBoards entry and the distance ID from the second.
	/// With no Railrider both IDs stay null, so RefreshScores only clears the stored data and sends
	/// nothing.
	/// </summary>
	private void Initialize()
	{
		// Grab the data from Railrider

		Railrider r = Railrider.Instance;
		if (null != r)
		{
			pointLeaderboardID = r.gcLeaderBoards[0].leaderboardId;
    		distanceLeaderboardID = r.gcLeaderBoards[1].leaderboardId;
		} // End if
		
		RefreshScores();
	} // End Method: Initialize
		
	/// <summary>
	/// Each call handles one step. For example, after RefreshScores sets Invalid, the first
	/// increment lands on the next enum value and sends its request. Once the value reaches Count,
	/// the chain ends in RetrieveScoresComplete instead. The value only moves forward while a fill
	/// method keeps calling back.
	/// </summary>
	public void TryRequestNextGameCenterScores()
	{
		// Basically, run through the whole gamut of combinations
		
		_requestedGameCenterScoresType += 1;
		
		if(_requestedGameCenterScoresType >= GameCenterScoresType.Count)
		{
			RetrieveScoresComplete();
			return;
		}

		switch(_requestedGameCenterScoresType)
		{
		case GameCenterScoresType.PlayerScore:
			GameCenterBinding.retrieveScoresForPlayerId(GameCenterBinding.playerIdentifier(), pointLeaderboardID);
			break;
		case GameCenterScoresType.PlayerDistance:
			GameCenterBinding.retrieveScoresForPlayerId(GameCenterBinding.playerIdentifier(), distanceLeaderboardID);
			break;
		case GameCenterScoresType.FriendScore_Today:
			// The boolean argument is true for the Friend types and false for the Overall types.
			// Every list request asks for ranks 1 to 100 of the chosen leaderboard.
			GameCenterBinding.retrieveScores(true, GameCenterLeaderboardTimeScope.Today, 1, 100, pointLeaderboardID);
			break;
		case GameCenterScoresType.FriendScore_Week:
			GameCenterBinding.retrieveScores(true, GameCenterLeaderboardTimeScope.Week, 1, 100, pointLeaderboardID);
			break;
		case GameCenterScoresType.FriendScore_AllTime:
			GameCenterBinding.retrieveScores(true, GameCenterLeaderboardTimeScope.AllTime, 1, 100, pointLeaderboardID);
			break;
		case GameCenterScoresType.FriendDistance_Today:
			GameCenterBinding.retrieveScores(true, GameCenterLeaderboardTimeScope.Today, 1, 100, distanceLeaderboardID);
			break;
		case GameCenterScoresType.FriendDistance_Week:
			GameCenterBinding.retrieveScores(true, GameCenterLeaderboardTimeScope.Week, 1, 100, distanceLeaderboardID);
			break;
		case GameCenterScoresType.FriendDistance_AllTime:
			GameCenterBinding.retrieveScores(true, GameCenterLeaderboardTimeScope.AllTime, 1, 100, distanceLeaderboardID);
			break;
		case GameCenterScoresType.OverallScore_Today:
			GameCenterBinding.retrieveScores(false, GameCenterLeaderboardTimeScope.Today, 1, 100, pointLeaderboardID);
			break;
		case GameCenterScoresType.OverallScore_Week:
			GameCenterBinding.retrieveScores(false, GameCenterLeaderboardTimeScope.Week, 1, 100, pointLeaderboardID);
			break;
		case GameCenterScoresType.OverallScore_AllTime:
			GameCenterBinding.retrieveScores(false, GameCenterLeaderboardTimeScope.AllTime, 1, 100, pointLeaderboardID);
			break;
		case GameCenterScoresType.OverallDistance_Today:
			GameCenterBinding.retrieveScores(false, GameCenterLeaderboardTimeScope.Today, 1, 100, distanceLeaderboardID);
			break;
		case GameCenterScoresType.OverallDistance_Week:
			GameCenterBinding.retrieveScores(false, GameCenterLeaderboardTimeScope.Week, 1, 100, distanceLeaderboardID);
			break;
		case GameCenterScoresType.OverallDistance_AllTime:
			GameCenterBinding.retrieveScores(false, GameCenterLeaderboardTimeScope.AllTime, 1, 100, distanceLeaderboardID);
			break;
		// A value between Invalid and Count that has no case sends no request. Any type added in
		// that range needs a case here to get data.
		default:
			break;
		}

	} // End Method: TryRequestNextGameCenterScores
	
	/// <summary>
	/// The fill events carry the type just stored. The completion event fires once per finished
	/// chain. Each is raised only if it has subscribers.
	/// </summary>
	public static event Action onScoreTrackerRetrieveScoresCompleteEvent;
	public static event Action<GameCenterScoresType> onFillLeaderboardEvent;
	public static event Action<GameCenterScoresType> onFillPlayerScoresEvent;
	
	/// <summary>
	/// Stores the list (null is allowed) under the current type, notifies listeners, then requests
	/// the next type. Listeners therefore see the new board before the next request is sent.
	/// </summary>
	public void FillLeaderboard(List<GameCenterScore> scoreList)
	{
		leaderboards[_requestedGameCenterScoresType] = scoreList;
		
		if(null != onFillLeaderboardEvent)
		{
			onFillLeaderboardEvent(_requestedGameCenterScoresType);	
		}
		
		TryRequestNextGameCenterScores();	
	}

	/// <summary>
	/// Only PlayerScore and PlayerDistance store anything. For any other current type the event
	/// still fires and the chain still moves on.
	/// </summary>
	public void FillPlayerScores(List<GameCenterScore> playerScores)
	{
		switch(_requestedGameCenterScoresType)
		{
		case GameCenterScoresType.PlayerScore:
			if(null != playerScores
				&& playerScores.Count > 0
					&& null != playerScores[0])
			{
				playerPointsScore = playerScores[0];
				
				// The remote value is cast to int and replaces the local high score only when it
				// is larger. For example, remote 1500 against local 1200 sets and saves 1500,
				// while remote 900 leaves 1200.
				int lowscore = (int)playerPointsScore.value;
				
				Railrider r = Railrider.Instance;
				if(null != r 
					&& null != r.charComp
					&& lowscore > r.charComp.LocalHighScore)
				{
					r.charComp.LocalHighScore = (int)playerPointsScore.value;
					r.charComp.SaveLocalHighScore();
				}
				
			} // End if
			else
			{
				playerPointsScore = null;	
			} // End else
			break;
		case GameCenterScoresType.PlayerDistance:
			if(null != playerScores
				&& playerScores.Count > 0 
					&& null != playerScores[0])
			{
				playerDistanceScore = playerScores[0];
				
				// BubbleUp any deltas
				double lowpoints = playerDistanceScore.value;
				
				Railrider rr = Railrider.Instance;
				if(null != rr
					&& lowpoints > rr.LocalHighDistance)
				{
					rr.LocalHighDistance = playerDistanceScore.value;
					rr.SaveLocalHighDistance();
				}
				
			} // End if
			else
			{
				playerDistanceScore = null;	
			} // End else
			break;
		}
		
		if(null != onFillPlayerScoresEvent)
		{
			onFillPlayerScoresEvent(_requestedGameCenterScoresType);
		}
		
		TryRequestNextGameCenterScores();
	}
	
	/// <summary>
	/// Rebuilds both index lists from the all-time overall boards. For example, points values
	/// [2000000000, 500] give cheaterPointsIndices [0], because only the first reaches 1000000000.
	/// A null board yields an empty list, not null.
	/// </summary>
	public void DetermineCheaters()
	{
		if(null != cheaterPointsIndices)
		{
			cheaterPointsIndices.Clear();
			cheaterPointsIndices = null;
		}
		cheaterPointsIndices = new List<int>();
		
		if(null != topAllTimePoints)
		{
			for(int i=0; i < topAllTimePoints.Count; i++)
			{
				if(topAllTimePoints[i].value >= cheatingPointsThreshold)
				{
					cheaterPointsIndices.Add(i);
				}
			} // Endo for
		} // End if
		
		if(null != cheaterDistanceIndices)
		{
			cheaterDistanceIndices.Clear();
			cheaterDistanceIndices = null;
		}
		cheaterDistanceIndices = new List<int>();
		
		if(null != topAllTimeDistance)
		{
			for(int i=0; i < topAllTimeDistance.Count; i++)
			{
				if(topAllTimeDistance[i].value >= cheatingDistanceThreshold)
				{
					cheaterDistanceIndices.Add(i);
				}
			} // Endo for
		} // End if
	} // End Method: DetermineCheaters
	
	/// <summary>
	/// Returns at once while a chain is running, so a second call neither clears nor restarts it.
	/// Otherwise every board and both player scores are cleared, even if no request follows.
	/// Requests start only when both IDs are non-empty and the player is authenticated; otherwise
	/// areScoresRetrieved stays false.
	/// </summary>
	public void RefreshScores()
	{
		if(_areScoresBeingRefreshed)
		{
			return;
		}
		// Toggle
		_areScoresRetrieved = false;
		
		foreach(GameCenterScoresType scoretype in Enum.GetValues(typeof(GameCenterScoresType)))
		{
			if(null != leaderboards[scoretype])
			{
				leaderboards[scoretype].Clear();
				leaderboards[scoretype] = null;
			}
		} // End for
			
		playerPointsScore = null;
		playerDistanceScore = null;
		
		if(string.IsNullOrEmpty(pointLeaderboardID) == false
			&& string.IsNullOrEmpty(distanceLeaderboardID) == false && GameCenterBinding.isPlayerAuthenticated())
		{
			_areScoresBeingRefreshed = true;
			// Resetting to Invalid makes the first increment in TryRequestNextGameCenterScores
			// land on the first requestable type.
			_requestedGameCenterScoresType = GameCenterScoresType.Invalid;
			TryRequestNextGameCenterScores();
		}
	}
	
	
	/// <summary>
	/// Finds the player on the all-time friend points board and picks up to three other friends
	/// into friendNotificationScores. Picks are saved in three FastPlayerPrefs slots, and those IDs
	/// are skipped on the next call. Returns the player's own entry, or null if the board is
	/// missing, has one entry or fewer, the player score is unknown, or no entry matches.
	/// </summary>
	public GameCenterScore SelectFriendHighScoresForPush()
	{
		if(null != friendNotificationScores)
		{
			friendNotificationScores.Clear();
			friendNotificationScores = null;
		}
		
		if(null == friendPointScores)
		{
			return null;
		}
		
		if(friendPointScores.Count <= 1)
		{
			return null;
		}

		if(null == playerPointsScore)
		{
			return null;
		}

		GameCenterScore friendScore = null;
		
		friendNotificationScores = new List<GameCenterScore>();
		
		double playerScore = playerPointsScore.value;
		int friendIndex = -1;

		// Find where the player fits in		
		for(int i=0; i < friendPointScores.Count; i++)
		{
			if(null == friendPointScores[i])
			{
				continue;
			}
			// Entries are matched by playerId with an ordinal string comparison, and null entries
			// are skipped.
			if(string.Compare(friendPointScores[i].playerId, playerPointsScore.playerId) == 0)
			{
				friendIndex = i;
				friendScore = friendPointScores[i];
				break;
			}
		} // End for
		
		if(null == friendScore)
		{
			return null;
		}
		
		// Grab previous
		string prev_01 = FastPlayerPrefs.GetString("FriendNotification01", string.Empty);
		string prev_02 = FastPlayerPrefs.GetString("FriendNotification02", string.Empty);
		string prev_03 = FastPlayerPrefs.GetString("FriendNotification03", string.Empty);
		
		List<string> blacklist = new List<string>{prev_01, prev_02, prev_03};
		
		if(friendIndex == -1)
		{
			// Need to find the next player up from player. Dunno why it couldn't be found
			int randIndex = UnityEngine.Random.Range(0, friendPointScores.Count);
			if(randIndex == friendPointScores.Count)
			{
				randIndex--;
			}
			
			if((friendPointScores.Count - 1) >= 0
				&& string.Compare(prev_01, friendPointScores[randIndex].playerId) != 0
					&& blacklist.Contains(friendPointScores[randIndex].playerId) == false)
			{
				friendNotificationScores.Add(friendPointScores[randIndex]);
				
				FastPlayerPrefs.SetString("FriendNotification01", friendPointScores[randIndex].playerId);
			}
			else
			{
				FastPlayerPrefs.SetString("FriendNotification01", string.Empty);
			}
			
				randIndex = UnityEngine.Random.Range(0, friendPointScores.Count);
				if(randIndex == friendPointScores.Count)
				{
					randIndex--;
				}

				if((friendPointScores.Count - 2) >= 0
					&& string.Compare(prev_02, friendPointScores[randIndex].playerId) != 0
						&& friendNotificationScores.Contains(friendPointScores[randIndex]) == false
							&& blacklist.Contains(friendPointScores[randIndex].playerId) == false)
				{
					friendNotificationScores.Add(friendPointScores[randIndex]);
					
					FastPlayerPrefs.SetString("FriendNotification02", friendPointScores[randIndex].playerId);					
				}
				else
				{
					FastPlayerPrefs.SetString("FriendNotification02", string.Empty);
				}	
				
				randIndex = UnityEngine.Random.Range(0, friendPointScores.Count);
				if(randIndex == friendPointScores.Count)
				{
					randIndex--;
				}
				
				if((friendPointScores.Count - 3) >= 0
					&& string.Compare(prev_03, friendPointScores[randIndex].playerId) != 0
						&& friendNotificationScores.Contains(friendPointScores[randIndex]) == false
								&& blacklist.Contains(friendPointScores[randIndex].playerId) == false)
				{
					friendNotificationScores.Add(friendPointScores[randIndex]);
					
					FastPlayerPrefs.SetString("FriendNotification03", friendPointScores[randIndex].playerId);
				}
				else
				{
					FastPlayerPrefs.SetString("FriendNotification03", string.Empty);
				}
		} // End if
		else
		{
			// We found the player's position
			
			// Choose anyone before the player
			int randIndex = UnityEngine.Random.Range(0, friendIndex);
			if(randIndex == friendIndex)
			{
				randIndex--;
			}
			
			if((friendIndex - 1) >= 0
				&& string.Compare(prev_01, friendPointScores[randIndex].playerId) != 0
					&& blacklist.Contains(friendPointScores[randIndex].playerId) == false)
			{
				friendNotificationScores.Add(friendPointScores[randIndex]);
				
				FastPlayerPrefs.SetString("FriendNotification01", friendPointScores[randIndex].playerId);
			}
			else
			{
				FastPlayerPrefs.SetString("FriendNotification01", string.Empty);
			}
			
				// The second pick comes from up to five entries starting at the player, with
				// maxIndex capped at the board length. A draw equal to friendIndex would be the
				// player, so it is replaced by the entry just above. For example, friendIndex 2 on
				// a 4-entry board draws 2 or 3, and 2 becomes 1. When friendIndex is 0 the
				// fallback is -1, but the friendIndex - 2 check fails first, so that index is
				// never read.
				int maxIndex = UnityEngine.Mathf.Clamp(friendIndex + 5, friendIndex, friendPointScores.Count);
				randIndex = UnityEngine.Random.Range(friendIndex, maxIndex);
				if(randIndex == friendIndex
					|| randIndex == friendPointScores.Count)
				{
					randIndex = friendIndex - 1;
				}

				if((friendIndex - 2) >= 0 
					&& friendIndex < friendPointScores.Count
						&& string.Compare(prev_02, friendPointScores[randIndex].playerId) != 0
							&& friendNotificationScores.Contains(friendPointScores[randIndex]) == false
								&& blacklist.Contains(friendPointScores[randIndex].playerId) == false)
				{
					friendNotificationScores.Add(friendPointScores[randIndex]);
					
					FastPlayerPrefs.SetString("FriendNotification02", friendPointScores[randIndex].playerId);
					
				}
				else
				{
					FastPlayerPrefs.SetString("FriendNotification02", string.Empty);
				}		

				// The third pick again comes from above the player. It is kept only if at least
				// three entries sit above the player, it differs from earlier picks and it is not
				// in the stored slots.
				randIndex = UnityEngine.Random.Range(0, friendIndex);
				if(randIndex == friendPointScores.Count)
				{
					randIndex--;
				}
				
				if((friendIndex - 3) >= 0
					&& string.Compare(prev_03, friendPointScores[randIndex].playerId) != 0
						&& friendNotificationScores.Contains(friendPointScores[randIndex]) == false
								&& blacklist.Contains(friendPointScores[randIndex].playerId) == false)
				{
					friendNotificationScores.Add(friendPointScores[randIndex]);
					
					FastPlayerPrefs.SetString("FriendNotification03", friendPointScores[randIndex].playerId);
					
				}
				else
				{
					FastPlayerPrefs.SetString("FriendNotification03", string.Empty);
				}		
		} // End else
		
		// The player's entry is returned even when no friend passed the checks; the picks
		// themselves are left in friendNotificationScores.
		return friendScore;
	}
	
	/// <summary>
	/// The in-progress flag is cleared before anything else. The cheater lists are ready by the
	/// time the completion event fires. areScoresRetrieved becomes true only after all listeners
	/// return, so a listener that reads it during the event still sees false.
	/// </summary>
	private void RetrieveScoresComplete()
	{
		_areScoresBeingRefreshed = false;
		
		DetermineCheaters();
		
		if(null != onScoreTrackerRetrieveScoresCompleteEvent)
		{
			onScoreTrackerRetrieveScoresCompleteEvent();	
		}
		
		_areScoresRetrieved = true;
	} // End Method: RetrieveScoresComplete
	
	/// <summary>
	/// Maps each leaderboard graphic type to its score type. Any other object type maps to Invalid.
	/// </summary>
	public static GameCenterScoresType GetGameCenterScoresTypeForObjectType(ObjectType objectType)
	{
		switch(objectType)
		{
		case ObjectType.Graphic_PlayerScore:
			return GameCenterScoresType.PlayerScore;
		case ObjectType.Graphic_PlayerDistance:
			return GameCenterScoresType.PlayerDistance;
		case ObjectType.Graphic_FriendScore_Today:
			return GameCenterScoresType.FriendScore_Today;
		case ObjectType.Graphic_FriendScore_Week:
			return GameCenterScoresType.FriendScore_Week;
		case ObjectType.Graphic_FriendScore_AllTime:
			return GameCenterScoresType.FriendScore_AllTime;
		case ObjectType.Graphic_FriendDistance_Today:
			return GameCenterScoresType.FriendDistance_Today;
		case ObjectType.Graphic_FriendDistance_Week:
			return GameCenterScoresType.FriendDistance_Week;
		case ObjectType.Graphic_FriendDistance_AllTime:
			return GameCenterScoresType.FriendDistance_AllTime;
		case ObjectType.Graphic_OverallScore_Today:
			return GameCenterScoresType.OverallScore_Today;
		case ObjectType.Graphic_OverallScore_Week:
			return GameCenterScoresType.OverallScore_Week;
		case ObjectType.Graphic_OverallScore_AllTime:
			return GameCenterScoresType.OverallScore_AllTime;
		case ObjectType.Graphic_OverallDistance_Today:
			return GameCenterScoresType.OverallDistance_Today;
		case ObjectType.Graphic_OverallDistance_Week:
			return GameCenterScoresType.OverallDistance_Week;
		case ObjectType.Graphic_OverallDistance_AllTime:
			return GameCenterScoresType.OverallDistance_AllTime;
		default:
			break;
		}
		return GameCenterScoresType.Invalid;
	} // End Method: GetGameCenterScoresTypeForObjectType
	
	/// <summary>
	/// The inverse mapping. Invalid, Count and any other unlisted value give ObjectType.Invalid.
	/// </summary>
	public static ObjectType GetObjectTypeForGameCenterScoresType(GameCenterScoresType gameCenterScoresType)
	{
		switch(gameCenterScoresType)
		{
		case GameCenterScoresType.PlayerScore:
			return ObjectType.Graphic_PlayerScore;
		case GameCenterScoresType.PlayerDistance:
			return ObjectType.Graphic_PlayerDistance;
		case GameCenterScoresType.FriendScore_Today:
			return ObjectType.Graphic_FriendScore_Today;
		case GameCenterScoresType.FriendScore_Week:
			return ObjectType.Graphic_FriendScore_Week;
		case GameCenterScoresType.FriendScore_AllTime:
			return ObjectType.Graphic_FriendScore_AllTime;
		case GameCenterScoresType.FriendDistance_Today:
			return ObjectType.Graphic_FriendDistance_Today;
		case GameCenterScoresType.FriendDistance_Week:
			return ObjectType.Graphic_FriendDistance_Week;
		case GameCenterScoresType.FriendDistance_AllTime:
			return ObjectType.Graphic_FriendDistance_AllTime;
		case GameCenterScoresType.OverallScore_Today:
			return ObjectType.Graphic_OverallScore_Today;
		case GameCenterScoresType.OverallScore_Week:
			return ObjectType.Graphic_OverallScore_Week;
		case GameCenterScoresType.OverallScore_AllTime:
			return ObjectType.Graphic_OverallScore_AllTime;
		case GameCenterScoresType.OverallDistance_Today:
			return ObjectType.Graphic_OverallDistance_Today;
		case GameCenterScoresType.OverallDistance_Week:
			return ObjectType.Graphic_OverallDistance_Week;
		case GameCenterScoresType.OverallDistance_AllTime:
			return ObjectType.Graphic_OverallDistance_AllTime;
		default:
			break;
		}
		
		return ObjectType.Invalid;
	} // End Method: GetObjectTypeForGameCenterScoresType
	
	/// <summary>
	/// Unlisted object types resolve to the Invalid key. That key exists in leaderboards, so the
	/// lookup returns its entry instead of throwing.
	/// </summary>
	public List<GameCenterScore> GetLeaderboardForObjectType(ObjectType objectType)
	{
		return leaderboards[GetGameCenterScoresTypeForObjectType(objectType)];
	} // End Method: GetLeaderboardForObjectType

} // End Class: ScoreTracker
