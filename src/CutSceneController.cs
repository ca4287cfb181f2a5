/*
 * Plays a scripted cutscene for the story number in Controller.cutSceneStoryNumber: Start picks
 * the matching character group, starts its music and timed messages, and activates its characters.
 * Characters act one at a time, each completion handler starting the next, while
 * completedCharacters counts the finished ones. When all are done a share prompt appears, and
 * every answer ends in a fade and a load of the gameplay scene. lastMsgIndex is shared between
 * Start and the message callbacks to step through the group's messages in order.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CutSceneController : MonoBehaviour {

    public FadeInFadeOut fadeUI;
    public Text messageText , messageMiddleText;
    public Image badgeImage;
    public Popup popup;

    public CutSceneCharacterGroup[] characterGroups;
    public AudioSource backgroundSource;

    CutSceneCharacter[] characters;
    CutSceneMessage[] messages;

    int maxCharacters;
    int completedCharacters = 0;
    int lastMsgIndex = 0;

    void Start()
    {
        Resources.UnloadUnusedAssets();

        int storyNumber = Controller.cutSceneStoryNumber;

        for (int i = 0; i < characterGroups.Length; i++)
        {
            // The first group with a matching story number is used; if none matches, characters
            // stays null and the scene changes at once.
            if (characterGroups[i].storyNumber == storyNumber)
            {
                characters = new CutSceneCharacter[characterGroups[i].characters.Length];
                messages = new CutSceneMessage[characterGroups[i].messages.Length];
                
                if(characterGroups[i].soundClip != null)
                {
                    backgroundSource.Stop();
                    backgroundSource.clip = characterGroups[i].soundClip;
                    backgroundSource.Play();
                }

                if (characterGroups[i].messages.Length > 0)
                {
                    StartCoroutine(ShowMessage(characterGroups[i].messages[lastMsgIndex].message,
                                                characterGroups[i].messages[lastMsgIndex].showDelay));
                }

                // The middle message is scheduled only when its delay is positive.
                if (characterGroups[i].middleMessage.showDelay > 0)
                    StartCoroutine(ShowMiddleMessage(characterGroups[i].middleMessage.message,
                                                        characterGroups[i].middleMessage.showDelay,
                                                        characterGroups[i].middleMessageClip));

                for (int j = 0; j < characterGroups[i].characters.Length; j++)
                {
                    characters[j] = characterGroups[i].characters[j];
                    characters[j].gameObject.SetActive(true);
                    // Every character is activated and set up here, but only character 0 starts
                    // acting below.
                    characters[j].InitialSetup();
                }
                for (int j = 0; j < messages.Length; j++)
                {
                    messages[j] = characterGroups[i].messages[j];
                }
                break;
            }
        }

        if (characters != null)
        {
            maxCharacters = characters.Length;
            if (characters.Length > 0)
            {
                characters[0].onActionComplete += OnActionComplete;
                characters[0].Init(0);
            }
            else ChangeScene();
        }
        else ChangeScene();
    }

    IEnumerator ShowMessage(string message , float delay)
    {
        yield return new WaitForSeconds(delay);
        if (message.Contains("CharacterName"))
        {
            // The "CharacterName" placeholder becomes the main character's name.
            message = message.Replace("CharacterName", Controller.mainCharacter);
        }
        messageText.text = message;
    }

    IEnumerator ShowMiddleMessage(string message, float delay , AudioClip clip)
    {
        yield return new WaitForSeconds(delay);
        if (message.Contains("CharacterName"))
        {
            message = message.Replace("CharacterName", Controller.mainCharacter);
        }
        messageMiddleText.text = message;

        // The middle message also swaps the background music to its own clip.
        backgroundSource.Stop();
        backgroundSource.clip = clip;
        backgroundSource.Play();
    }

    void OnStartInteraction(CutSceneCharacter character)
    {
        // Unsubscribing makes this fire once per character; every character in the scene then
        // interacts.
        character.onStartInteraction -= OnStartInteraction;
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].Interact();
        }
    }

    void OnActionComplete(int index , CutSceneCharacter character)
    {
        character.onActionComplete -= OnActionComplete;

        completedCharacters++;

        // When the count reaches the number of characters, the cutscene's last action has
        // finished, and the share question leads to the fade and the game scene.
        if (completedCharacters == maxCharacters)
        {
            ShowSharePopup();
        }
        else
        {
            // With three characters, character 0 finishing starts 1, and 1 finishing starts 2; the
            // third completion reaches the count instead.
            CutSceneCharacter nextCharacter = characters[index + 1];
            nextCharacter.onActionComplete += OnActionComplete;
            nextCharacter.onStartInteraction += OnStartInteraction;
            nextCharacter.Init(index + 1);


            // Only these type combinations advance the message line; each call of onUpdateMessage
            // moves lastMsgIndex one step and schedules that message with its own delay.
            if ( nextCharacter.sceneType == CutSceneType.kTakeAway && nextCharacter.animType == AnimType.kFairyAdvice ||
                nextCharacter.sceneType == CutSceneType.kFinal && nextCharacter.animType == AnimType.kJump && nextCharacter.walkTime > 0 ||
                nextCharacter.sceneType == CutSceneType.kFinal && nextCharacter.animType == AnimType.kIdle && nextCharacter.walkTime > 0)
            {
                nextCharacter.onUpdateMessage = (cCharacter) =>
                {
                    lastMsgIndex++;
                    string message = messages[lastMsgIndex].message;
                    float showDelay = messages[lastMsgIndex].showDelay;
                    StartCoroutine(ShowMessage(message,showDelay));
                };
            }
        }
    }


    void ShowSharePopup()
    {
        popup.Init("Would you like to share your winning achievement with your friends?", () =>
        {

            // Sharing is offered only on iOS and Android; elsewhere a yes goes straight to the
            // fade.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                // The badge texture is sent as JPG data with a quarter of its size, so a 512 by
                // 512 badge gives 128 by 128.
                byte[] screenshot = badgeImage.sprite.texture.EncodeToJPG();
                ShareController.SharedController().ShowView(
                    "I just won a badge",
                    screenshot,
                    badgeImage.sprite.texture.width / 4,
                    badgeImage.sprite.texture.height / 4);

                // The fade waits for the share view's completion callback, whatever its result.
                ShareController.SharedController().SharingCompleteCallback = (bool obj) =>
                {
                    FadeIn();
                };
            }
            else
            {
                FadeIn();
            }

        }, () =>
        {
            FadeIn();
        });
    }

    void FadeIn()
    {
        fadeUI.FadeIn();
        // The scene loads only once the fade-in reports completion.
        fadeUI.OnFadeInComplete = () =>
        {
            ChangeScene();
        };
    }

    void ChangeScene()
    {
        // The story number is cleared before the gameplay scene loads.
        Controller.cutSceneStoryNumber = 0;
        SceneManager.LoadScene("GamePlayScene");
    }
}


/// <summary>
/// Inspector data for one story: messages in display order, an optional middle message with its
/// clip, characters in play order and optional background music.
/// </summary>
[System.Serializable]
public class CutSceneCharacterGroup
{
    public int storyNumber;
    public CutSceneMessage[] messages;
    public CutSceneMessage middleMessage;
    public AudioClip middleMessageClip;
    public CutSceneCharacter[] characters;
    public AudioClip soundClip;
}

/// <summary>
/// A text plus the delay in seconds from scheduling until it is shown.
/// </summary>
[System.Serializable]
public class CutSceneMessage
{
    public string message;
    public float showDelay;
}
