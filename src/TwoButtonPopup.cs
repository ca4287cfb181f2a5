/// <summary>
/// A popup with yes and no buttons; Popup.Init(text, yes, no) drives it.
/// </summary>
public class TwoButtonPopup : Popup
{
}
