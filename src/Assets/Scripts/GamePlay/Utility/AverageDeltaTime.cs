// The game's frame-step averager (missing from the decompile): a self-creating singleton that averages the step of the last few frames.
using UnityEngine;

/// <summary>
/// Averages the frame step over the last five frames, separately for Update, LateUpdate, OnGUI and
/// real time.
/// </summary>
public class AverageDeltaTime : MonoBehaviour
{
	const int frames = 5;

	static AverageDeltaTime _instance;
	public static AverageDeltaTime Instance
	{
		get
		{
			// Created on first access and marked DontDestroyOnLoad, so one instance survives scene
			// loads.
			if (null == _instance)
			{
				GameObject go = new GameObject("AverageDeltaTime");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<AverageDeltaTime>();
			}
			return _instance;
		}
	}

	public static float DtOnUpdate { get; private set; }
	public static float DtOnLateUpdate { get; private set; }
	public static float DtOnGUI { get; private set; }
	public static float RealDtOnUpdate { get; private set; }

	float[] update = new float[frames], lateUpdate = new float[frames], gui = new float[frames], real = new float[frames];
	/// <summary>
	/// lastGuiFrame starts at -1, so the first OnGUI call always records a sample.
	/// </summary>
	int updateCount, lateUpdateCount, guiCount, realCount, lastGuiFrame = -1;
	float lastRealtime;

	void Awake()
	{
		lastRealtime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		DtOnUpdate = Add(update, ref updateCount, Time.deltaTime);
		// Uses realtimeSinceStartup, so this average ignores Time.timeScale.
		RealDtOnUpdate = Add(real, ref realCount, Time.realtimeSinceStartup - lastRealtime);
		lastRealtime = Time.realtimeSinceStartup;
	}

	void LateUpdate()
	{
		DtOnLateUpdate = Add(lateUpdate, ref lateUpdateCount, Time.deltaTime);
	}

	void OnGUI()
	{
		// OnGUI can run several times per frame; only the first call in a frame adds a sample.
		if (lastGuiFrame != Time.frameCount)
		{
			lastGuiFrame = Time.frameCount;
			DtOnGUI = Add(gui, ref guiCount, Time.deltaTime);
		}
	}

	static float Add(float[] samples, ref int count, float dt)
	{
		// The samples form a ring buffer. After two samples of 0.02 and 0.04, n is 2 and the
		// result is 0.03; from the fifth sample on, it averages the last five.
		samples[count++ % frames] = dt;
		int n = Mathf.Min(count, frames);
		float sum = 0f;
		for (int i = 0; i < n; i++)
		{
			sum += samples[i];
		}
		return sum / n;
	}
}
