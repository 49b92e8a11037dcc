/*
 * Measures elapsed time against Time.time, as a stopwatch or as a countdown. InitTimer picks the
 * mode and StartTimer records the start. PauseTimer and RestartTimer move the start and end
 * forward by the paused span. StopTimer, or a countdown reaching its end, marks the timer done,
 * and each change raises OnTimer. The readers use the frozen stop time while the timer is paused
 * or done, and the live time otherwise.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
	public enum TimerActivity
	{
		Init,
		Started,
		Paused,
		Restarted,
		Stopped,
		TimesUp,
		Reset
	}
	public delegate void TimerEvent (TimerActivity action);

	public event TimerEvent OnTimer;

	float _startTime;
	float _stopTime;
	float _duration;
	float _endTime;

	bool _isCountdown;
	bool _isDone;
	
	public bool isRunning { get; private set; }
	public bool isPaused { get; private set; }



	void Awake ()
	{
		_startTime = 0f;
		_stopTime = 0f;
		_endTime = 0f;
		isRunning = false;
		// Starting paused with both times at 0 makes the readers report 0 before StartTimer.
		isPaused = true;
		_isDone = false;
	}

	void Update ()
	{
		if (_isCountdown && !_isDone && !isPaused && Time.time >= _endTime) {
			_isDone = true;
			isRunning = false;
			// The stop time is pinned to the exact end, so a finished countdown reads its full
			// duration even when the frame overshoots it.
			_stopTime = _startTime + _duration;
			PublishEvent (TimerActivity.TimesUp);
		}
	}

	void PublishEvent (TimerActivity action)
	{
		if (OnTimer != null) {
			OnTimer (action);
		}
	}

	public void InitTimer ()
	{
		_isDone = false;
		_isCountdown = false;
		PublishEvent (TimerActivity.Init);
	}

	public void InitTimer (float duration)
	{
		_isDone = false;
		_isCountdown = true;
		_duration = duration;
		PublishEvent (TimerActivity.Init);
	}

	public void StartTimer ()
	{
		if (!_isDone) {
			isRunning = true;
			isPaused = false;
			
			
			_startTime = Time.time;
			
			_endTime = _startTime + _duration;
			
			PublishEvent (TimerActivity.Started);
		}
	}

	public void RestartTimer ()
	{
		if (isPaused && !_isDone) {
			isPaused = false;
			// Example: pausing at 10 s and resuming at 13 s shifts start and end by 3, leaving the
			// elapsed time unchanged.
			float stoppedDuration = Time.time - _stopTime;
			_startTime += stoppedDuration;
			_endTime += stoppedDuration;
			PublishEvent (TimerActivity.Restarted);
		}
	}

	public void PauseTimer ()
	{
		if (!isPaused && !_isDone) {
			isPaused = true;
			_stopTime = Time.time;		
			PublishEvent (TimerActivity.Paused);
		}
	}

	public void StopTimer ()
	{
		if (!_isDone) {
			_isDone = true;
			isRunning = false;
			// A paused timer keeps its pause time, so the paused span isn't counted.
			if (!isPaused) {
				_stopTime = Time.time;
			}
			isPaused = false;
			PublishEvent (TimerActivity.Stopped);
		}
	}

	public void ResetTimer ()
	{
		// Reusing Awake zeroes the times but keeps the mode and duration from the last InitTimer.
		Awake ();
		PublishEvent (TimerActivity.Reset);
	}

	public float CurrentTime ()
	{
		if (isPaused || _isDone) {
			return (_stopTime - _startTime);
		} else {
			return (Time.time - _startTime);
		}
	}

	public string CurrentTimeFormatted (int precision)
	{
		if (isPaused || _isDone) {
			return (_stopTime - _startTime).ToString ("F" + precision.ToString ());
		} else {
			return (Time.time - _startTime).ToString ("F" + precision.ToString ());
		}
	}

	public string CurrentTimeFormatted ()
	{
		float timer;
		if (isPaused || _isDone) {
			timer = _stopTime - _startTime;
		} else {
			timer = Time.time - _startTime;
		}
		return BuildTimeSpan (timer);
	}

	public string CurrentLapFormatted ()
	{
		float timer;
		if (isPaused || _isDone) {
			timer = _stopTime - _startTime;
		} else {
			timer = Time.time - _startTime;
		}
		return BuildLapSpan (timer);	
	}

	public string CountdownTimeFormatted (int precision)
	{
		if (isPaused || _isDone) {
			// Remaining time: a duration of 60 with 12.5 elapsed and precision 2 gives 47.50.
			return (_duration - (_stopTime - _startTime)).ToString ("F" + precision.ToString ());
		} else {
			return (_duration - (Time.time - _startTime)).ToString ("F" + precision.ToString ());
		}
	}

	public string CurrentCountdownFormatted ()
	{
		float count;
		if (isPaused || _isDone) {
			count = _duration - (_stopTime - _startTime);
		} else {
			count = _duration - (Time.time - _startTime);
		}
		
		return BuildTimeSpan (count);
	}

	string BuildTimeSpan (float secs)
	{	
		var span = System.TimeSpan.FromSeconds (secs);
		// Example: 75.5 seconds formats as 00:01:15.5.
		int tenths = span.Milliseconds / 100;
		
		return string.Format ("{0:D2}:{1:D2}:{2:D2}.{3:D1}", span.Hours, span.Minutes, span.Seconds, tenths);
	}
	
	string BuildLapSpan (float secs)
	{
		var span = System.TimeSpan.FromSeconds (secs);
		// Hours are dropped here, so 75.5 seconds gives 01:15.50, and an hour or more loses its
		// hours.
		int hundredths = span.Milliseconds / 10;
		
		return string.Format ("{0:D2}:{1:D2}.{2:D2}", span.Minutes, span.Seconds, hundredths);
	}
}
