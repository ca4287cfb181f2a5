/*
 * Keeps a value between zero and a maximum, shows it as the fill fraction of a UIProgressBar on
 * the same object, and raises one-shot events when the fill drops below 30%, below 20% and to
 * empty. Init must come first, because it fetches the bar and sets the maximum. Each event fires
 * once per flag: Init clears all three flags, while Refill and a rising fill clear only the 30%
 * and 20% ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class KTSlider : MonoBehaviour 
{
	#region delegates
	public delegate void KTSliderDelegate();
	
	public event KTSliderDelegate SliderEmpty;
	public event KTSliderDelegate SliderLessThan20;
	public event KTSliderDelegate SliderLessThan30;
	
	#endregion
	
	#region member variables
	private UIProgressBar progressBar;
	
	private bool hasCalledLessThan20Delegate;
	private bool hasCalledLessThan30Delegate;
	private bool hasCalledEmptyDelegate; 
	
	private float minValue;
	private float maxValue;
	
	private float currentValue;
	
	#endregion
	
	#region properties
	
	public float CurrentValue
	{
		get {return currentValue;}
	}
	
	#endregion
	
	#region unity methods
	
	void Start() // Use this for initialization
	{
		AssignSlider();
	}
	
	#endregion
		
	#region private methods
	
	void AssignSlider()
	{
		if (progressBar == null)
		{
			progressBar = this.GetComponent<UIProgressBar>();
		}
	}
	
	#endregion
	
	#region public methods
	
	public void Init(float val)
	{
		// Reset the flags
		hasCalledLessThan20Delegate = false;
		hasCalledLessThan30Delegate = false;
		hasCalledEmptyDelegate = false;
		
		AssignSlider();
		
		minValue = 0;
		maxValue = val;
		
		progressBar.fillAmount = 1.0f;
		currentValue = val;
	}
	
	public bool DecrementSliderValue(float val)
	{
		bool hasJustBecomeEmpty = false;
		
		currentValue -= val;
		
		progressBar.fillAmount = currentValue/maxValue;
		
		// Clamp it within the constraints
		if (currentValue <= minValue)
		{
			currentValue = minValue;
			progressBar.fillAmount = 0;
			
			// The flag and the true result are set only when SliderEmpty has a subscriber, so with
			// no subscriber the call still returns false.
			if (SliderEmpty != null && !hasCalledEmptyDelegate)
			{
				hasCalledEmptyDelegate = true;
				SliderEmpty();
				hasJustBecomeEmpty = true;
			}
		}
		else if (progressBar.fillAmount < 0.3f && SliderLessThan30 != null && !hasCalledLessThan30Delegate)
		{
			// Only one threshold event fires per call. A drop from fill 0.5 to 0.1 raises the 30%
			// event, and the 20% event waits for the next decrement while the fill stays below
			// 0.2.
			SliderLessThan30();
			hasCalledLessThan30Delegate = true;
		}
		else if (progressBar.fillAmount < 0.2f && SliderLessThan20 != null && !hasCalledLessThan20Delegate)
		{
			SliderLessThan20();
			hasCalledLessThan20Delegate = true;
		}
		
		return hasJustBecomeEmpty;
	}
	
	public void IncrementSliderValue(float val)
	{
		currentValue += val;
		
		// Set the progress bar value proportionately
		progressBar.fillAmount = currentValue/maxValue;

		// Clamp it within the constraints
		if (currentValue > maxValue)
		{
			currentValue = maxValue;
			progressBar.fillAmount = 1f;
		}	
		
		// Because of the else-if, at most one flag is cleared per call, and the 20% flag is
		// checked first.
		if (progressBar.fillAmount > 0.2f && hasCalledLessThan20Delegate)
		{
			hasCalledLessThan20Delegate = false;
		}
		else if (progressBar.fillAmount > 0.3f && hasCalledLessThan30Delegate)
		{
			hasCalledLessThan30Delegate = false;
		}
	}
	
	public void IncrementCurrentHealth(float healVal)
	{
		// The heal is scaled by the current fill: at fill 0.5, a healVal of 40 adds 20.
		float incrementalBy = progressBar.fillAmount*healVal;
		
		IncrementSliderValue(incrementalBy);
	}
	
	public void Refill()
	{
		currentValue = maxValue;
		progressBar.fillAmount = 1.0f;
		
		hasCalledLessThan20Delegate = false;
		hasCalledLessThan30Delegate = false;
	}
		
	#endregion
}
