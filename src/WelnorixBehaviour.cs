/*
 * Timer accumulates frame time and reports through Reached once the count exceeds its limit,
 * optionally resetting on that check; manual timers advance only through IncrementTime.
 * WelnorixBehaviour is a base component that creates its timer list and caches the Rigidbody2D and
 * starting scale in Awake, then ticks every timer in Update. It also wraps the transform's 2D
 * position and z rotation as properties. Subclasses that override Awake or Update need to call the
 * base versions.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Timer
{

	bool manual;
	public float time;
	float counter;

	bool resetAutomatically;

	public Timer(float _time, bool _manual, bool _resetAutomatically)
	{
		time = _time;
		manual = _manual;
		resetAutomatically = _resetAutomatically;
	}

	public bool Reached()
	{
		// The comparison is strictly greater, so after SendToEnd sets counter equal to time,
		// Reached stays false until the next increment adds time.
		if(counter > time)
		{
			if(resetAutomatically)
			{
				Reset();
			}
			return(true);
		}
		return(false);
	}

	public void Reset()
	{
		counter = 0;
	}

	public void SendToEnd()
	{
		counter = time;
	}

	public void IncrementTime()
	{
		counter += Time.deltaTime;
	}


	public void Update()
	{
		if(!manual)
		{
			IncrementTime();
		} 
	}

}

public class WelnorixBehaviour : MonoBehaviour {

	List<Timer> timers;
	public Vector2 pos
	{
		get
		{
			return(transform.position);
		}
		set
		{
			transform.position = value;
		}
	}

	Rigidbody2D _rb;
	public Rigidbody2D rb
	{
		get
		{
			return(_rb);
		}
		set
		{
			_rb = value;
		}
	}

	Vector2 _originalScale;
	public Vector2 originalScale
	{
		get
		{
			return(_originalScale);
		}
	}

	/// <summary>
	/// The timer list is created in Awake, so this must not be called before Awake runs.
	/// </summary>
	public Timer AddTimer(float time, bool manual = false, bool resetAutomatically = true)
	{
		timers.Add(new Timer(time, manual, resetAutomatically));
		return(timers[timers.Count - 1]);
	}

	public float angle
	{
		get
		{
			return(transform.eulerAngles.z);
		}
		set
		{
			// Setting the angle also clears any x and y rotation.
			transform.eulerAngles = new Vector3(0, 0, value);
		}
	}

	protected virtual void Awake () {
		timers = new List<Timer>();
		_rb = GetComponent<Rigidbody2D>();
		_originalScale = transform.localScale;
	}

	protected virtual void Update () {
		foreach(Timer timer in timers)
		{
			timer.Update();
		}
	}
}
