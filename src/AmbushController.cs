using UnityEngine;

/// <summary>
/// The scene's ambushes, referenced by GameController.
/// </summary>
public class AmbushController : MonoBehaviour
{
}
