using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from an empty engine and fresh game-wide settings.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Debug.echo = false;
        Engine.Reset();
        Controller.gameModeType = GameModeType.kOffline;
        Controller.isBattlesMode = false;
        Controller.cutSceneStoryNumber = 0;
        GameController.restartType = RestartType.kNone;
    }

    public void Dispose()
    {
        Engine.Reset();
    }
}
