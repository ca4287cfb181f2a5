/*
 * Runs a timed battle level. Init picks the wave group for the level, announces the enemy counts,
 * swaps in looping battle music and waits for the main camera's rotation to finish. After that, a
 * one-second repeating timer counts down and waves spawn around the player every fifteen seconds.
 * Each enemy death is counted against the total gathered while building the announcement; reaching
 * that total awards currency and three stars, while a timer reaching zero hands over to
 * GameController. CancelInvoke stops both the timer and any pending waves at every ending.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;

public class BattlesController : MonoBehaviour
{
    [HideInInspector]
    public WaveGroup[] waveGroups;
    /// <summary>
    /// Static so that ShowGameWon can store stars for the level most recently passed to Init.
    /// </summary>
    public static int lastLevelNumber;
    /// <summary>
    /// Remaining seconds, decremented in place, so this field is the live countdown rather than a
    /// fixed limit.
    /// </summary>
    public int maxTimerDuration = 150;
    public AudioClip enemiesInComingClip;
    public AudioClip outOfTimeClip;
    public AudioClip youWonClip;
    public AudioClip youLostClip;
    public const int awardValue = 4000;

    private AudioSource backgroundSource;

    private WaveGroup currentWaveGroup;
    private int currentWaveIndex;
    private int enemyKillCount;
    /// <summary>
    /// Filled only by GetStartingMessage, so Init must build the message before any enemy can die.
    /// </summary>
    private int totalEnemiesToKill;
    /// <summary>
    /// Unsubscribes from the camera event and stops the timer and pending waves so nothing fires on
    /// a destroyed object; the battle music goes with it.
    /// </summary>
    private void OnDestroy()
    {
        if (Camera.main && Camera.main.GetComponent<KTCamera>())
            Camera.main.GetComponent<KTCamera>().onCameraRotationComplete -= CameraRotationComplete;

        CancelInvoke();
        Destroy(backgroundSource);
    }

    /// <summary>
    /// Raised by KTCamera after its rotation. The first tick comes one second later, while the
    /// first wave spawns immediately.
    /// </summary>
    private void CameraRotationComplete()
    {
        InvokeRepeating("DecreaseTimer", 1.0f, 1.0f);
        StartWave();
    }

    /// <summary>
    /// Starting from 150, the first tick gives 149, shown as 02:29. At zero the value is clamped,
    /// all invokes including pending waves stop, and GameController takes over.
    /// </summary>
    private void DecreaseTimer()
    {
        maxTimerDuration--;
        if (maxTimerDuration <= 0)
        {
            maxTimerDuration = 0;
            CancelInvoke();
            GameController.SharedController().SliderEmpty();
        }

        SetTimerText();
    }

    private void SetTimerText()
    {
        // 150 seconds shows as 02:30, with each part padded to two digits.
        var t = TimeSpan.FromSeconds(maxTimerDuration);
        GameController.SharedController().uiController.uIHandler.gameUI.timeText.text = t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2");
    }

    /// <summary>
    /// Each one-shot sound gets its own AudioSource on the main camera, which is removed after the
    /// clip's length, so overlapping sounds don't cut each other off.
    /// </summary>
    private void PlayTempSource(AudioClip clip)
    {
        var source = GetAudioSource(clip, Controller.GetSFXValue());
        source.Play();
        Destroy(source, source.clip.length);
    }

    /// <summary>
    /// Returns a stopped, non-looping source with linear rolloff; callers start it themselves.
    /// </summary>
    private AudioSource GetAudioSource(AudioClip clip, float volume = 0.75f)
    {
        var source = Camera.main.gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.playOnAwake = false;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.loop = false;
        source.volume = volume;
        return source;
    }

    /// <summary>
    /// Linear search that returns the first collection with exactly this name, or null if none
    /// matches.
    /// </summary>
    private EnemyCollection GetExistingEnemyCollection(List<EnemyCollection> collections, string enemyName)
    {
        EnemyCollection enemyCollection = null;
        for (int i = 0; i < collections.Count; i++)
        {
            if (collections[i].name == enemyName)
            {
                enemyCollection = collections[i];
                break;
            }
        }
        return enemyCollection;
    }
    private string GetStartingMessage()
    {
        var message = "猎杀";
        var enemyCollections = new List<EnemyCollection>();
        for (int i = 0; i < currentWaveGroup.waves.Length; i++)
        {
            for (int j = 0; j < currentWaveGroup.waves[i].enemyDatas.Length; j++)
            {
                var enemy = currentWaveGroup.waves[i].enemyDatas[j];
                // Boss and Giant variants lose those words so they merge with the plain enemy:
                // GiantSpider and Spider both count as Spider.
                var enemyName = enemy.prefab.name.Replace("Boss", string.Empty);
                enemyName = enemyName.Replace("Giant", string.Empty);

                var existing = GetExistingEnemyCollection(enemyCollections, enemyName);
                if (existing == null)
                {
                    existing = new EnemyCollection(enemyName);
                    enemyCollections.Add(existing);
                }
                // Counts add up across waves: three Ants in wave one plus one BossAnt in wave two
                // give Ant a count of 4.
                existing.IncrementCount(enemy.maxCount);
            }
        }

        for (int i = 0; i < enemyCollections.Count; i++)
        {
            var collection = enemyCollections[i];
            var name = string.Empty;

            string[] englishNames = new string[] { "Ant", "Scorpion", "Bee", "Butterfly", "Spider", "Phrynus", "Flying Monster", "Wasp" };
            string[] chineseNames = new string[] { "蚂蚁", "蝎子", "蜜蜂", "蝴蝶", "蜘蛛", "螃蟹", "飞行怪物", "黄蜂" };
            UI.MyAdsManager.Instance.LogError("提示:" + ToSentence(collection.name));
            // Looks the name up case-insensitively in the first list and takes the entry at the
            // same index of the parallel list. Without a match, the line carries only the count.
            for (int j = 0; j < englishNames.Length; j++)
            {
                if (collection.name.Equals(englishNames[j], StringComparison.InvariantCultureIgnoreCase))
                {
                    name = chineseNames[j];
                }
            }
            UI.MyAdsManager.Instance.LogError("提示:" + ToSentence(name));

            message = message + "\n" + collection.Count + " " + ToSentence(name);
            // The sum of every maxCount across all waves, which is the kill total that
            // OnEnemyDeath compares against.
            totalEnemiesToKill += collection.Count;
        }
        return message;
    }

    private class EnemyCollection
    {
        public string name;
        public int Count { get; private set; }
        public EnemyCollection(string name)
        {
            this.name = name;
            Count = 0;
        }

        public void IncrementCount(int incCount)
        {
            Count += incCount;
        }
    }

    ///<summary>
    ///转换字符串中所有大写字母前加空格
    ///</summary>
    private string ToSentence(string input)
    {
        // Inserts a space before every uppercase character except the first, so FlyingMonster
        // becomes Flying Monster.
        return new string(input.SelectMany((c, i) => i > 0 && char.IsUpper(c) ? new[] { ' ', c } : new[] { c }).ToArray());
    }

    private float GetAddValue()
    {
        float addOutwardValue = 10.0f;
        // The integer overload of Random.Range excludes its upper bound, so the result is 15 to
        // 24.
        addOutwardValue += UnityEngine.Random.Range(5, 15);

        return addOutwardValue;
    }

    private void OnEnemyDeath(Enemy enemy)
    {
        // Unsubscribing first means each enemy is counted once, even if it raises onDeath again.
        enemy.onDeath -= OnEnemyDeath;
        enemyKillCount++;
        if (enemyKillCount >= totalEnemiesToKill)
            ShowGameWon();
    }

    private void ShowGameWon()
    {
        Controller.UpdateCurrency(awardValue);
        GameController.SharedController().UpdateData(awardValue);
        GameController.SharedController().ShowBattlesGameWon();
        PlayTempSource(youWonClip);
        // Always three stars, which is more than one, so BattleItems treats this level as cleared
        // and unlocks the next one.
        BattleButton.SetStars(lastLevelNumber, 3);
        CancelInvoke();
        Destroy(backgroundSource);
    }

    private void StartWave()
    {
        // Past the last wave nothing is spawned or scheduled, which ends the chain of delayed
        // calls.
        if (currentWaveIndex < currentWaveGroup.waves.Length)
        {
            GameController.SharedController().ShowMessage("敌人来袭", 3);
            PlayTempSource(enemiesInComingClip);
            // Six spawn directions in the player's local space, shuffled per wave. Each enemy
            // takes the next one, so a wave's enemies can total at most six.
            Vector3[] offsets = new Vector3[6] { new Vector3(0.2f, 0, -1), new Vector3(-0.2f, 0, -1), new Vector3(0.4f, 0, -1), new Vector3(-0.4f, 0, -1), new Vector3(0.6f, 0, -1), new Vector3(-0.6f, 0, -1) };
            System.Random random = new System.Random();
            offsets = offsets.OrderBy(x => random.Next()).ToArray();
            int indexCount = 0;

            for (int i = 0; i < currentWaveGroup.waves[currentWaveIndex].enemyDatas.Length; i++)
            {
                var prefab = currentWaveGroup.waves[currentWaveIndex].enemyDatas[i].prefab;
                var max = currentWaveGroup.waves[currentWaveIndex].enemyDatas[i].maxCount;
                for (int j = 0; j < max; j++)
                {
                    var newEnemy = Instantiate(prefab, transform.parent);
                    
                    newEnemy.transform.localScale = prefab.transform.localScale;
                    // An offset of (0.2, 0, -1) scaled by 20 places the enemy 4 units to the side
                    // and 20 along the player's negative Z; its height is then set to 200.
                    var pos = GameController.SharedController().player.transform.TransformPoint(offsets[indexCount] * GetAddValue());
                    pos.y = 200;
                    newEnemy.transform.position = pos;
                    newEnemy.isColliderTriggerEnemy = true;
                    newEnemy.canColliderTriggerEnemyBeAttacked = true;

                    newEnemy.Provoked(GameController.SharedController().player.GetComponent<KTPlayer>(), true);
                    newEnemy.onDeath += OnEnemyDeath;
                    // transform.root has no parent, so this moves the enemy to the top level of
                    // the scene, outside this object's hierarchy.
                    newEnemy.transform.parent = transform.root.parent;

                    indexCount++;
                }
            }
            float waveDelay = 15.0f;
            // Scheduled before the increment, but Invoke runs later, so the next call already sees
            // the advanced index.
            Invoke("StartWave", waveDelay);
            currentWaveIndex++;
        }
    }

    public void Init(int levelNumber)
    {
        lastLevelNumber = levelNumber;
        // Levels are 1-based, so level 1 uses waveGroups[0].
        currentWaveGroup = waveGroups[levelNumber - 1];
        currentWaveIndex = 0;
        GameController.SharedController().uiController.uIHandler.menuUI.mainPageUI.OnStartBattlesGamePressed();
        GameController.SharedController().giantBossesParent.gameObject.SetActive(false);
        GameController.SharedController().magicItemsParent.gameObject.SetActive(false);
        // Building this message is also what sets totalEnemiesToKill.
        GameController.SharedController().ShowMessage(GetStartingMessage(), 4);
        // The timer and the first wave wait for this event; OnDestroy removes the subscription.
        Camera.main.GetComponent<KTCamera>().onCameraRotationComplete += CameraRotationComplete;
        GameController.SharedController().soundManager.StopBackgroundMusic();
        var clip = Resources.Load<AudioClip>("Sounds/Battle-Arena-Music1");
        backgroundSource = GetAudioSource(clip, Controller.GetMusicValue());
        // Stopped and set to loop before playing, so the battle track repeats for the whole fight.
        backgroundSource.Stop();
        backgroundSource.loop = true;
        backgroundSource.Play();
        SetTimerText();
    }

    public void PlayOutOfTimeSound()
    {
        PlayTempSource(outOfTimeClip);
    }

    public void PlayLostSound()
    {
        PlayTempSource(youLostClip);
    }

    public void GameOver()
    {
        // Stops the timer and any pending waves, and removes the music source.
        CancelInvoke();
        Destroy(backgroundSource);
    }
}

[System.Serializable]
public class WaveData
{
    public EnemyData[] enemyDatas;
}

[System.Serializable]
public class WaveGroup
{
    public WaveData[] waves;
}
