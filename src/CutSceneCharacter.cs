using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One character of a cutscene. When its turn comes (Init) it walks for walkTime, plays the
/// animation of its animType, and reports that its action is complete.
/// </summary>
public class CutSceneCharacter : MonoBehaviour
{
    public CutSceneType sceneType;
    public AnimType animType;
    public float walkTime;
    public float walkSpeed = 2f;
    public float actionTime = 2f;

    public event Action<int, CutSceneCharacter> onActionComplete;
    public event Action<CutSceneCharacter> onStartInteraction;
    public Action<CutSceneCharacter> onUpdateMessage;

    /// <summary>
    /// Standing still until its turn.
    /// </summary>
    public void InitialSetup()
    {
        Animate("Idle");
    }

    public void Init(int index)
    {
        StartCoroutine(Act(index));
    }

    public void Interact()
    {
        Animate("Interact");
    }

    /// <summary>
    /// Starts on the next frame, so the controller can set onUpdateMessage after Init.
    /// </summary>
    IEnumerator Act(int index)
    {
        yield return null;
        if (walkTime > 0)
        {
            Animate("Walk");
            float end = Time.time + walkTime;
            while (Time.time < end)
            {
                transform.position += transform.forward * walkSpeed * Time.deltaTime;
                yield return null;
            }
        }
        // kFairyAdvice plays "FairyAdvice", kJump "Jump", kIdle "Idle".
        Animate(animType.ToString().Substring(1));
        if (onUpdateMessage != null)
        {
            onUpdateMessage(this);
        }
        if (onStartInteraction != null)
        {
            onStartInteraction(this);
        }
        yield return new WaitForSeconds(actionTime);
        if (onActionComplete != null)
        {
            onActionComplete(index, this);
        }
    }

    void Animate(string trigger)
    {
        Animator animator = GetComponentInChildren<Animator>();
        if (animator)
        {
            animator.SetTrigger(trigger);
        }
    }
}
