/*
 * Runs the game as a text session. Start clears the engine, registers the built scenes and steps
 * one second of frames, so scene 0 is loaded and started. After that every non-blank input line is
 * echoed and handed to Run, which turns it into input, field text, a call on a live script or
 * fixed 1/30 s engine steps. Show prints the active panels and the camera or bike.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: loads scene 0, runs frames with a fixed step and turns typed commands into what a
/// player does on the phone.
/// </summary>
public static class Program
{
    /// <summary>
    /// With 30 frames to a simulated second, Wait(1) steps the engine 30 times.
    /// </summary>
    const float FrameStep = 1f / 30;

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            Console.WriteLine("> " + line);
            // A failing command is printed and the loop goes on with the next line. Examples are a
            // number that does not parse or an exception thrown inside a tapped method.
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        // LoadLevel only marks scene 0 to load. The first Step of the wait builds it at the end of
        // that frame, and the following frames send Start and Update to its scripts.
        Application.LoadLevel(0);
        Wait(1);
    }

    public static void Run(string line)
    {
        // At most three parts, so the text of a type command keeps its spaces: "type
        // RegistrationPanel.city New town" gives words[2] = "New town". Tap and type need a
        // Type.Member target with exactly one dot, and a tilt sets only x and lasts until the next
        // tilt.
        var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        var target = words.Length > 1 ? words[1].Split('.') : new string[0];
        if (words[0] == "tap" && target.Length == 2)
            Tap(target[0], target[1]);
        else if (words[0] == "type" && target.Length == 2)
            TypeInto(target[0], target[1], words.Length > 2 ? words[2] : string.Empty);
        else if (words[0] == "tilt" && words.Length == 2)
            Input.acceleration = new Vector3(Number(words[1]), 0, 0);
        else if (words[0] == "drag" && words.Length == 3)
            Drag(Number(words[1]), Number(words[2]));
        else if (words[0] == "wait" && words.Length == 2)
            Wait(Number(words[1]));
        else if (words[0] == "show")
            Show();
        else
            Console.WriteLine("unknown command: " + line);
    }

    static void Wait(float seconds)
    {
        // The frame count is rounded: 0.5 s gives 15 steps, while 0.01 s gives 0.3, which rounds
        // to none.
        for (int i = 0; i < Math.Round(seconds / FrameStep); i++)
            Engine.Step(FrameStep);
    }

    /// <summary>
    /// A button press: the public method of the active script of that type.
    /// </summary>
    static void Tap(string typeName, string methodName)
    {
        var script = Find(typeName);
        var method = script?.GetType().GetMethod(methodName, Type.EmptyTypes);
        if (script == null || method == null)
            Console.WriteLine(typeName + "." + methodName + " is not on screen");
        else
            method.Invoke(script, null);
    }

    static void TypeInto(string typeName, string fieldName, string text)
    {
        var script = Find(typeName);
        // The field must be public and hold an InputField, and its object must be active in the
        // hierarchy. Any other value gives null here and is reported as not on screen, just like
        // an inactive field.
        var field = script?.GetType().GetField(fieldName)?.GetValue(script) as InputField;
        if (field == null || !field.gameObject.activeInHierarchy)
            Console.WriteLine(typeName + "." + fieldName + " is not on screen");
        else
            field.text = text;
    }

    /// <summary>
    /// A one-finger swipe from the middle of the screen, over a third of a second.
    /// </summary>
    static void Drag(float dx, float dy)
    {
        for (int i = 0; i <= 10; i++)
        {
            var phase = i == 0 ? TouchPhase.Began : i == 10 ? TouchPhase.Ended : TouchPhase.Moved;
            // Screen.width / 2 is integer division. On 1280x720, drag 100 0 moves from (640, 360)
            // to (740, 360) in steps of 10, with Began on the first of 11 frames and Ended on the
            // last.
            Input.touches = new[] { new Touch { phase = phase, position = new Vector2(Screen.width / 2 + dx * i / 10, Screen.height / 2 + dy * i / 10) } };
            Engine.Step(FrameStep);
        }
        Input.touches = new Touch[0];
    }

    /// <summary>
    /// Prints every active panel and popup with its visible texts, then the showcase camera or the bike.
    /// </summary>
    static void Show()
    {
        foreach (Transform panel in UIManager.Instance.transform)
            if (panel.gameObject.activeSelf)
                Console.WriteLine(panel.gameObject.name + ": " + string.Join(" | ", Texts(panel)));
        var showcase = Find<ShowcaseCamera>();
        if (showcase != null)
            Console.WriteLine("Showcase camera: orbit " + showcase.transform.localEulerAngles + ", facing " + showcase.transform.parent.eulerAngles);
        var bike = Find<MotorControl>();
        if (bike != null)
            Console.WriteLine("Bike: at " + bike.transform.position + ", heading " + bike.transform.eulerAngles.y.ToString("F0") + ", needle " + UIManager.Instance.gameplayPanel.leverTransform.localEulerAngles.z.ToString("F0") + ", map locator at " + Find<BikeSpawnManager>().mapLocatorImage.position);
    }

    static string[] Texts(Transform parent)
    {
        // Children's texts are gathered first and the object's own entry is prepended, so a parent
        // comes before its descendants. Inactive children are skipped, and so is a Text with zero
        // alpha or no text, like the hidden countdown labels.
        var texts = parent.Cast<Transform>().Where(t => t.gameObject.activeSelf).SelectMany(t => Texts(t));
        var text = parent.GetComponent<Text>();
        var input = parent.GetComponent<InputField>();
        if (input != null)
            texts = texts.Prepend(parent.gameObject.name + "=" + input.text);
        else if (text != null && text.color.a > 0 && text.text != string.Empty)
            texts = texts.Prepend(parent.gameObject.name + "=" + text.text);
        return texts.ToArray();
    }

    public static T Find<T>() where T : MonoBehaviour
    {
        return Engine.Scripts.OfType<T>().FirstOrDefault();
    }

    static MonoBehaviour Find(string typeName)
    {
        // Matches the exact runtime type name without a namespace, unlike Find<T>, which also
        // returns subclasses.
        return Engine.Scripts.FirstOrDefault(s => s.GetType().Name == typeName);
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
