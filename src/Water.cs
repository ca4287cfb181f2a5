/// <summary>
/// Offers StartDrink and EndDrink hooks whose bodies are empty.
/// </summary>
public class Water : UnityEngine.MonoBehaviour {
    #region public methods
    public void StartDrink()
    {
    }

    public void EndDrink()
    {
    }
    #endregion
}
