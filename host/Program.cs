// Does Unity's part for the app: builds its scenes, runs frames, and turns typed commands
// into the taps, swipes and drags a phone user makes.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One frame lasts 1/64 s, so a span of seconds becomes Round(seconds * 64) frames; for
    /// example, the usual 0.2 s gives Round(12.8) = 13 frames.
    /// </summary>
    const float FrameTime = 1f / 64;

    /// <summary>
    /// The first argument names the data folder, and "save" is used when no argument is given.
    /// </summary>
    public static void Main(string[] args) => Run(args.Length > 0 ? args[0] : "save", Console.In, Console.Out);

    public static void Run(string dataFolder, TextReader input, TextWriter output)
    {
        Directory.CreateDirectory(dataFolder);
        // The folder is created first, and the app's persistentDataPath then gets its absolute
        // path.
        Application.persistentDataPath = Path.GetFullPath(dataFolder);
        Player.output = output;
        // Both scene builders are registered under the names that Boot and later scene loads use,
        // so they must be in place before Boot("start").
        Player.RegisterScene("start", Scenes.BuildStart);
        Player.RegisterScene("practice", Scenes.BuildPractice);
        Player.Boot("start");
        // The start scene runs for 0.2 s of frames before the first command is read.
        Frames(0.2f);
        Commands(input, output);
    }

    // Carries out the commands of a started app, one a line.
    public static void Commands(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            // Empty entries are dropped, so repeated spaces give no empty words, and a blank line
            // is skipped without running any frames.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // Each command is followed by 0.2 s of frames; "wait N" sets its own span instead, for
            // example "wait 1" gives 64 frames.
            float seconds = 0.2f;
            try
            {
                // If "wait" has no number, the exception comes before the assignment, so the usual
                // 0.2 s still runs.
                if (words[0] == "wait") seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                else Execute(words, output);
            }
            catch (Exception e)
            {
                // Methods called through reflection wrap their exceptions, so the inner one is
                // logged when present; the loop then goes on to the next line.
                Debug.LogException(e.InnerException ?? e);
            }
            Frames(seconds);
        }
    }

    static void Frames(float seconds)
    {
        // A span that rounds to zero or below runs no frames.
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Player.Frame(FrameTime);
    }

    /// <summary>
    /// This joins the words from index "from" onward, so object names that contain spaces, such as
    /// "Field (0)", can be typed.
    /// </summary>
    static string Rest(string[] words, int from) => string.Join(" ", words.Skip(from));

    static void Execute(string[] words, TextWriter output)
    {
        switch (words[0])
        {
            case "show":
                // "show" alone prints the whole screen, while "show NAME" prints only that object
                // and its children.
                if (words.Length == 1) ShowScreen(output);
                else Show(Find(Rest(words, 1), output), output, null);
                return;
            case "toggle":
                Toggle toggle = Find(Rest(words, 1), output)?.GetComponent<Toggle>();
                if (toggle != null) toggle.isOn = !toggle.isOn;
                return;
            case "slide":
                // Unlike toggle, the slider's name is one word, because the next word is the
                // value.
                Slider slider = Find(words[1], output)?.GetComponent<Slider>();
                if (slider != null) slider.value = float.Parse(words[2], CultureInfo.InvariantCulture);
                return;
            case "swipe":
                GameObject panel = Find("PanelQuestion", output);
                // The press is at x 540 and the release at x 200 for "left"; any other word
                // releases at x 880, so the movement is -340 or +340 at the same height.
                float to = words[1] == "left" ? 200 : 880;
                panel?.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData { position = new Vector2(540, 900) });
                panel?.GetComponent<IPointerUpHandler>().OnPointerUp(new PointerEventData { position = new Vector2(to, 900) });
                return;
            case "pinch":
                // The two touches lie either side of x 540, 400 + pixels apart, and each has moved
                // outward by pixels/2 this frame; for example, 100 puts them at 290 and 790 after
                // 340 and 740, so a negative value pinches in.
                float pixels = float.Parse(words[1], CultureInfo.InvariantCulture), half = (400 + pixels) / 2;
                Player.SetTouches(
                    new Touch { position = new Vector2(540 - half, 960), deltaPosition = new Vector2(-pixels / 2, 0), phase = TouchPhase.Moved },
                    new Touch { position = new Vector2(540 + half, 960), deltaPosition = new Vector2(pixels / 2, 0), phase = TouchPhase.Moved });
                return;
            case "drag":
                // The item is one word, and the field's name is the rest of the line.
                GameObject item = Find(words[1], output), field = Find(Rest(words, 2), output);
                if (item == null || field == null) return;
                // Reparenting alone triggers nothing, so the item's HasOptionChanged is called by
                // hand afterward.
                item.transform.SetParent(field.transform, false);
                item.GetComponent<HasOptionChanged>()?.optionChanged();
                return;
        }
        // Any other command reads "OBJECT METHOD ARGS...": the method is looked up on each
        // MonoBehaviour of the object, in component order.
        GameObject target = Find(words[0], output);
        if (target == null) return;
        object[] args = words.Skip(2).ToArray<object>();
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
        {
            // The first public method with this name and this number of arguments wins, and
            // methods declared in GameObject's assembly are excluded; with no second word the name
            // is null, nothing matches, and "no method" is printed.
            MethodInfo method = behaviour.GetType().GetMethods().FirstOrDefault(m =>
                m.Name == words.ElementAtOrDefault(1) && m.GetParameters().Length == args.Length && m.DeclaringType.Assembly != typeof(GameObject).Assembly);
            if (method == null) continue;
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < args.Length; i++)
                args[i] = Convert.ChangeType(args[i], parameters[i].ParameterType, CultureInfo.InvariantCulture);
            method.Invoke(behaviour, args);
            return;
        }
        output.WriteLine("no method " + words.ElementAtOrDefault(1) + " on " + words[0]);
    }

    // What is on screen: the question canvas is drawn over the review one.
    static void ShowScreen(TextWriter output)
    {
        // When an object named CanvasQuestion is found, CanvasReview is left out of the listing.
        bool reviewCovered = GameObject.Find("CanvasQuestion") != null;
        foreach (GameObject root in Player.Roots)
            if (!(reviewCovered && root.name == "CanvasReview")) Show(root, output, null);
        // The banner line appears only once AdControl exists and has created a banner.
        if (AdControl.control != null && AdControl.control.bannerView != null)
            output.WriteLine("banner: " + (AdControl.control.bannerView.IsShown ? "shown" : "hidden"));
    }

    // One line for each active text; a toggle with its label, an image by its sprite.
    static void Show(GameObject go, TextWriter output, Text label)
    {
        // Only activeSelf is checked, but since the walk starts at the top, an inactive parent
        // already stops its whole subtree.
        if (go == null || !go.activeSelf) return;
        Text text = go.GetComponent<Text>();
        Toggle toggle = go.GetComponent<Toggle>();
        Image image = go.GetComponent<Image>();
        string line = null;
        if (toggle != null)
        {
            // The toggle's label is the first Text among its children, and it is passed down so
            // that the label is not printed again as its own line.
            label = go.GetComponentInChildren<Text>();
            line = (toggle.isOn ? "[x] " : "[ ] ") + label?.text;
        }
        else if (text != null && text != label && text.text != string.Empty) line = text.text;
        else if (image != null && image.sprite != null)
        {
            // The scale is rounded to 2 places and shown only when it is not 1, for example
            // "[image check x1.5]".
            double scale = Math.Round(go.transform.localScale.x, 2);
            line = "[image " + image.sprite.name + (scale != 1 ? " x" + scale.ToString(CultureInfo.InvariantCulture) : "") + "]";
        }
        // Multi-line text is flattened, with each newline becoming " / ".
        if (line != null) output.WriteLine(go.name + ": " + line.Replace("\n", " / ").TrimEnd());
        for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, output, label);
    }

    static GameObject Find(string name, TextWriter output)
    {
        // On a miss, "no object NAME" is printed and null is returned, so callers just stop.
        GameObject found = GameObject.Find(name);
        if (found == null) output.WriteLine("no object " + name);
        return found;
    }
}
