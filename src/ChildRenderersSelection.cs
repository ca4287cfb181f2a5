using UnityEngine;

/// <summary>
/// The skinned renderers of a model's children, for the character editor.
/// </summary>
public class ChildRenderersSelection : MonoBehaviour
{
    public SkinnedMeshRenderer[] childRenderers;
}
