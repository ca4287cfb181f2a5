/*
 * Keeps three quality toggles in step with the quality stored by Controller. A press stores the
 * new level, then reads it back so only the matching toggle is on, and plays the click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualityButton : MonoBehaviour 
{	
	public Toggle lowToggle;
	public Toggle mediumToggle;
	public Toggle highToggle;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	#region public methods
	
	public void SetQualityLevel()
	{
		Constants.Quality currentQualityLevel = Controller.GetQuality();
		
		bool lowSelected = false;
		bool highSelected = false;
		bool mediumSelected = false;
		
		// A level outside these three cases leaves all toggles off.
		switch (currentQualityLevel)
		{
			case Constants.Quality.kQualityHigh:
				highSelected = true;
				break;
			case Constants.Quality.kQualityMedium:
				mediumSelected = true;
				break;
			case Constants.Quality.kQualityLow:
				lowSelected = true;
				break;
		}
		
		
		lowToggle.isOn = lowSelected;
		mediumToggle.isOn = mediumSelected;
		highToggle.isOn = highSelected;	
		GameController.SharedController().ChangeQuality(true);
	}

	public void ChangeQualitySettings(Constants.Quality newQuality)
	{
		// Storing first matters, because SetQualityLevel reads the level back from Controller
		// rather than taking it as an argument.
		Controller.SetQuality(newQuality);
		SetQualityLevel();
		
		if (GameController.SharedController())
		{
			GameController.SharedController().soundManager.PlayButtonClickSound();
		}
	}
	
	public void HighPressed()
	{
		ChangeQualitySettings(Constants.Quality.kQualityHigh);
	}	
	
	public void MediumPressed()
	{
		ChangeQualitySettings(Constants.Quality.kQualityMedium);
	}	
	
	public void LowPressed()
	{
		ChangeQualitySettings(Constants.Quality.kQualityLow);
	}	
	#endregion
}
