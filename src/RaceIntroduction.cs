/*
 * Plays an intro animation through its own child camera and announces OnIntroductionComplete when
 * it ends. Show starts the animation and raises the camera's depth to 5 so it draws above others.
 * Hide, or a Standby activity from the race controller, drops the depth to -5, deactivates the
 * object and publishes the event.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class RaceIntroduction : MonoBehaviour 
{
	public delegate void IntroductionEvent();
	public static event IntroductionEvent OnIntroductionComplete;
	
	void OnEnable()                           
	{
		Ralleria.Race.RaceController.OnRaceController	+= OnRaceController;
	}
	
	void OnDisable()                          
	{
		Ralleria.Race.RaceController.OnRaceController	-= OnRaceController;
	}
	
	public void Show()
	{
		gameObject.GetComponent<Animator>().Play("MalaysiaIntroduction");
		gameObject.GetComponentInChildren<Camera>().depth = 5;
	}
	
	public void Hide()
	{
		Complete();
	}
	
	void Complete()                        
	{
		gameObject.GetComponent<Animator>().StopPlayback();
		
		HideCamera();
		
		PublishEvent();
	}
	
	void OnRaceController( Ralleria.Race.RaceControllerActivity activity )
	{
		switch( activity )
		{
		case Ralleria.Race.RaceControllerActivity.Standby:
			Complete();
			break;
		}
	}
	
	void HideCamera()
	{
		gameObject.GetComponentInChildren<Camera>().depth = -5;
		// Deactivation runs OnDisable, which unsubscribes from the race controller, so later
		// Standby activities no longer reach this object.
		gameObject.SetActive( false );
	}
	
	void PublishEvent()                       
	{
		if( OnIntroductionComplete != null )
		{
			OnIntroductionComplete();
		}
	}
}
