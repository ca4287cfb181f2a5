public enum GameModeType { kOffline, kOnline, kOnlineContest }

public enum RestartType { kNone, kOffline, kBattles, kMoreGames }

/// <summary>
/// The game's skin; its name is the Resources folder that holds the skin's player prefab.
/// </summary>
public enum ReskinGameType { Wolf }

public enum MagicType { kInvincibility, kIceBall, kFireball, kLightening, kHealth, kPoison, kPlasma, kSuper }

public enum SurpriseItemType { kFillHunger, kDepleteHunger, kFreePoints, kEnemyGiant, kMagicFireball, kMagicIceball, kMagicInvincibility, kMagicThunderbolt }

public enum FamilyInteractionState { kNone, kBecomingFamily, kBecameFamily }

public enum EditorType { kTexture, kTatoo, kCallSound }

public enum CutSceneType { kNone, kTakeAway, kFinal }

public enum AnimType { kIdle, kJump, kFairyAdvice }
