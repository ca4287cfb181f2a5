// The start: loads Splash and runs the game's frames, reading typed commands, one a line, until
// the end of input, quit, or Application.Quit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static int Main()
    {
        // Scenes are registered before the first load, so the Splash load below finds a builder
        // registered under that name.
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        // Runs a tenth of a second of game time before any command is read, so the Splash scene
        // has had frames to run in before the first command arrives.
        Engine.Run(0.1f);
        Host host = new Host();
        string line;
        // The loop ends on the first of three conditions: the game asks to quit, input ends
        // (ReadLine gives null), or Execute returns false for the quit command. The body is empty
        // because Execute does all the work.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && host.Execute(line))
        {
        }
        // The exit code is 0 whichever way the loop ended.
        return 0;
    }
}

/// <summary>
/// The typed commands: what a player's finger and Unity's input would do.
/// </summary>
public class Host
{
    /// <summary>
    /// Printed in full after an unknown command word; it lists the forms that the switch in Execute
    /// accepts.
    /// </summary>
    public const string Commands = "click Type.Method [args] | click ButtonName [n] | hold ButtonName seconds | drag x y | release | touch Name | leave Name | toggle Name | type FieldName text | key Name | wait seconds | screen | load Scene [story] | remote join|leave Name | quit";

    /// <summary>
    /// Count of AudioSource.played entries already printed; Report prints only the entries past
    /// this index.
    /// </summary>
    int soundsShown;
    /// <summary>
    /// Name of the scene last printed; Report compares against it and prints the active scene only
    /// when the two differ.
    /// </summary>
    string sceneShown = string.Empty;
    /// <summary>
    /// True from the first drag until the next release; Drag uses it to send OnBeginDrag only at
    /// the start of a gesture.
    /// </summary>
    bool dragging;

    /// <summary>Runs one command and prints what followed; false on quit.</summary>
    public bool Execute(string line)
    {
        // Splits on spaces and tabs and drops empty entries, so "click  a" and "click a" give the
        // same words, and a blank or whitespace-only line gives none.
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines are skipped silently: nothing is echoed, Report is not run, and the loop
        // keeps reading.
        if (words.Length == 0)
            return true;
        Console.WriteLine("> " + line.Trim());
        // Everything after the command word. Handlers read it through Arg, so a missing argument
        // comes back as an empty string instead of throwing.
        string[] args = words.Skip(1).ToArray();
        switch (words[0])
        {
            case "click": Click(args); break;
            case "hold": Hold(args); break;
            case "drag": Drag(args); break;
            case "release": Release(); break;
            case "touch": Contact(args, true); break;
            case "leave": Contact(args, false); break;
            case "toggle": Toggle(args); break;
            case "type": Type(args); break;
            case "key": Key(args); break;
            case "wait": Wait(args); break;
            case "screen": Screen(); break;
            case "load": Load(args); break;
            case "remote": Remote(args); break;
            // Only quit returns false, and it returns before Report runs.
            case "quit": return false;
            default: Console.WriteLine("unknown command '" + words[0] + "'; the commands are: " + Commands); break;
        }
        // Report runs after every command, known or unknown, so the sounds and scene change caused
        // by that command's frames are printed right below its echo.
        Report();
        return true;
    }

    /// <summary>
    /// An index past the end gives an empty string; for example, Arg(["x"], 1) is empty. The
    /// caller's own parse or lookup then fails and prints its usage line.
    /// </summary>
    static string Arg(string[] args, int index) { return index < args.Length ? args[index] : string.Empty; }

    /// <summary>The action runs where Unity handles input, inside one frame.</summary>
    static void Frame(Action action)
    {
        // Dispatch and Step are always called together here, so each command action gets exactly
        // one frame.
        Engine.Dispatch(action);
        Engine.Step();
    }

