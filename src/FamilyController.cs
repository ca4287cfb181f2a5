using UnityEngine;

/// <summary>
/// The scene's family, referenced by GameController.
/// </summary>
public class FamilyController : MonoBehaviour
{
}
