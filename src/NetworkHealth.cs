/*
 * Drives a health display on an EnergyBar that turns to face the main camera each frame. Init sets
 * the range and remembers the bar's starting color. SetCurrentValue recolors the bar by thresholds
 * and hides it at zero. SetDefaultColor restores the remembered color.
 */
using EnergyBarToolkit;
using UnityEngine;

public class NetworkHealth : MonoBehaviour
{
	public EnergyBar energyBar;

	private Color defaultColor = Color.white;

	private void Update()
	{
		if (base.gameObject.activeSelf)
		{
			this.energyBar.transform.LookAt(Camera.main.transform);
		}
	}

	public void Init(int health)
	{
		this.energyBar.SetValueMax(health);
		this.energyBar.SetValueMin(0);
		this.energyBar.SetValueCurrent(health);
		// White means the color has not been captured yet, so it is read from the renderer on the
		// first Init.
		if (this.defaultColor == Color.white)
		{
			FilledRendererUGUI filledRenderer = this.energyBar.gameObject.GetComponent<FilledRendererUGUI>();
			this.defaultColor = filledRenderer.spriteBarColor;
		}
	}

	public void SetDefaultColor()
	{
		FilledRendererUGUI filledRenderer = this.energyBar.gameObject.GetComponent<FilledRendererUGUI>();
		filledRenderer.spriteBarColor = this.defaultColor;
	}

	public void SetCurrentValue(int updatedHealth)
	{
		this.energyBar.SetValueCurrent(updatedHealth);
		FilledRendererUGUI filledRenderer = this.energyBar.gameObject.GetComponent<FilledRendererUGUI>();
		// For example, at 25 health the bar turns yellow and at 8 it turns red; above 30 the
		// current color is left as it is.
		if (updatedHealth <= 10)
		{
			if (filledRenderer.spriteBarColor != Color.red)
			{
				filledRenderer.spriteBarColor = Color.red;
			}
		}
		else if (updatedHealth <= 30 && filledRenderer.spriteBarColor != Color.yellow)
		{
			filledRenderer.spriteBarColor = Color.yellow;
		}
		if (updatedHealth <= 0)
		{
			this.energyBar.gameObject.SetActive(false);
		}
	}
}
