using UnityEngine;

/// <summary>
/// The scene's holder of effects, found by GameController when a player is made.
/// </summary>
public class EffectsHandler : MonoBehaviour
{
}
