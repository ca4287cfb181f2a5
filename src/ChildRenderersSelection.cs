using UnityEngine;

/// <summary>
/// The skinned renderers of a model's children, for the character editor; found on waking when
/// none are set.
/// </summary>
public class ChildRenderersSelection : MonoBehaviour
{
    public SkinnedMeshRenderer[] childRenderers;

    void Awake()
    {
        if (childRenderers == null || childRenderers.Length == 0)
        {
            childRenderers = GetComponentsInChildren<SkinnedMeshRenderer>(true);
        }
    }
}
