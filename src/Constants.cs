/// <summary>
/// Game-wide states and kinds shared by the controller, the player, the enemies and the HUD.
/// </summary>
public static class Constants
{
    public enum GameState { kGameStateNotStarted, kGameStateStarted, kGameStatePaused, kGameStateEnded }

    public enum EnemyState { kEnemyIdle, kEnemyFree, kEnemyRunning, kEnemyAttacking, kEnemyDead, kEnemyEaten }

    public enum Quality { kQualityLow, kQualityMedium, kQualityHigh }

    public enum EnemyType { kEnemyNone, kEnemyNormal, kEnemyBoss, kEnemySuperBoss, kEnemyClan }

    public enum ExtraType { kExtraNone }

    public enum HelpState { kHelpOn, kHelpNoEnemy, kHelpNoFamily }

    public enum PlayerState { kPlayerIdle, kPlayerRunning, kPlayerEating, kPlayerDrinking, kPlayerPlaying, kPlayerDead }

    public enum GameType { kGameTypeFreePlay, kGameTypeAdventures, kGameTypeBattles }

    public enum EnemyBossType { kBossSpider, kBossScorpion, kBossWasp }
}
