using UnityEngine;
using System;

/// <summary>Displays the beta credit graphic.<br/></summary>
public class GraphicHelper_Credit : GraphicHelper
{
	/// <summary>The credit header label.<br/></summary>
	public UILabel header;
	/// <summary>The credit body label.<br/></summary>
	public UILabel body;
}

/// <summary>
/// Shows this-run, personal-best and all-time counts on labels. Values are read only in Init.
/// </summary>
public class GraphicHelper_FuseCount : GraphicHelper
{
	/// <summary>Labels that say X foobars have been destroyed this run.<br/></summary>
	public UILabel[] thisRunLabels;
	/// <summary>Labels that say X foobars were destroyed max in a single run.<br/></summary>
	public UILabel[] personalBestLabels;
	/// <summary>Labels that say X foobars have been fused total all time.<br/></summary>
	public UILabel[] allTimeLabels;

	/// <summary>For now, this is set at initialization and only updated inside <see cref="Init"/>.<br/> This may change later if there is a way to increment in real time when the spline is being replaced.</summary>
	public int thisRunCount = 0;

	public string singularItemName = string.Empty;
	public string pluralItemName = string.Empty;
	public string thisRunText = "{0} {1} 已毁灭";
	public string personalBestText = "个人最佳: {0}";
	public string allTimeText = "全部: {0}";

	/// <summary>Polls the scene and caches any references as necessary.<br/> Invoked by <see cref="OnEnable"/>.          </summary>
	public override void Init()
	{
		// Run the base first so _rr is cached.
		base.Init ();

		// Without these, the labels keep whatever text they had.
		if (null == _rr || null == _rr.fallingGuide)
		{
			return;
		}

		// Falls back to 0 when there are no cycle stats.
		thisRunCount = null != _rr && null != _rr.cycleStats ? _rr.cycleStats.cyclesComplete : 0;
		// Each lookup passes the previous value as its fallback, so with no stored keys all three
		// counts match.
		int mostCyclesComplete = FastPlayerPrefs.GetInt("mostCyclesComplete", thisRunCount);
		int totalWorldSaves = FastPlayerPrefs.GetInt("totalWorldSaves", mostCyclesComplete);

		// Labels are set only when the array has entries and the matching format text is
		// non-empty.
		if (null != thisRunLabels && thisRunLabels.Length > 0 && false == String.IsNullOrEmpty(thisRunText))
		{
			foreach (var label in thisRunLabels)
			{
				if (null != label)
				{		
				var txt = "已毁灭-" + thisRunCount.ToString();
				print("txt1 = " + txt);
				label.text = txt;
				}
				else
				{
					// Null entries are logged and skipped; the remaining labels are still set.
					Debug.LogWarning(name+"::GraphicHelper_FuseCount::Init] null thisRunLabel");
				}
			}
		}
		
		if (null != personalBestLabels && personalBestLabels.Length > 0 && false == String.IsNullOrEmpty(personalBestText))
		{
			foreach (var label in personalBestLabels)
			{
				if (null != label)
				{
					var txt = "个人最佳-" + mostCyclesComplete.ToString();
					print("txt2 = " + txt);
					label.text = txt;
				
				}
				else
				{
					Debug.LogWarning(name+"::GraphicHelper_FuseCount::Init] null personalBestLabel");
				}
			}
		}
		
		if (null != allTimeLabels && allTimeLabels.Length > 0 && false == String.IsNullOrEmpty(allTimeText))
		{
			foreach (var label in allTimeLabels)
			{
				if (null != label)
				{
					var txt = "全部-" + totalWorldSaves.ToString();
					print("txt3 = " + txt);
					label.text = txt;
				
				}
				else
				{
					Debug.LogWarning(name+"::GraphicHelper_FuseCount::Init] null label");
				}
			}
		}
	}
}

/// <summary>A <see cref="GraphicHelper"/> extension for player info, like name and scores.<br/></summary>
public class GraphicHelper_PlayerInfo : GraphicHelper
{
	/// <summary>The labels to show the info.</summary>
	public UILabel[] labels;
	
	/// <summary>The text format to show the info, e.g. "Best Score: {0:N0}".</summary>
	public string text;

	/// <summary>Used to improve frame rate by not updating labels every frame.</summary>
	protected float _nextUpdateLabelsTime = 0f;

	/// <summary>The player's interp cached at initialization.</summary>
	protected double _lastPlayerInterp = 0d;

	/// <summary>Polls the scene and caches any references as necessary.<br/> Invoked by <see cref="OnEnable"/>.          </summary>
	public override void Init()
	{
		base.Init ();

		// Both placement and labels need the player's movComp and the falling guide.
		if (null == _rr || null == _rr.fallingGuide || null == _rr.movComp)
		{
			return;
		}
		
		_lastPlayerInterp = _rr.movComp.interp;

		if (null != _ro && null != _rr.sequenceManager && null != _rr.sequenceManager.defaultSequence)
		{
			// Place this graphic spawnAhead interp ahead of the player on the spline, then snap
			// the transform there.
			_ro.interp = _rr.fallingGuide.IncrementInterp(_rr.movComp.interp, _rr.sequenceManager.defaultSequence.spawnAhead);
			_rr.fallingGuide.LoadTransform(_ro.interp, transform);
		}

		// Clear the timer so a time left over from an earlier lifetime cannot delay the next
		// update.
		_nextUpdateLabelsTime = 0f;
		UpdateLabels(true);
	}

