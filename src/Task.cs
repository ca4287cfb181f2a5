/*
 * A world object that completes a task when the player touches it. It completes either the whole
 * task, when miniTaskNumber is -1, or one of the mini tasks numbered 1 to maxMiniTasks; the whole
 * task completes once all of those are done. Start reads whether the collider is a trigger, which
 * decides whether trigger or collision events react, and it hides objects already finished in
 * saved progress. Completion records progress in Controller, shows the task text, pays
 * rewardValue, disables this component and removes the minimap icon.
 */
using UnityEngine;

public class Task : MonoBehaviour
{
    public GameObject particleEffect;
    public GameObject mainObject;

    public int taskNumber;
    public int miniTaskNumber;
    public int maxMiniTasks = 4;
    public int rewardValue = 1000;
    public string taskText;
    public AudioClip taskClip;
    public bool canPlaySound = true;
    public bool hideGameObjectOnCompletion;
    /// <summary>
    /// Decides whether OnTriggerEnter or OnCollisionEnter reacts; it follows mainObject's collider.
    /// </summary>
    bool isTriggered = false;

    void Start()
    {
        if (mainObject == null)
        {
            mainObject = gameObject;
        }

        // Box and sphere colliders supply their own isTrigger; a mesh collider, or no collider at
        // all, leaves the value false.
        if (mainObject.GetComponent<BoxCollider>())
        {
            isTriggered = mainObject.GetComponent<BoxCollider>().isTrigger;
        }
        else if (mainObject.GetComponent<SphereCollider>())
        {
            isTriggered = mainObject.GetComponent<SphereCollider>().isTrigger;
        }
        else if(mainObject.GetComponent<MeshCollider>())
        {
            isTriggered = false;
        }

        // A whole-task object that is already complete hides its effect and icon and stops
        // reacting; a mini-task object already done hides mainObject instead.
        if (miniTaskNumber == -1 && Controller.IsTaskCompleted(taskNumber))
        {
            particleEffect.gameObject.SetActive(false);
            HideMapIcon();

            if (hideGameObjectOnCompletion)
            {
                gameObject.SetActive(false);
            }
            
            // Unity still sends collision messages to disabled scripts, so the completed checks in
            // CheckCompletionTask are what prevent repeats.
            GetComponent<Task>().enabled = false;
        }
        else if (Controller.IsMiniTaskCompleted(taskNumber, miniTaskNumber))
        {
            particleEffect.gameObject.SetActive(false);
            mainObject.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(isTriggered)
        {
            CheckCompletionTask(other.tag);
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if(!isTriggered)
        {
            CheckCompletionTask(other.transform.tag);
        }
    }

    void CompleteTask()
    {
        Controller.CompleteTask(taskNumber);
        GameController.SharedController().ShowTaskText(taskText);
        // The reward goes both to Controller.UpdateCurrency and to GameController.UpdateData, with
        // no enemy or extra type attached.
        Controller.UpdateCurrency(rewardValue);
        GameController.SharedController().UpdateData(rewardValue, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);
        GetComponent<Task>().enabled = false;
        HideMapIcon();

        if (hideGameObjectOnCompletion && GetComponent<BoxCollider>())
        {
            GetComponent<BoxCollider>().enabled = false;
        }
    }

    private void HideMapIcon()
    {
        if (GetComponent<bl_MiniMapItem>())
        {
            // The minimap entry is removed first and then the component itself, so later calls
            // find nothing and do nothing.
            GetComponent<bl_MiniMapItem>().DestroyItem(true);
            Destroy(GetComponent<bl_MiniMapItem>());
        }
    }

    void CheckCompletionTask(string tag)
    {
        // Only objects tagged Player count. The particle effect turns off on every player touch,
        // even when nothing gets completed.
        if (tag.Equals("Player"))
        {
            particleEffect.gameObject.SetActive(false);

            if (miniTaskNumber == -1) //COMPLETE ENTIRE TASK
            {
                if (!Controller.IsTaskCompleted(taskNumber))
                {
                    if(canPlaySound)
                    {
                        GameController.SharedController().soundManager.PlayTaskSound(taskClip);
                    }
                    
                    CompleteTask();
                }
            }
            else 
            {
                if (!Controller.IsMiniTaskCompleted(taskNumber, miniTaskNumber))
                {
                    // The mini task is saved before the loop below, so it counts toward all of
                    // them being done.
                    Controller.CompleteMiniTask(taskNumber, miniTaskNumber);

                    if (hideGameObjectOnCompletion && GetComponent<BoxCollider>())
                    {
                        GetComponent<BoxCollider>().enabled = false;
                    }

                    bool allMinitasksCompleted = true;
                    // Checks mini tasks 1 to maxMiniTasks. With 4, touching the last missing one
                    // completes the whole task, whichever object that is.
                    for (int i = 1; i <= maxMiniTasks; i++)
                    {
                        if (!Controller.IsMiniTaskCompleted(taskNumber, i))
                        {
                            allMinitasksCompleted = false;
                            break;
                        }
                    }

                    if(allMinitasksCompleted)
                    {
                        if (canPlaySound)
                        {
                            GameController.SharedController().soundManager.PlayTaskSound(taskClip);
                        }

                        CompleteTask();
                    }
                }
            }
        }
    }

    public void Activate()
    {
        // Shows the object again only while its task is still open.
        if (!Controller.IsTaskCompleted(taskNumber))
        {
            gameObject.SetActive(true);
        }
    }
}
