using UnityEngine;
using DG.Tweening;
using SWS;

//**CameraInputDemo.cs
//**This script is part of the movement-example

//**USE:
//**Windows: Up to resume the movement through the spline

public class CameraInputDemo : MonoBehaviour
{	
	public string infoText = "Welcome to this customized input example";
	
	private splineMove myMove;
	
	void Start () 
	{
		myMove = gameObject.GetComponent<splineMove>();
		
		//moveToPath is enabled and will cause the object to smoothly move into the path first
		//with StartMove we tell the path that this object is ready to move, but we dont want it to move at once
		myMove.StartMove();
		// Pausing right after StartMove keeps the object waiting until Up is pressed.
		myMove.Pause(0);
	}
	
	void Update () 
	{
		//no camera moves possible without a paused tween
		if(myMove.tween == null || myMove.tween.IsPlaying())
			return;
		
		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			//if we hit up arrow (only Windows) we resume the paused movement
			myMove.Resume();
		}		
	}
	
	void OnGUI()
	{
		//no camera moves possible when tweening
		if(myMove.tween != null && myMove.tween.IsPlaying())
			return;
		
		//some information area
		GUI.Box(new Rect(Screen.width-150,Screen.height/2,150,100), string.Empty);
		Rect r = new Rect(Screen.width-130,Screen.height/2+10,110,90);
		GUI.Label(r, infoText);
	}
	
	/// <summary>
	/// Lets other components replace the text shown while movement is paused.
	/// </summary>
	public void ShowInformation(string text)
	{
		infoText = text;
	}
	
}