	/// <summary>Sets time scale (e.g. for when MovComp is within my sphere - well, cylinder), and tracks player info.</summary>
	public override void Think(float dt)
	{
		// update per frame:
		base.Think(dt);

		// update per time:
		switch (type)
		{
			// Only player types refresh during play; leaderboard labels keep the text set in Init.
			case ObjectType.Graphic_PlayerScore:
			case ObjectType.Graphic_PlayerDistance:
				UpdateLabels(false);
				break;
		}
	}

	/// <summary>Updates the labels with the proper text.<br/> Could be called inside <see cref="Think"/> at some arbitrary interval.</summary>
	public virtual void UpdateLabels(bool force)
	{
		// Throttled to at most once per 0.1 s unless forced.
		if (false == force && _nextUpdateLabelsTime > Time.time)
		{
			return;
		}
		_nextUpdateLabelsTime = Time.time+0.1f;
		
		if (null != labels && labels.Length > 0 && false == String.IsNullOrEmpty(text))
		{
			foreach (var label in labels)
			{
				if (null != label)
				{
					var formattedText = GetFormattedText();
					// An empty result leaves the label's current text unchanged.
					if (false == String.IsNullOrEmpty(formattedText))
					{
						label.text = formattedText;
					}
				}
				else
				{
					Debug.LogWarning(name+"::GraphicHelper_PlayerInfo::UpdateLabels] null label");
				}
			}
		}
	}

	/// <summary>Gets the text format, applies it to the label.<br/> Ex: "Best Score: ".<br/></summary>
	public virtual string GetFormattedText()
	{
		if (String.IsNullOrEmpty(text))
		{
			return String.Empty;
		}

		switch (type)
		{
			case ObjectType.Graphic_PlayerScore:
			case ObjectType.Graphic_PlayerDistance:
				// Player types supply only arg0. Leaderboard types supply rank, value and alias as
				// args 0 to 2.
				return String.Format(text, GetLabelTextVar0());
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
				return String.Format(text, GetLabelTextVar0(), GetLabelTextVar1(), GetLabelTextVar2());
			default:
				return String.Empty;
		}
	}

	/// <summary>Gets the "zero" text variable to apply to the format.<br/> E.g. {0:N0} already exists on the <see cref="text"/> argument;<br/> this only applies arg0.</summary>
	public virtual string GetLabelTextVar0()
	{
		switch (type)
		{
		case ObjectType.Graphic_PlayerScore:
			// N0 gives group separators and no decimals, e.g. 12345 becomes "12,345" under a
			// culture using commas.
			return _rr.charComp.LocalHighScore.ToString("N0");
		case ObjectType.Graphic_PlayerDistance:
			return _rr.LocalHighDistance.ToString("N0");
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
			if (null != ScoreTracker.instance)
			{
				var leaderboard = ScoreTracker.instance.GetLeaderboardForObjectType(type);
				// currentIndexTable[type] picks which leaderboard entry this type displays.
				return _rr.graphicManager.GetRankForIndexAndLeaderboardList(_rr.graphicManager.currentIndexTable[type], ref leaderboard).ToString("N0");
			}
			else
			{
				return String.Empty;
			}
		default:
			return String.Empty;
		}
	}

	/// <summary>Gets the "one" text variable to apply to the format.<br/> E.g. {1:N0} already exists on the <see cref="text"/> argument;<br/> this only applies arg1.</summary>
	public virtual string GetLabelTextVar1()
	{
		switch (type)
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
			if (null != ScoreTracker.instance)
			{
				var leaderboard = ScoreTracker.instance.GetLeaderboardForObjectType(type);
				return _rr.graphicManager.GetValueForIndexAndLeaderboardList(_rr.graphicManager.currentIndexTable[type], ref leaderboard).ToString("N0");
			}
			else
			{
				return String.Empty;
			}
		default:
			return String.Empty;
		}
	}

	/// <summary>Gets the "two" text variable to apply to the format.<br/> E.g. {2:N0} already exists on the <see cref="text"/> argument;<br/> this only applies arg2.</summary>
	public virtual string GetLabelTextVar2()
	{
		switch (type)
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
			if (null != ScoreTracker.instance)
			{
				var leaderboard = ScoreTracker.instance.GetLeaderboardForObjectType(type);
				return _rr.graphicManager.GetAliasForIndexAndLeaderboardList(_rr.graphicManager.currentIndexTable[type], ref leaderboard);
			}
			else
			{
				return String.Empty;
			}
		default:
			return String.Empty;
		}
	}

	/// <summary>Gets the "three" text variable to apply to the format.<br/> E.g. {3:N0} already exists on the <see cref="text"/> argument;<br/> this only applies arg3.</summary>
	public virtual string GetLabelTextVar3()
	{
		return string.Empty;
	}
}
