using UnityEngine;

public class GameInfo_FPS : GameInfoBase
{
	// @param	updateInterval	The current FPS at a time intervals.
	public float updateInterval = 0.5f;
	private float accum; 	// FPS accumulated over the interval
	private int frames; 	// Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private Color last_color_ = Color.white;
	private string last_info_ = string.Empty;

	public GameInfo_FPS()
	{

	}

	/// <summary>
	/// Text of the last completed interval; empty until the first interval ends.
	/// </summary>
	public override string getInfo()
	{
		return last_info_;
	}

	public override Color getNowColor()
	{
		return last_color_;
	}

	void Awake()
	{

	}

	void Start()
	{
		timeleft = updateInterval;
	}

	void Update()
	{
		timeleft -= Time.deltaTime;
		// Each frame adds its own rate scaled by timeScale; fps is the mean over the interval.
		// Example: deltaTime 0.02 at timeScale 1 adds 50.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if (timeleft <= 0.0)
		{
			float fps = accum / frames;

			last_info_ = string.Format("FPS : {0:F2}\n",fps);

			// Below 10 FPS shows red, below 30 yellow, otherwise white.
			if(fps < 10.0f)
			{
				last_color_ = Color.red;
			}
			else if(fps < 30.0f)
			{
				last_color_ = Color.yellow;
			}
			else
			{
				last_color_ = Color.white;
			}

			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
