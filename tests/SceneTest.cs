using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as the program does: the host's scenes, Splash, then the game scene's first
/// second with the menu up.
/// </summary>
public abstract class SceneTest : EngineTest
{
    protected SceneTest()
    {
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        Engine.Run(1f);
    }

    protected static GameController Game { get { return GameController.SharedController(); } }

    protected static GameUI Hud { get { return Game.uiController.uIHandler.gameUI; } }

    protected static MenuUI Menu { get { return Game.uiController.uIHandler.menuUI; } }

    /// <summary>Runs the action in the next frame, where the host's input runs.</summary>
    protected static void Do(Action action)
    {
        Engine.Dispatch(action);
        Engine.Step();
    }

    /// <summary>A press of the active button of that name, as the scene wires it.</summary>
    protected static void Press(string name)
    {
        Do(Find<UnityEngine.UI.Button>(name).onClick.Invoke);
    }

    protected static T Find<T>(string name) where T : Component
    {
        foreach (T component in UnityEngine.Object.FindObjectsOfType<T>())
        {
            if (component.name == name)
                return component;
        }
        return null;
    }
}
