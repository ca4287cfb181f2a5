using System;
using UnityEngine;

/// <summary>
/// The player's progress and the game-wide settings. Progress is kept through KTPlayerPrefs:
/// points to spend, the total that sets the level, purchases and choices per character (0 main,
/// 1 mate, 2 family, 3 family_2, 4 offspring), tasks, bosses and family.
/// </summary>
public static class Controller
{
    public static int adventureNumber = 1;
    public static int cutSceneStoryNumber;
    public static GameModeType gameModeType = GameModeType.kOffline;
    public static bool isBattlesMode;
    public static bool isProVersion;
    public static string mainCharacter = "Wolf";
    public static bool shouldSwitchToUpgrades;

    /// <summary>
    /// Level n starts at 2500 * n * (n - 1) total points: 0, 5000, 15000, 30000 and so on.
    /// </summary>
    const int levelStep = 2500;
    const int baseStrength = 100;

    /// <summary>
    /// The first run sets the default quality.
    /// </summary>
    public static void Init()
    {
        if (KTPlayerPrefs.GetInt("Initialized") == 0)
        {
            KTPlayerPrefs.SetInt("Initialized", 1);
            SetQuality(Constants.Quality.kQualityMedium);
        }
    }

    #region Settings

    public static Constants.Quality GetQuality()
    {
        return (Constants.Quality)KTPlayerPrefs.GetInt("Quality");
    }

    public static void SetQuality(Constants.Quality quality)
    {
        KTPlayerPrefs.SetInt("Quality", (int)quality);
    }

    public static float GetSFXValue()
    {
        return PlayerPrefs.GetFloat("SFXVolume", 1f);
    }

    public static float GetMusicValue()
    {
        return PlayerPrefs.GetFloat("MusicVolume", 1f);
    }

    public static string GetUserName()
    {
        string userName = KTPlayerPrefs.GetString("UserName");
        return string.IsNullOrEmpty(userName) ? "Player" : userName;
    }

    /// <summary>
    /// Roaming is free play; the adventure and battle types belong to older modes.
    /// </summary>
    public static Constants.GameType GetGameType()
    {
        return Constants.GameType.kGameTypeFreePlay;
    }

    #endregion

    #region Points and levels

    public static int GetCurrency()
    {
        return KTPlayerPrefs.GetInt("Currency");
    }

    public static int GetTotalCurrency()
    {
        return KTPlayerPrefs.GetInt("TotalCurrency");
    }

    /// <summary>
    /// Adds points to spend; a gain also raises the total that sets the level, spending does not
    /// lower it.
    /// </summary>
    public static void UpdateCurrency(int delta)
    {
        KTPlayerPrefs.SetInt("Currency", GetCurrency() + delta);
        if (delta > 0)
        {
            KTPlayerPrefs.SetInt("TotalCurrency", GetTotalCurrency() + delta);
        }
    }

    public static int GetLevel()
    {
        int level = 1;
        while (LevelStart(level + 1) <= GetTotalCurrency())
        {
            level++;
        }
        return level;
    }

    static int LevelStart(int level)
    {
        return levelStep * level * (level - 1);
    }

    public static int GetCurrentLevelValue()
    {
        return LevelStart(GetLevel());
    }

    public static int GetNextLevelValue()
    {
        return LevelStart(GetLevel() + 1);
    }

    /// <summary>
    /// The player's health: 100, and 10 more for each level above the first.
    /// </summary>
    public static int GetStrength()
    {
        return baseStrength + 10 * (GetLevel() - 1);
    }

    #endregion

    #region Character looks

    public static int GetTextureIndex(int character)
    {
        return KTPlayerPrefs.GetInt("TextureIndex" + character);
    }

    public static void SetTextureIndex(int character, int index)
    {
        KTPlayerPrefs.SetInt("TextureIndex" + character, index);
    }

    /// <summary>
    /// Index 0 of every list is owned from the start.
    /// </summary>
    public static bool IsTexturePurchased(int character, int index)
    {
        return IsOwned("Texture" + character + "_", index);
    }

    public static void PurchaseTexture(int character, int index)
    {
        Own("Texture" + character + "_", index);
    }

    public static int GetTatooIndex(int character)
    {
        return KTPlayerPrefs.GetInt("TatooIndex" + character);
    }

    public static void SetTatooIndex(int character, int index)
    {
        KTPlayerPrefs.SetInt("TatooIndex" + character, index);
    }

    public static bool IsTatooPurchased(int character, int index)
    {
        return IsOwned("Tatoo" + character + "_", index);
    }

    public static void PurchaseTatoo(int character, int index)
    {
        Own("Tatoo" + character + "_", index);
    }

    public static bool IsTatooCrafted(int index)
    {
        return IsOwned("TatooCrafted", index);
    }

    public static int GetCallSoundIndex()
    {
        return KTPlayerPrefs.GetInt("CallSoundIndex");
    }

    public static void SetCallSoundIndex(int index)
    {
        KTPlayerPrefs.SetInt("CallSoundIndex", index);
    }

    public static bool IsCallSoundPurchased(int index)
    {
        return IsOwned("CallSound", index);
    }

    public static void PurchaseCallSound(int index)
    {
        Own("CallSound", index);
    }

