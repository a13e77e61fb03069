// The example's commands: what a player's finger and the engine's clock would do, typed one a
// line. Tests drive the scene through the same commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// Parsing with the invariant culture makes "0.5" mean a half on any machine locale, so typed
    /// commands and test scripts read the same everywhere.
    /// </summary>
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    // Runs one command line; false once the game should end.
    public static bool Execute(string line)
    {
        // Runs of spaces yield no empty words, so extra spaces between words are harmless; a blank
        // line gives no words and is skipped while the game keeps running.
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        try
        {
            switch (words[0])
            {
                case "swipe":
                    // The second word is the distance in pixels; without a third word the swipe
                    // lasts 0.2 seconds.
                    Swipe(float.Parse(words[1], Invariant), words.Length > 2 ? float.Parse(words[2], Invariant) : 0.2f);
                    break;
                case "press":
                    Press(words[1], words[2], words.Length > 3 ? words[3] : null);
                    break;
                case "drag":
                    // Moves the object's position along x in a single step, with no frames run, so
                    // any physics or touch logic sees only the new place on the next frame.
                    Find(words[1]).transform.position += new Vector3(float.Parse(words[2], Invariant), 0, 0);
                    break;
                case "wait":
                    EngineHost.RunSeconds(float.Parse(words[1], Invariant));
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("Commands: swipe PIXELS [SECONDS], press OBJECT METHOD [ARG], drag OBJECT DX, wait SECONDS, show, quit");
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            // A missing word raises IndexOutOfRangeException, a bad number FormatException, and an
            // unknown object or method ArgumentException; each is printed and reading goes on.
            Console.WriteLine("Can't run '" + line + "': " + e.Message);
        }
        // Besides "quit", a command can end the game when the engine host records a quit request,
        // which is checked after every command.
        return !EngineHost.QuitRequested;
    }

    // One finger on the bar near the bottom, moved up over the given time, then lifted.
    public static void Swipe(float pixels, float seconds)
    {
        // The frame count is the duration over the frame time, rounded, at least one; with a frame
        // time of 1/60 s, 0.2 s gives 12 frames, so 13 touches go out: Began at i = 0, Moved for 1
        // to 11, Ended at 12 at the full distance.
        int frames = Math.Max(1, (int)Math.Round(seconds / EngineHost.FrameTime));
        for (int i = 0; i <= frames; i++)
        {
            var phase = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : TouchPhase.Moved;
            // Each touch is offset upward by the share i / frames of the distance, going from 0 to
            // 1, and one frame runs after it so the game sees every phase on its own frame.
            EngineHost.Touch(phase, GameScene.SwipeStart + new Vector2(0, pixels * i / frames));
            EngineHost.RunFrame();
        }
    }

    // Calls a public method of a component on the named active object, as a UI button would.
    public static void Press(string objectName, string methodName, string argument)
    {
        foreach (var component in Find(objectName).GetComponents<MonoBehaviour>())
        {
            // Only public instance methods with at most one parameter qualify, and of those the
            // first the reflection list returns with that name is used.
            var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
            if (method == null) continue;
            var parameters = method.GetParameters();
            // With no argument a parameter gets its declared default value; otherwise the text is
            // converted to its type, so "3" becomes an int 3.
            var arguments = parameters.Select(p => argument == null ? p.DefaultValue : Convert.ChangeType(argument, p.ParameterType, Invariant)).ToArray();
            try
            {
                method.Invoke(component, arguments);
            }
            catch (TargetInvocationException e)
            {
                // An exception inside the called method is logged and still counts as a handled
                // press, so the command loop keeps running.
                Debug.LogError(e.InnerException);
            }
            return;
        }
        // Reached only when no component on the object has a matching method.
        throw new ArgumentException(objectName + " has no method " + methodName);
    }

    private static GameObject Find(string name)
    {
        // GameObject.Find sees only active objects, so a hidden window's buttons can't be pressed
        // until it is shown.
        var found = GameObject.Find(name);
        if (found == null) throw new ArgumentException("no active object " + name);
        return found;
    }

    // Every active text label, and every active sprite's name and position.
    public static void Show()
    {
        // Disabled components are skipped, and so are sprites and images with no sprite set.
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled))
            Console.WriteLine("text " + text.name + ": " + text.text);
        foreach (var sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.enabled && s.sprite != null))
            Console.WriteLine("sprite " + sprite.sprite.name + " at " + sprite.transform.position);
        foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.sprite != null))
            Console.WriteLine("image " + image.sprite.name + " at " + image.transform.position + " " + image.color);
    }
}
