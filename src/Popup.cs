/*
 * Shows a message panel with either a single OK button or a Yes/No pair. It stores the callbacks
 * passed to Init and runs them when the matching button handler is called, and every button also
 * plays the shared click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class Popup : MonoBehaviour 
{
	#region delegates
	
	public delegate void PopupDelegate();
	
	public static event PopupDelegate OkButtonCallback;
	
	#endregion
	public Action YesButtonCallback;
	public Action NoButtonCallback;
	
	public Text messageLabel;
	public Button button;

	
	#region unity methods
	
	void Start()
	{
	}
	
	#endregion
	
	#region private methods
	void PlayButtonClickSound()
	{
		if (GameController.SharedController())
		{
			GameController.SharedController().soundManager.PlayButtonClickSound();
		}
	}
	#endregion
	
	#region public methods
	
	public void Init(string text, PopupDelegate buttonClick, bool showButton = true)
	{
		messageLabel.text = text;
		
		gameObject.SetActive(true);
		
		// Plain assignment replaces any earlier handler, and since the event is static, one
		// handler is shared by every Popup.
		OkButtonCallback = buttonClick;

		button.gameObject.SetActive(showButton);
	}
	
	public void SetText(string text){
		messageLabel.text = text;
	}
	public void Init(string text, Action yesCallback, Action noCallback)
	{
		messageLabel.text = text;
		
		gameObject.SetActive(true);
		
		YesButtonCallback = yesCallback;
		NoButtonCallback = noCallback;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public bool IsPopupActive()
	{
		return gameObject.activeSelf;
	}

	public void OkButtonClicked()
	{
		if (OkButtonCallback != null)
		{
			OkButtonCallback();
		}
		
		// Unlike Yes and No, OK does not hide the popup; the callback has to do that if it is
		// wanted.
		PlayButtonClickSound();
	}

	public void YesButtonClicked(){
		if (YesButtonCallback != null){
			YesButtonCallback();
		}
		PlayButtonClickSound();
		Hide();
	}

	public void NoButtonClicked(){
		if (NoButtonCallback != null){
			NoButtonCallback();
		}
		PlayButtonClickSound();
		Hide();
	}
	
	#endregion
}