    static bool IsOwned(string item, int index)
    {
        return index == 0 || KTPlayerPrefs.GetInt("Purchased" + item + index) != 0;
    }

    static void Own(string item, int index)
    {
        KTPlayerPrefs.SetInt("Purchased" + item + index, 1);
    }

    #endregion

    #region Family

    public static bool IsFamilyMemberUnlocked(int member)
    {
        return KTPlayerPrefs.GetInt("FamilyUnlocked" + member) != 0;
    }

    public static bool IsFamilyFriend(int member)
    {
        return KTPlayerPrefs.GetInt("FamilyFriend" + member) != 0;
    }

    /// <summary>
    /// A parent that became family is unlocked in the editor and counts as a friend.
    /// </summary>
    public static void AddFamilyMember(int member)
    {
        KTPlayerPrefs.SetInt("FamilyUnlocked" + member, 1);
        KTPlayerPrefs.SetInt("FamilyFriend" + member, 1);
    }

    #endregion

    #region Tasks

    public static bool IsTaskCompleted(int task)
    {
        return KTPlayerPrefs.GetInt("Task" + task) != 0;
    }

    public static void CompleteTask(int task)
    {
        KTPlayerPrefs.SetInt("Task" + task, 1);
    }

    public static bool IsMiniTaskCompleted(int task, int miniTask)
    {
        return KTPlayerPrefs.GetInt("MiniTask" + task + "_" + miniTask) != 0;
    }

    public static void CompleteMiniTask(int task, int miniTask)
    {
        KTPlayerPrefs.SetInt("MiniTask" + task + "_" + miniTask, 1);
    }

    #endregion

    #region Bosses

    static readonly Constants.EnemyType[] bossKinds = { Constants.EnemyType.kEnemyBoss, Constants.EnemyType.kEnemySuperBoss, Constants.EnemyType.kEnemyClan };

    /// <summary>
    /// Records a boss, super boss or enemy clan of the given kind as defeated.
    /// </summary>
    public static void SetEnemyDefeated(Constants.EnemyType kind, Constants.EnemyBossType boss)
    {
        KTPlayerPrefs.SetInt(kind + "Defeated" + boss, 1);
    }

    static bool AreAllDefeated(Constants.EnemyType kind)
    {
        foreach (Constants.EnemyBossType boss in Enum.GetValues(typeof(Constants.EnemyBossType)))
        {
            if (KTPlayerPrefs.GetInt(kind + "Defeated" + boss) == 0)
            {
                return false;
            }
        }
        return true;
    }

    public static bool AreAllBossesDefeated()
    {
        return AreAllDefeated(Constants.EnemyType.kEnemyBoss);
    }

    public static bool AreAllSuperBossesDefeated()
    {
        return AreAllDefeated(Constants.EnemyType.kEnemySuperBoss);
    }

    public static bool AreAllEnemyClansDefeated()
    {
        return AreAllDefeated(Constants.EnemyType.kEnemyClan);
    }

    /// <summary>
    /// Clears every defeat and every unlock.
    /// </summary>
    public static void ResetAllBosses()
    {
        foreach (Constants.EnemyBossType boss in Enum.GetValues(typeof(Constants.EnemyBossType)))
        {
            foreach (Constants.EnemyType kind in bossKinds)
            {
                KTPlayerPrefs.SetInt(kind + "Defeated" + boss, 0);
            }
            KTPlayerPrefs.SetInt("BossUnlocked" + boss, 0);
        }
    }

    public static void SetUnlockBoss(Constants.EnemyBossType boss)
    {
        KTPlayerPrefs.SetInt("BossUnlocked" + boss, 1);
    }

    #endregion

    #region Adventures, rewards and ads

    public static void UnlockAdventure(int adventure)
    {
        KTPlayerPrefs.SetInt("AdventureUnlocked" + adventure, 1);
    }

    public static void SetAventureStars(int adventure, int stars)
    {
        KTPlayerPrefs.SetInt("AdventureStars" + adventure, stars);
    }

    /// <summary>
    /// The points for the next rewarded video: 1000, 2000 up to 5000, then 1000 again.
    /// </summary>
    public static int GetRewardVideoValue()
    {
        return 1000 * (1 + KTPlayerPrefs.GetInt("RewardVideoCount") % 5);
    }

    public static void UpdateRewardVideoValue()
    {
        KTPlayerPrefs.SetInt("RewardVideoCount", KTPlayerPrefs.GetInt("RewardVideoCount") + 1);
    }

    public static void UpdateRestartCount()
    {
        KTPlayerPrefs.SetInt("RestartCount", KTPlayerPrefs.GetInt("RestartCount") + 1);
    }

    /// <summary>
    /// The tips are given in turn: each call returns the next index below count.
    /// </summary>
    public static int GetWiseIndex(int count)
    {
        int index = KTPlayerPrefs.GetInt("WiseIndex") % count;
        KTPlayerPrefs.SetInt("WiseIndex", index + 1);
        return index;
    }

    public static void PurchaseRemoveAds()
    {
        KTPlayerPrefs.SetInt("AdsRemoved", 1);
    }

    public static bool AreAdsRemoved()
    {
        return KTPlayerPrefs.GetInt("AdsRemoved") != 0;
    }

    #endregion
}
