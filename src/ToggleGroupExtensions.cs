using System.Linq;
using UnityEngine.UI;

public static class ToggleGroupExtensions
{
    /// <summary>
    /// The group's toggle that is on, or null when none is.
    /// </summary>
    public static Toggle GetActive(this ToggleGroup group)
    {
        return group.ActiveToggles().FirstOrDefault();
    }
}
