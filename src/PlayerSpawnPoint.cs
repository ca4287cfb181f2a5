using UnityEngine;

/// <summary>
/// Marks a place where a player can appear.
/// </summary>
public class PlayerSpawnPoint : MonoBehaviour
{
}
