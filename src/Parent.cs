/*
 * Drives a parent character that joins the player's family. Start caches the model's Animator,
 * hooks the first renderer so the object is destroyed once it goes off-screen after joining, and
 * triggers sitting after 0.25 s. Touching the player starts a 4-second play scene driven by the
 * camera spline and look-at, then ReturnToNormalRoutine restores the game UI and camera and moves
 * the object to the Family layer.
 */
using UnityEngine;

public class Parent : MonoBehaviour
{
    public GameObject model;
    public Renderer[] myRenderer;
    public int parentIndex;

    private Animator myAnimator;
    /// <summary>
    /// Moves only forward, kNone to kBecomingFamily in Play and kBecomingFamily to kBecameFamily in
    /// ReturnToNormalRoutine, so each step runs once.
    /// </summary>
    private FamilyInteractionState state;
    private const float walkSpeed = 100;
    private const float runSpeed = 250;

    // Use this for initialization
    void Start()
    {
        myAnimator = model.GetComponent<Animator>();

        if (myRenderer.Length > 0)
        {
            ParentRenderer parentRenderer = myRenderer[0].gameObject.AddComponent<ParentRenderer>();
            parentRenderer.OnGotInvisible = () =>
            {
                if (state == FamilyInteractionState.kBecameFamily)
                {
                    Destroy(gameObject);
                }
            };
        }

        // Invoke calls by method name, so renaming Sit or ReturnToNormalRoutine breaks these
        // calls.
        Invoke("Sit", 0.25f);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Removing the trigger sphere stops later entries; Destroy waits until the frame ends,
            // so the state check in Play also guards against repeats.
            Destroy(GetComponent<SphereCollider>());
            Play();
        }
    }

    private void Sit()
    {
        myAnimator.SetTrigger("Sit");
    }

    private void Play()
    {
        if (state == FamilyInteractionState.kNone)
        {
            state = FamilyInteractionState.kBecomingFamily;

            GameController.SharedController().uiController.DisableGameUI();
            // KTCamera stays off for the scene and is turned back on with startingRotation and
            // SetNormalValues in ReturnToNormalRoutine.
            Camera.main.GetComponent<KTCamera>().enabled = false;
            myAnimator.SetTrigger("JumpAndPlay");

            GameController.SharedController().player.JumpAndPlay();
            GameController.SharedController().StopJoystickMovement();
            Camera.main.GetComponent<SWS.splineMove>().StartMove();
            Camera.main.GetComponent<SWS.splineMove>().pathContainer.enabled = true;
            Camera.main.GetComponent<CameraLookAt>().enabled = true;
            transform.LookAt(GameController.SharedController().player.transform);

            GameController.SharedController().soundManager.PlayCubPlaySound();

            GameController.SharedController().ShowAchNotification("Playtime", 12);

            Invoke("ReturnToNormalRoutine", 4.0f);
        }
    }

    private void ReturnToNormalRoutine()
    {
        if (state == FamilyInteractionState.kBecomingFamily)
        {
            state = FamilyInteractionState.kBecameFamily;

            GameController.SharedController().uiController.EnableGameUI();

            Camera.main.GetComponent<KTCamera>().startingRotation = true;
            Camera.main.GetComponent<KTCamera>().enabled = true;

            Camera.main.GetComponent<KTCamera>().SetNormalValues(true);

            myAnimator.SetTrigger("Idle");

            GameController.SharedController().player.StopJumpAndPlay();
            gameObject.layer = LayerMask.NameToLayer("Family");

            CheckForQuestCompletion();
        }
    }

    private void CheckForQuestCompletion()
    {

    }

    /// <summary>
    /// As family, the parent wears the skin and tattoo chosen for its character slot.
    /// </summary>
    public void UpdateTexture()
    {
        KTPlayer.SetSkin(myRenderer, Controller.GetTextureIndex(parentIndex));
    }

    public void UpdateTatoo()
    {
        KTPlayer.SetTatoo(myRenderer, Controller.GetTatooIndex(parentIndex));
    }
}
