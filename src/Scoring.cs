/*
 * Counts the shown time bonus up toward the total that AddTimeBonus builds, in steps of 108, 53 or
 * 1 each frame; going from 0 to 200, it reads 108, then 161, then rises by 1.
 */
using UnityEngine;

public class Scoring : MonoBehaviour
{

	private int _timeCounter;
	private int _timeTotal;

	private void Awake ()
	{
		_timeCounter = 0;
		_timeTotal = 0;
	}

	private void Update ()
	{
		if (_timeCounter < _timeTotal) {
			if (_timeCounter + 108 < _timeTotal) {
				_timeCounter += 108;
			} else if (_timeCounter + 53 < _timeTotal) {
				_timeCounter += 53;
			} else {
				_timeCounter++;
			}
		}
	}


	public void AddTimeBonus (int score)
	{
		_timeTotal += score;
	}

	public int TimeBonus ()
	{
		return _timeCounter;
	}

	public string TimeBonusFormatted (int padding)
	{
		return _timeCounter.ToString ("D" + padding.ToString ());
	}

}
