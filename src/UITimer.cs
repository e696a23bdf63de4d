/*
 * Runs a countdown timer. Start(float) sets total and current time and resumes the timer, while
 * Update subtracts the frame delta, shows the time as MM:SS, and calls Stop and then onEnd once
 * current time drops below zero. While running at or below WarningTime, onWarningStart fires once
 * and the panel alpha alternates between 1 and 0 in 1/30 s steps. Pause and Stop restore full
 * alpha if the flicker left the panel hidden.
 */
using UnityEngine;
using System;

[AddComponentMenu("MW Scripts/UI/Timer")]
public class UITimer : MonoBehaviour
{
	public delegate void EventDelegate();
    
	public EventDelegate onStart;
	public EventDelegate onPause;
	public EventDelegate onResume;
	public EventDelegate onStop;
	public EventDelegate onEnd;
	public EventDelegate onWarningStart;
	
	public UILabel timerLabel;	
	
	private float _totalTime = 0.0f;
    
	private float _warningTime = 0.0f;
	private bool mWarningDelegateIsCalled = false;
    
	private bool mIsStopped = true;
	
	/// <summary>
	/// The setter resets CurrentTime and sets WarningTime to 0, which re-arms the warning, so
	/// WarningTime must be set after Start(float).
	/// </summary>
	public float TotalTime
	{
		set
		{
			_totalTime = value;
			this.CurrentTime = value;
			this.WarningTime = 0.0f;
		}
		
		get
		{
			return _totalTime;
		}
	}
    
	public float CurrentTime { get; internal set; }
	public float WarningTime
	{
		set
		{
			_warningTime = value;
			mWarningDelegateIsCalled = false;
		}
		
		get
		{
			return _warningTime;
		}
	}

	private const float FLICKER_TIME = 1.0f/30.0f;	
	private int mCount4Flicker = 0;
	private float mTime4Flicker = 0.0f;
	UIPanelAlphaEx mPanelAlpha;
	GameObject mTimerRoot;

	void Start()
	{
		TotalTime = 0.0f;
		mTimerRoot = MwUtil.FindChildRecursive(transform, "TimerRoot").gameObject;
		mPanelAlpha = gameObject.GetComponentsInChildren<UIPanelAlphaEx>(true)[0];
	}
	
	void Update()
	{
		float changeTime = Time.deltaTime;
		
		// Decrement and expiry check happen in the same frame, so onEnd fires on the frame the
		// time first goes negative.
		if(CurrentTime >= 0.0f && !mIsStopped)
		{
			CurrentTime -= changeTime;
		}
		
		// end delegate
		if(CurrentTime < 0.0f && !mIsStopped)
		{
			Stop();
			if(onEnd != null)
			{
				onEnd();
			}
		}		
		
		// warning delegate
		if(timerLabel != null)
		{
			// The cast binds before the division, so 125.7 becomes 125 and shows "02:05".
			timerLabel.text = string.Format("{0:D2}:{1:D2}",(int)CurrentTime/60, (int)CurrentTime%60);
			if(CurrentTime <= WarningTime && !mIsStopped)
			{
				if(onWarningStart != null && !mWarningDelegateIsCalled)
				{
					mWarningDelegateIsCalled = true;
					onWarningStart();
				}
				
				mTime4Flicker += changeTime;
				
				// Drains the accumulated time below one step but counts only one toggle per frame.
				// For example, 0.08 becomes 0.0467 and then 0.0133, and the count rises by 1.
				if (mTime4Flicker >= FLICKER_TIME)
				{
					while((mTime4Flicker -= FLICKER_TIME) >= FLICKER_TIME);
					mCount4Flicker++;
				}
				
				mPanelAlpha.alpha = mCount4Flicker % 2 == 0 ? 1.0f : 0.0f;
			}
		}
		
		
	}
	
	public void Show()
	{
		NGUITools.SetActive(mTimerRoot, true);
		
		float duration = 0.3f;
		iTween.ValueTo(gameObject, iTween.Hash("from", 4.0f, "to", 1.0f, "time", duration, "onupdate", (Action<float>)((s) =>
        {
			gameObject.transform.localScale = new Vector3(s, s, gameObject.transform.localScale.z);
        }),
        "easetype", iTween.EaseType.easeOutQuint
        ));
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", duration, "onupdate", (Action<float>)((x) =>
        {
			mPanelAlpha.alpha = x;
        }),
        "easetype", iTween.EaseType.easeOutQuint
        ));
	}
	
	public void Hide()
	{
		// Ignored unless alpha is exactly full, so a Hide during a fade-in or a flicker-off does
		// nothing.
		if(mPanelAlpha.alpha < 1.0f)
			return;
		
		float duration = 0.3f;
		
		// Alpha Tween
		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", duration, "onupdate", (Action<float>)((x) => 
		{
			mPanelAlpha.alpha = x;
		}),
        "oncomplete", (Action<float>)((x) => 
        {
			NGUITools.SetActive(mTimerRoot, false);
		}),
        "easetype", iTween.EaseType.easeOutQuint
		));
	}
	
	public void Start(float timeInSeconds)
	{
		// Fades the panel in only when it is effectively invisible.
		if(mPanelAlpha.alpha < 0.01f)
		{
			Show();
		}
		
		mTime4Flicker = 0.0f;
		mCount4Flicker = 0;
		TotalTime = CurrentTime = timeInSeconds;
        mIsStopped = false;
		
        if (onStart != null)
        {
            onStart();
        }
	}
	
	public void Pause()
	{
        mIsStopped = true;
		if (mCount4Flicker % 2 != 0)
			mPanelAlpha.alpha = 1.0f;
        if (onPause != null)
        {
            onPause();
        }
    }
	
    public void Resume()
	{
        mIsStopped = false;
        if (onResume != null)
        {
            onResume();
        }
    }
	
	public void Stop()
	{
		// Runs before onEnd on expiry, so onStop fires first and the label then reads 00:00.
		CurrentTime = 0.0f;
        mIsStopped = true;
		if (mCount4Flicker % 2 != 0)
			mPanelAlpha.alpha = 1.0f;
		
        if (onStop != null)
        {
            onStop();
        }
	}
	
	private static UITimer instance = null;

	/// <summary>
	/// Finds the first UITimer in the scene and caches it, but logs and returns null when there is
	/// none.
	/// </summary>
	public static UITimer Instance
	{
		get
		{
			if (null == instance)
			{
				instance = FindObjectOfType(typeof(UITimer)) as UITimer;
				if (null == instance)
				{
					Debug.Log("Failed to get UITimer.Instance");
				}
			}
			return instance;
		}
	}
}
