/*
 * Plays offline and checks the world's touch-driven objects: mushrooms, food, water, tasks,
 * parents, the wizard, the wise object, physics props and tutorials. Touch and Leave report a
 * contact or separation between the player's collider and the named collider through the host's
 * physics, so the objects' handlers run without real movement. The constructor starts offline play
 * for every test.
 */
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest
{
    public WorldTests()
    {
        Do(Menu.PlayOfflineGame);
    }

    void Touch(string name) { Do(() => Physics.ReportContact(Game.player.GetComponent<Collider>(), Find<Collider>(name))); }

    void Leave(string name) { Do(() => Physics.ReportSeparation(Game.player.GetComponent<Collider>(), Find<Collider>(name))); }

    [Fact]
    public void AMushroomIsEatenByHoldingEatAndPaysOnce()
    {
        // Touching and leaving another mushroom shows that the eat button only appears while the
        // player is in contact.
        Touch("Mushroom_2");
        Assert.True(Hud.eatButton.gameObject.activeSelf);
        Leave("Mushroom_2");
        Assert.False(Hud.eatButton.gameObject.activeSelf);

        Mushroom mushroom = Find<Mushroom>("Mushroom_1");
        // One second gives the mushroom time to create its minimap icon.
        Engine.Run(1f);
        GameObject icon = mushroom.GetComponent<bl_MiniMapItem>().IconInstance;
        Assert.True(icon);
        Touch("Mushroom_1");
        // A one-second hold is not long enough, but holding 2.1 seconds eats the mushroom and
        // destroys its minimap icon.
        new Host().Execute("hold eatButton 1");
        Assert.True(mushroom);
        new Host().Execute("hold eatButton 2.1");
        Assert.False(mushroom);
        Assert.False(icon);
        Assert.Equal(1000, Controller.GetCurrency());
        Assert.Contains("mushroomClip", AudioSource.played);
        Engine.Run(2f);
        // Two more seconds must not pay again, so the mushroom pays 1000 exactly once.
        Assert.Equal(1000, Controller.GetCurrency());
    }

    [Fact]
    public void FoodIsCarriedDroppedOnTheGroundAndEaten()
    {
        Food meat = Find<Food>("Meat_1");
        // The meat is raised five units so that the later drop has to place it back on the ground
        // at height 0.
        meat.transform.position = new Vector3(0, 5, 2);
        Touch("Meat_1");
        Assert.True(Hud.pickUpButton.gameObject.activeSelf);
        Do(Hud.OnEatPressed);
        // Pressing eat first and then pick up must leave the player idle, carrying the meat with
        // its collider turned off.
        Do(Hud.OnPickUpPressed);
        Assert.Equal(Constants.PlayerState.kPlayerIdle, Game.player.State);
        Assert.True(Hud.dropButton.gameObject.activeSelf);
        Assert.Equal(Game.player.transform, meat.transform.parent);
        Assert.False(meat.GetComponent<Collider>().enabled);
        Do(Hud.OnDropDownPressed);
        Assert.NotEqual(Game.player.transform, meat.transform.parent);
        // Dropping restores the collider and non-kinematic physics and puts the meat straight onto
        // the ground within the same frame.
        Assert.True(meat.GetComponent<Collider>().enabled && !meat.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(0f, meat.transform.position.y);

        // Hunger is lowered before eating, so the refill to above 0.99 can be seen.
        Do(() => Hud.hungerSlider.DecrementSliderValue(0.3f));
        Touch("Meat_1");
        Do(Hud.OnEatPressed);
        Engine.Run(2.1f);
        Assert.False(meat);
        Assert.True(Hud.hungerSlider.CurrentValue > 0.99f);
    }

    [Fact]
    public void DrinkingRefillsThirstWhileHeldAndStopsOnRelease()
    {
        Touch("Water");
        Do(Hud.OnDrinkButtonPressed);
        // Half a second of drinking takes thirst above 0.9.
        Engine.Run(0.5f);
        float drunk = Hud.thirstSlider.CurrentValue;
        Assert.True(drunk > 0.9f);
        Assert.Contains("drinkClip", AudioSource.played);
        Do(Hud.OnDrinkButtonReleased);
        Do(() => Hud.thirstSlider.DecrementSliderValue(0.5f));
        // After release, the thirst cut by 0.5 must stay below 0.5 for a second, so nothing
        // refills it.
        Engine.Run(1f);
        Assert.True(Hud.thirstSlider.CurrentValue < 0.5f);
        Leave("Water");
        Assert.False(Hud.drinkButton.gameObject.activeSelf);
    }

    [Fact]
    public void ATaskPaysOnceMiniTasksCompleteTheWholeAndDoneTasksStayHiddenAfterAReload()
    {
        Touch("Task_1");
        Leave("Task_1");
        // Touching the same task again after leaving it must not pay a second time, so the total
        // stays at 1000.
        Touch("Task_1");
        Assert.Equal(1000, Controller.GetCurrency());
        Assert.Equal("You found the old den!", Hud.messagesPanel.helpText.text);
        Touch("MiniTask_1");
        Assert.False(Controller.IsTaskCompleted(2));
        // The whole task counts as completed only after both mini tasks are touched, which adds a
        // second 1000.
        Touch("MiniTask_2");
        Assert.True(Controller.IsTaskCompleted(2));
        Assert.Equal(2000, Controller.GetCurrency());

        Do(Game.RestartPressed);
        // After the restart, completed tasks and mini tasks are gone from the reloaded scene.
        Engine.Run(1f);
        Assert.Null(Find<Task>("Task_1"));
        Assert.Null(Find<Task>("MiniTask_1"));
    }

    [Fact]
    public void PlayingWithAParentTurnsTheHudOffAndBringsItBackFourSecondsLater()
    {
        Parent parent = Find<Parent>("Parent_2");
        Touch("Parent_2");
        // Touching a parent hides the HUD but shows the message text, and the camera follows a
        // spline tween in place of its own script.
        Assert.False(Hud.gameObject.activeSelf);
        Assert.Equal("Playtime", Hud.messagesPanel.messageText.text);
        Assert.True(Hud.messagesPanel.messageText.gameObject.activeInHierarchy);
        Assert.False(Camera.main.GetComponent<KTCamera>().enabled);
        Assert.True(Camera.main.GetComponent<SWS.splineMove>().tween.IsPlaying());
        // After 4.1 seconds the HUD and camera script are back, the tween is cleared, and the
        // parent has moved to the Family layer.
        Engine.Run(4.1f);
        Assert.True(Hud.gameObject.activeSelf);
        Assert.True(Camera.main.GetComponent<KTCamera>().enabled);
        Assert.Null(Camera.main.GetComponent<SWS.splineMove>().tween);
        Assert.Equal(LayerMask.NameToLayer("Family"), parent.gameObject.layer);
        Assert.Equal("You found a\nfamily member!!", Hud.messagesPanel.messageText.text);
    }

    [Fact]
    public void TheWizardGreetsOnceAndGoesOutOfView()
    {
        Wizard wizard = Find<Wizard>("Wizard");
        // One step is taken before the touches so the wizard is running before it is touched.
        Engine.Step();
        Touch("Wizard");
        // Two touches must play the greeting clip only once.
        Touch("Wizard");
        Assert.Single(AudioSource.played.FindAll(s => s == "wizardClip"));
        Assert.Equal("BlowPetals", wizard.GetComponentInChildren<Animator>().lastTrigger);
        // Moving the player 500 units away removes the wizard within a tenth of a second.
        Do(() => Game.player.transform.position = new Vector3(0, 0, -500));
        Engine.Run(0.1f);
        Assert.False(wizard);
    }

    [Fact]
    public void AWiseObjectGivesATipHidesAndComesBack()
    {
        WiseObject wise = Find<WiseObject>("WiseObject");
        Touch("WiseObject");
        Assert.Equal(wise.messages[0], Hud.messagesPanel.messageText.text);
        // The object hides just after its disappear time and shows again after its reappear time.
        // The next touch then gives the following message in its list.
        Engine.Run(wise.disappearTimeInSeconds + 0.1f);
        Assert.False(wise.gameObject.activeSelf);
        Engine.Run(wise.reappearTimeInSeconds);
        Assert.True(wise.gameObject.activeSelf);
        Touch("WiseObject");
        Assert.Equal(wise.messages[1], Hud.messagesPanel.messageText.text);
    }

    [Fact]
    public void TrunksSoundAndWakeOnTouchObjectsWakeAndRest()
    {
        Touch("Trunk");
        Assert.Equal("TrunkHit", Find<Trunk>("Trunk").GetComponent<AudioSource>().lastPlayed.name);
        Rigidbody rock = Find<Rigidbody>("Rock");
        Vector3 place = rock.transform.position;
        Touch("Rock");
        Assert.True(rock.useGravity);
        Assert.NotEqual(Vector3.zero, rock.velocity);
        // The rock is moved five units from its start, so the later check shows it is reset rather
        // than left where it stopped.
        rock.transform.position += Vector3.forward * 5;
        Do(() => Game.player.transform.position = new Vector3(0, 0, 300));
        // With the player 300 units away, sixteen seconds is enough for the rock to rest as
        // kinematic with gravity off at its original place.
        Engine.Run(16f);
        Assert.False(rock.useGravity);
        Assert.True(rock.isKinematic);
        Assert.Equal(place, rock.transform.position);
    }

    [Fact]
    public void ATutorialShowsOncePausingTheGameUntilOkay()
    {
        Do(Hud.EnableCallButton);
        Engine.Run(0.3f);
        TutorialView view = Object.FindObjectOfType<TutorialView>();
        Assert.Equal("Call your family when enemies come.", view.tutorialText.text);
        // The tutorial stops time with a time scale of 0, and its button restores 1 and destroys
        // the view.
        Assert.Equal(0f, Time.timeScale);
        Do(view.button.onClick.Invoke);
        Assert.False(view);
        Assert.Equal(1f, Time.timeScale);

        Do(Hud.DisableCallButton);
        // Enabling the call button a second time must not bring the tutorial back.
        Do(Hud.EnableCallButton);
        Engine.Run(0.3f);
        Assert.Null(Object.FindObjectOfType<TutorialView>());
    }
}
