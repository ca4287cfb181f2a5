/*
 * Checks enemies, spells, surprises and the family call in a started offline game. The constructor
 * starts play, and Ahead puts the first root-level enemy a chosen distance from the player.
 * Contacts are raised directly with Physics.ReportContact.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyAndMagicTests : SceneTest
{
    public EnemyAndMagicTests()
    {
        Do(Menu.PlayOfflineGame);
    }

    Enemy Ahead(float distance)
    {
        // First throws if no enemy sits at the scene root. The enemy moves along world +Z from the
        // player, not along the player's facing.
        Enemy enemy = Object.FindObjectsOfType<Enemy>().First(e => e.transform.parent == null);
        enemy.transform.position = Game.player.transform.position + Vector3.forward * distance;
        return enemy;
    }

    [Fact]
    public void AnAttackedEnemyFightsBackDiesAtZeroHealthPaysOnceAndIsEatenAndReplaced()
    {
        Enemy enemy = Ahead(4);
        Press("attackButton");
        Engine.Run(0.5f);
        // Half a second after one attack, the enemy 4 units away is attacking back and has already
        // cost the player health.
        Assert.Equal(Constants.EnemyState.kEnemyAttacking, enemy.State);
        Assert.True(Hud.healthSlider.CurrentValue < Controller.GetStrength());

        // Three more attacks kill it. Currency equals one reward, so the death pays only once.
        Press("attackButton");
        Press("attackButton");
        Press("attackButton");
        Assert.Equal(Constants.EnemyState.kEnemyDead, enemy.State);
        Assert.Equal(enemy.rewardValue, Controller.GetCurrency());

        // Touching the body and holding the eat button for 2.1 s destroys the enemy, which then
        // tests false, and refills hunger.
        Do(() => Physics.ReportContact(Game.player.GetComponent<Collider>(), enemy.GetComponent<Collider>()));
        Engine.Step();
        new Host().Execute("hold eatButton 2.1");
        Assert.False(enemy);
        Assert.True(Hud.hungerSlider.CurrentValue > 0.99f);
        Engine.Run(Game.enemyGenerator.respawnDelay);
        Assert.Equal(Game.enemyGenerator.maxEnemies, Object.FindObjectsOfType<Enemy>().Count(e => e.transform.parent == null));
    }

    [Fact]
    public void AnEnemyLeftBehindBecomesSafe()
    {
        Enemy enemy = Ahead(15);
        Engine.Step();
        Assert.Equal(Constants.EnemyState.kEnemyRunning, enemy.State);
        // With the player placed at z = -200, one step is enough for the running enemy to turn
        // free.
        Do(() => Game.player.transform.position = new Vector3(0, 0, -200));
        Engine.Step();
        Assert.Equal(Constants.EnemyState.kEnemyFree, enemy.State);
    }

    [Fact]
    public void AnInvinciblePlayerLosesNoHealthAndASecondPressCostsNothing()
    {
        MagicSpellButton.PurchaseMagicSpell(MagicType.kInvincibility, 2);
        Do(Hud.OnInvincibilityPressed);
        Do(Hud.OnInvincibilityPressed);
        // Two spells bought and two presses leave one, so the press made while invincibility runs
        // costs nothing.
        Assert.Equal(1, MagicSpellButton.GetMagicSpellCount(MagicType.kInvincibility));
        Ahead(2);
        Engine.Run(3f);
        Assert.Equal(Controller.GetStrength(), Hud.healthSlider.CurrentValue);
        // By now 3 s plus the full duration have passed, so the effect is over and the enemy 2
        // units away can hurt again.
        Engine.Run(Game.player.invincibilityDuration);
        Assert.True(Hud.healthSlider.CurrentValue < Controller.GetStrength());
    }

    [Fact]
    public void ASpellShowsWhileItHasACountAndItsLastUseHidesIt()
    {
        Enemy enemy = Ahead(6);
        int health = enemy.health;
        MagicSpellButton.PurchaseMagicSpell(MagicType.kFireball, 1);
        Do(Hud.UpdateUI);
        Assert.True(Hud.fireballButton.gameObject.activeSelf);
        Do(Hud.OnFireballPressed);
        Assert.False(Hud.fireballButton.gameObject.activeSelf);
        Assert.True(enemy.health < health);
        // One health spell restores a 50-point loss to full strength.
        Do(() => Hud.healthSlider.DecrementSliderValue(50));
        MagicSpellButton.PurchaseMagicSpell(MagicType.kHealth, 1);
        Do(Hud.OnHealthPressed);
        Assert.Equal(Controller.GetStrength(), Hud.healthSlider.CurrentValue);
    }

    [Fact]
    public void KillingABossRecordsAndAnnouncesIt()
    {
        Enemy boss = Object.FindObjectsOfType<Enemy>().First(e => e.enemyType == Constants.EnemyType.kEnemyBoss);
        Do(() => boss.TakeHit(boss.health, Game.player));
        Assert.Equal("Boss Defeated", Hud.messagesPanel.messageText.text);
        Assert.Contains("bossClip", AudioSource.played);
        Assert.False(Controller.AreAllBossesDefeated());
        foreach (Enemy other in Object.FindObjectsOfType<Enemy>().Where(e => e.enemyType == Constants.EnemyType.kEnemyBoss))
            Do(() => other.TakeHit(other.health, Game.player));
        Assert.True(Controller.AreAllBossesDefeated());
        Engine.Run(Game.enemyGenerator.respawnDelay + 0.1f);
        Assert.Equal(Game.enemyGenerator.maxEnemies, Object.FindObjectsOfType<Enemy>().Count(e => e.transform.parent == null));
    }

    [Fact]
    public void EachSurpriseKindHasItsEffect()
    {
        SurpriseObject[] slots = Game.surpriseObjectController.GetComponentsInChildren<SurpriseObject>(true);
        SurpriseData[] data = Game.surpriseObjectController.surprisesData;
        // Surprise slots and data are paired by index, so there must be at least as many slots as
        // data entries.
        for (int i = 0; i < data.Length; i++)
        {
            SurpriseObject slot = slots[i];
            SurpriseData surprise = data[i];
            Do(() => slot.Init(surprise));
            Do(() => Physics.ReportContact(Game.player.GetComponent<Collider>(), slot.GetComponent<Collider>()));
        }
        // Together the surprises leave hunger at 0.5, one of each of four spells and a super boss
        // in the scene.
        Assert.Equal(0.5f, Hud.hungerSlider.CurrentValue, 2);
        Assert.Equal(1, MagicSpellButton.GetMagicSpellCount(MagicType.kFireball));
        Assert.Equal(1, MagicSpellButton.GetMagicSpellCount(MagicType.kIceBall));
        Assert.Equal(1, MagicSpellButton.GetMagicSpellCount(MagicType.kInvincibility));
        Assert.Equal(1, MagicSpellButton.GetMagicSpellCount(MagicType.kLightening));
        Assert.Contains(Object.FindObjectsOfType<Enemy>(), e => e.enemyType == Constants.EnemyType.kEnemySuperBoss);
        Nymph nymph = Object.FindObjectOfType<Nymph>();
        Do(() => Physics.ReportContact(Game.player.GetComponent<Collider>(), nymph.GetComponent<Collider>()));
        Assert.Equal(2000, Controller.GetCurrency());
        Assert.False(nymph);
    }

    [Fact]
    public void TheCallAnswersNoFamilyThenAJoinedSlotsMemberStaysWithThePlayerAndComesWhenAnEnemyIsNear()
    {
        Do(Hud.OnCallPressed);
        Assert.Equal("你还没有士兵", Hud.messagesPanel.helpText.text);

        // Touching Parent_2 and waiting 4.1 s unlocks slot 2. familyMembers[0] stays hidden while
        // the call button shows.
        Do(() => Physics.ReportContact(Game.player.GetComponent<Collider>(), Find<Collider>("Parent_2")));
        Engine.Run(4.1f);
        Assert.True(Controller.IsFamilyMemberUnlocked(2));
        Assert.False(Game.player.familyMembers[0].gameObject.activeSelf);
        Assert.True(Hud.callButton.gameObject.activeSelf);

        // The help text is cleared first, which shows that this call writes no message.
        Do(() => Hud.messagesPanel.helpText.text = string.Empty);
        Do(Hud.OnCallPressed);
        Assert.Equal(string.Empty, Hud.messagesPanel.helpText.text);

        // After moving 60 units ahead, the Parent_2 object is gone. An enemy 10 units ahead then
        // makes the call bring familyMembers[1] within 10 units and trigger Howl.
        Do(() => Game.player.transform.position += Vector3.forward * 60);
        Engine.Step();
        Assert.Null(Find<Parent>("Parent_2"));
        Ahead(10);
        Do(Hud.OnCallPressed);
        Assert.Equal("有人来帮忙了", Hud.messagesPanel.helpText.text);
        Assert.True(Enemy.Distance(Game.player.familyMembers[1].transform, Game.player.transform) < 10f);
        Assert.Equal("Howl", Game.player.GetComponentInChildren<Animator>().lastTrigger);

        // After a restart, the joined member is still shown when play starts.
        Do(Game.RestartPressed);
        Press("playOfflineButton");
        Engine.Step();
        Assert.True(Game.player.familyMembers[1].gameObject.activeSelf && !Game.player.familyMembers[0].gameObject.activeSelf);
        Assert.True(Hud.callButton.gameObject.activeSelf);
    }
}