    void Report()
    {
        // Skip(soundsShown) prints only the sounds added since the last report. For example, with
        // 5 played and soundsShown at 3, the 4th and 5th print and soundsShown becomes 5.
        foreach (string sound in AudioSource.played.Skip(soundsShown))
            Console.WriteLine("sound: " + sound);
        soundsShown = AudioSource.played.Count;
        string scene = SceneManager.GetActiveScene().name;
        // The scene is printed only when its name changed since the last report, so a command that
        // keeps the scene prints no scene line.
        if (scene != sceneShown)
            Console.WriteLine("scene: " + scene);
        sceneShown = scene;
    }

    #region Commands

    /// <summary>A public handler on the active component of that type, or the onClick of a button by name.</summary>
    void Click(string[] args)
    {
        // With no arguments the target is empty and has no dot, so it falls through to a button
        // lookup by an empty name.
        string target = Arg(args, 0);
        // LastIndexOf splits at the final dot. For example, "Ns.Type.Method" gives the type
        // "Ns.Type" and the method "Method", which the FullName comparison below can match.
        int dot = target.LastIndexOf('.');
        if (dot < 0)
        {
            PressButton(target, args.Skip(1).ToArray());
            return;
        }
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        // Searches the game's assembly first, then Unity's, and takes the first type whose short
        // or full name matches. When two types share a short name, the first one found wins.
        Type type = typeof(GameController).Assembly.GetTypes().Concat(typeof(Object).Assembly.GetTypes())
            .FirstOrDefault(t => t.Name == typeName || t.FullName == typeName);
        // Takes the first found component of that type that is either not a Behaviour or an
        // enabled one; when there are several, the order of FindObjectsOfType decides.
        Component component = type == null ? null : Object.FindObjectsOfType(type).OfType<Component>().FirstOrDefault(c => !(c is Behaviour) || ((Behaviour)c).enabled);
        // Overloads are told apart only by parameter count, which must equal the number of
        // arguments after the target. For example, "click GameUI.OnMenuPressed" needs a public
        // instance method with no parameters.
        MethodInfo method = type == null ? null : type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length - 1);
        if (component == null || method == null)
        {
            // The component is checked first, so a type that doesn't exist, or has no active
            // instance, reports "no active" even if the method is also missing.
            Console.WriteLine(component == null ? "no active " + typeName : "no public " + typeName + "." + methodName + " taking " + (args.Length - 1) + " arguments");
            return;
        }
        object[] values;
        try
        {
            // Every argument is converted before any frame runs, so one bad argument aborts the
            // whole click with no side effects. The method was matched on count, so args[i + 1] is
            // always in range.
            values = method.GetParameters().Select((p, i) => Value(args[i + 1], p.ParameterType)).ToArray();
        }
        catch (Exception e)
        {
            Console.WriteLine("bad argument: " + e.Message);
            return;
        }
        Frame(() =>
        {
            try
            {
                // Reflection wraps an exception thrown by the handler. Only the inner one is
                // logged through Debug.LogException, and it does not leave the dispatched action.
                method.Invoke(component, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        });
    }

    /// <summary>
    /// Conversion is tried in this order: a string as is; an enum by name, through Enum.Parse,
    /// which also accepts numeric text; a scene object by name; anything else through
    /// invariant-culture ChangeType, so "1.5" parses with a dot whatever the machine's locale.
    /// </summary>
    static object Value(string text, Type type)
    {
        if (type == typeof(string))
            return text;
        if (type.IsEnum)
            return Enum.Parse(type, text);
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            // The search goes through Transform, which every GameObject has, so the name match
            // covers objects that carry no other component.
            GameObject go = Named<Transform>(text).Select(t => t.gameObject).FirstOrDefault();
            if (go == null)
                throw new ArgumentException("no active object named " + text);
            // A GameObject parameter receives the object itself. A component parameter receives
            // GetComponent of exactly that parameter type on the matched object.
            return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
        }
        return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Active objects of that type whose name, without "(Clone)", is the one given, or that have a script of that name.</summary>
    static List<T> Named<T>(string name) where T : Component
    {
        // There are three ways to match: the exact name, the name with "(Clone)" removed so that
        // instantiated copies match their prefab's name, or any MonoBehaviour on the object whose
        // class name equals the text.
        return Object.FindObjectsOfType<T>().Where(c => c.name == name || c.name.Replace("(Clone)", string.Empty) == name
            || c.GetComponents<MonoBehaviour>().Any(m => m.GetType().Name == name)).ToList();
    }

    void PressButton(string name, string[] args)
    {
        List<Button> buttons = Named<Button>(name);
        int n;
        // A numeric second argument picks the nth match, counting from 1; for example, "click
        // yesButton 2" takes the second. A value of 0, a negative one or one past the end gives
        // null, and non-numeric text falls back to the first match.
        Button button = int.TryParse(Arg(args, 0), out n) ? buttons.ElementAtOrDefault(n - 1) : buttons.FirstOrDefault();
        // The checks run in order: not found, then not interactable. Only an interactable button
        // gets its onClick invoked inside a frame.
        if (button == null)
            Console.WriteLine("no active button " + name);
        else if (!button.interactable)
            Console.WriteLine(name + " is not interactable");
        else
            Frame(() => button.onClick.Invoke());
    }

    /// <summary>Presses a button with pointer triggers, runs the game that long and lets go, as a held finger does.</summary>
    void Hold(string[] args)
    {
        // Only objects that carry an EventTrigger can be held; Named finds them by object name or
        // by script name.
        EventTrigger trigger = Named<EventTrigger>(Arg(args, 0)).FirstOrDefault();
        float seconds;
        // The seconds value must parse and be positive. Both failures share this branch, and the
        // message is picked by which check failed.
        if (trigger == null || !Seconds(Arg(args, 1), out seconds))
        {
            Console.WriteLine(trigger == null ? "no active button to hold named " + Arg(args, 0) : "hold takes a button and a number of seconds");
            return;
        }
        Frame(() => Raise(trigger, EventTriggerType.PointerDown));
        // The game runs the whole duration between the pointer-down frame and the pointer-up
        // frame, so whatever the down handler starts keeps going for that long.
        Engine.Run(seconds);
        // As in Unity, a button hidden while held gets no pointer-up.
        if (trigger && trigger.isActiveAndEnabled)
            Frame(() => Raise(trigger, EventTriggerType.PointerUp));
    }

    static void Raise(EventTrigger trigger, EventTriggerType type)
    {
        // Every entry registered for that event type is invoked in list order, each with a new
        // PointerEventData left at its defaults.
        foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == type))
            entry.callback.Invoke(new PointerEventData());
    }

    void Drag(string[] args)
    {
        // Uses the first joystick found; the pointer position below is measured from that
        // joystick's anchored position.
        UIJoystick joystick = Object.FindObjectOfType<UIJoystick>();
        float x, y;
        if (joystick == null || !float.TryParse(Arg(args, 0), out x) || !float.TryParse(Arg(args, 1), out y))
        {
            Console.WriteLine(joystick == null ? "no joystick" : "drag takes x and y, each from -1 to 1");
            return;
        }
        // The pointer lands at the anchored position plus the offset scaled by the radius. For
        // example, anchored at (150,150) with a radius of 50, "drag 1 0" puts it at (200,150).
        PointerEventData e = new PointerEventData { position = joystick.GetComponent<RectTransform>().anchoredPosition + new Vector2(x, y) * joystick.radius };
        // begin is read before dragging is set. The first drag of a gesture therefore sends
        // OnBeginDrag then OnDrag, and later ones send only OnDrag, until release clears the flag.
        bool begin = !dragging;
        dragging = true;
        Frame(() =>
        {
            if (begin)
                joystick.OnBeginDrag(e);
            joystick.OnDrag(e);
        });
    }

    void Release()
    {
        UIJoystick joystick = Object.FindObjectOfType<UIJoystick>();
        // The flag clears even when there is no joystick, so the next drag always starts a new
        // gesture.
        dragging = false;
        if (joystick != null)
            Frame(() => joystick.OnEndDrag(new PointerEventData()));
    }

    /// <summary>The player's collider meets or leaves the nearest active object of that name.</summary>
    void Contact(string[] args, bool meet)
    {
        GameController controller = GameController.SharedController();
        // The player collider is taken only when a GameController exists and has a player; Unity's
        // truth test treats a destroyed controller or player as absent.
        Collider player = controller && controller.player ? controller.player.GetComponent<Collider>() : null;
        // The candidates are enabled colliders matching the name, other than the player's own. The
        // nearest wins, compared by squared distance, which keeps the same order without a square
        // root.
        Collider other = player == null ? null : Named<Collider>(Arg(args, 0)).Where(c => c.enabled && c != player)
            .OrderBy(c => (c.transform.position - player.transform.position).sqrMagnitude).FirstOrDefault();
        if (other == null)
        {
            Console.WriteLine(player == null ? "no player yet" : "nothing to touch named " + Arg(args, 0));
            return;
        }
        Frame(() =>
        {
            // meet chooses ReportContact, and otherwise ReportSeparation; both receive the
            // player's collider first.
            if (meet)
                Physics.ReportContact(player, other);
            else
                Physics.ReportSeparation(player, other);
        });
    }

    /// <summary>
    /// Loads a scene with time running, as in a freshly opened scene, and the story number given
    /// (0 when none is), as the game's caller of a cutscene would set it.
    /// </summary>
    void Load(string[] args)
    {
        int story = 0;
        // Without a second argument the story stays 0. A second argument that is not an integer
        // aborts the load with a usage line before any frame runs.
        if (args.Length > 1 && !int.TryParse(args[1], out story))
        {
            Console.WriteLine("load takes a scene and, for a cutscene, a story number");
            return;
        }
        Frame(() =>
        {
            // The story number is set before the load is requested, within the same dispatched
            // action.
            Controller.cutSceneStoryNumber = story;
            // Time.timeScale is global in Unity, so a pause left by the current scene (Screen
            // shows a timeScale of 0 as paused) is cleared before the next scene loads.
            Time.timeScale = 1;
            SceneManager.LoadScene(Arg(args, 0));
        });
    }

    /// <summary>A simulated remote player joins or leaves the room.</summary>
    void Remote(string[] args)
    {
        // The name is the second word. Words are split on spaces, so a name that contains a space
        // can't be given.
        string name = Arg(args, 1);
        // The lookup runs before the room check, so a leave can pass the existing player object to
        // RemoveSimulatedPlayer; a join only needs the name.
        PhotonPlayer remote = PhotonNetwork.otherPlayers.FirstOrDefault(p => p.NickName == name);
        if (!PhotonNetwork.inRoom)
            Console.WriteLine("not in a room");
        else if (Arg(args, 0) == "join")
            Frame(() => PhotonNetwork.AddSimulatedPlayer(name));
        else if (Arg(args, 0) == "leave" && remote != null)
            Frame(() => PhotonNetwork.RemoveSimulatedPlayer(remote));
        else
            Console.WriteLine("remote takes join or leave and the name of a remote player");
    }

    void Toggle(string[] args)
    {
        Toggle toggle = Named<Toggle>(Arg(args, 0)).FirstOrDefault();
        if (toggle == null)
            Console.WriteLine("no active toggle " + Arg(args, 0));
        else if (!toggle.interactable)
            Console.WriteLine(toggle.name + " is not interactable");
        else
            Frame(() => toggle.isOn = !toggle.isOn);
    }

    /// <summary>Types the text into an input field and ends the editing, as a player does.</summary>
    void Type(string[] args)
    {
        InputField field = Named<InputField>(Arg(args, 0)).FirstOrDefault();
        // All words after the field name are joined with single spaces, so runs of spaces or tabs
        // in the typed text collapse to one space.
        string text = string.Join(" ", args.Skip(1));
        if (field == null)
            Console.WriteLine("no active input field " + Arg(args, 0));
        else
            Frame(() =>
            {
                field.text = text;
                // onEndEdit receives field.text read back after the assignment, not the joined
                // string itself.
                field.onEndEdit.Invoke(field.text);
            });
    }

    void Key(string[] args)
    {
        KeyCode key;
        // Enum.TryParse is case-sensitive here, so "space" fails and "Space" works; on a failure
        // every KeyCode name is listed.
        if (!Enum.TryParse(Arg(args, 0), out key))
        {
            Console.WriteLine("no key " + Arg(args, 0) + "; keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode))));
            return;
        }
        // Unlike the other commands, the key goes straight to Input and a single frame is stepped,
        // without going through Dispatch.
        Input.PressKey(key);
        Engine.Step();
    }

    void Wait(string[] args)
    {
        float seconds;
        if (Seconds(Arg(args, 0), out seconds))
            Engine.Run(seconds);
        else
            Console.WriteLine("wait takes a number of seconds");
    }

    static bool Seconds(string text, out float seconds)
    {
        // The invariant culture means a dot is always the decimal sign. Zero and negative
        // durations are rejected, so "wait 0" prints usage.
        return float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds) && seconds > 0;
    }

    /// <summary>Every active text that says something, every active button, and the toggles.</summary>
    static void Screen()
    {
        // Game time is printed with two decimals, and ", paused" is added only when timeScale is
        // exactly 0.
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", game time " + Time.time.ToString("0.00") + "s" + (Time.timeScale == 0 ? ", paused" : string.Empty));
        GameController controller = GameController.SharedController();
        // Player and HUD lines are printed only when a controller with a player exists, for
        // example not in Splash or a cutscene.
        if (controller && controller.player)
        {
            Transform player = controller.player.transform;
            Console.WriteLine("  player at " + player.position + ", heading " + player.eulerAngles.y.ToString("0") + ", " + controller.player.State);
            // The HUD is reached through uiController.uIHandler.gameUI; its slider fields are the
            // ones printed on the next line.
            GameUI hud = controller.uiController.uIHandler.gameUI;
            Console.WriteLine("  health " + hud.healthSlider.CurrentValue.ToString("0.#") + ", thirst " + hud.thirstSlider.CurrentValue.ToString("0.00")
                + ", hunger " + hud.hungerSlider.CurrentValue.ToString("0.00") + ", stamina " + hud.staminaSlider.fillAmount.ToString("0.00") + ", eat bar " + hud.eatProgressBar.fillAmount.ToString("0.00"));
        }
        // Each UI element gets at most one line, tested in order: a non-empty Text, an InputField,
        // then a Button or Toggle. Empty Texts and other kinds of selectable are skipped, and
        // newlines in a text show as " / ".
        foreach (UIBehaviour ui in Object.FindObjectsOfType<UIBehaviour>())
        {
            Text text = ui as Text;
            Selectable selectable = ui as Selectable;
            if (text != null && text.text.Length > 0)
                Console.WriteLine("  text   " + text.name + ": " + text.text.Replace("\n", " / "));
            else if (ui is InputField)
                Console.WriteLine("  input  " + ui.name + ": " + ((InputField)ui).text);
            else if (selectable is Button || selectable is Toggle)
                Console.WriteLine((selectable is Button ? "  button " : "  toggle ") + selectable.name + (selectable is Toggle ? (((Toggle)selectable).isOn ? " (on)" : " (off)") : string.Empty)
                    + (selectable.interactable ? string.Empty : " (not interactable)"));
        }
    }

    #endregion
}
