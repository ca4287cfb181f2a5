using UnityEngine;

/// <summary>
/// Holds the menu and the in-game HUD panels.
/// </summary>
public class UIHandler : MonoBehaviour
{
    public MenuUI menuUI;
    public GameUI gameUI;
}
