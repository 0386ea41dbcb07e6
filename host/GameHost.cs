/*
 * Drives a loaded game from typed commands. Each command is split into a verb and arguments,
 * turned into simulated input (held keys or axes, typed text, clicks, hovers, a connected
 * gamepad), and followed by one or more engine frames. After each command that runs frames, Report
 * compares the visible texts with the last snapshot and prints only what differs, so the output
 * reads as a log of screen changes. Capture copies all Console output of a call into the returned
 * string, and Guard turns exceptions from game code into printed lines, so one failing script does
 * not end the run. Start resets engine state and static fields and records the scene-load count
 * that Step watches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Stands in for the Unity player: loads a scene and runs frames from typed commands, printing what
// changed on the screen. Program.cs feeds it stdin; tests call it directly.
public class GameHost
{
    /// <summary>
    /// Given to Random.InitState on every Start, so each run's random sequence begins from the same
    /// point.
    /// </summary>
    readonly int seed;
    /// <summary>
    /// Holds the texts from the last report, keyed by the identity of each Text component, so two
    /// Text objects that compare equal still get separate entries.
    /// </summary>
    Dictionary<Text, string> shown = new Dictionary<Text, string>(ReferenceEqualityComparer.Instance);
    /// <summary>
    /// The value of Scenes.Loads when it was last checked; Step compares against it after each
    /// frame to notice that a scene load happened.
    /// </summary>
    int loadsSeen;
    /// <summary>
    /// The object the last hover entered. Hover sends it exit events before moving on, and a scene
    /// load clears it.
    /// </summary>
    GameObject hovered;

    public GameHost(int seed = 0)
    {
        this.seed = seed;
    }

    // Starts over: clears the engine, registers the scenes, loads one and runs its first frame.
    public void Start(int scene = 0)
    {
        // Start's output is echoed to the console like Run's, but the captured string is thrown
        // away.
        Capture(() =>
        {
            // Engine state is cleared before static fields go back to their recorded values; the
            // first Start only records them.
            Engine.Reset();
            GameStatics.Restore();
            UnityEngine.Random.InitState(seed);
            shown = new Dictionary<Text, string>(ReferenceEqualityComparer.Instance);
            hovered = null;
            // The count is read before LoadScene, so any load counted from here on shows up in
            // Step as a new scene.
            loadsSeen = Scenes.Loads;
            Scenes.Register();
            SceneManager.LoadScene(scene);
            // One frame runs before the first report, so the opening screen reflects a frame of
            // the scene's scripts.
            Step(1);
            Report();
        });
    }

    // Runs one typed command; returns what it printed (which also goes to the console).
    public string Run(string commandLine)
    {
        return Capture(() =>
        {
            // Null, blank and '#' lines return from the lambda without output, so Run gives an
            // empty string and command scripts can carry comments.
            string line = (commandLine ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            int sp = line.IndexOf(' ');
            // Example: "Click Quality/Right" gives verb "click" and rest "Quality/Right". Only the
            // verb is lower-cased, because names are matched exactly.
            string verb = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            // RemoveEmptyEntries makes "key  Space   5" give exactly two arguments.
            string[] args = rest.Length == 0 ? new string[0] : rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            switch (verb)
            {
                case "key": Key(args); break;
                case "axis": Axis(args); break;
                // A negative or unreadable count falls back to 1; "wait 0" runs no frame but still
                // reports.
                case "wait": Step(args.Length > 0 ? Int(args[0], 1) : 1); break;
                // These verbs take the whole rest of the line, so a name or text containing spaces
                // arrives intact.
                case "type": TypeText(rest); break;
                case "click": Click(rest); break;
                case "hover": Hover(rest); break;
                case "pad": Pad(rest); break;
                // find, screen and unknown verbs return before Report. They run no frame, and the
                // snapshot stays as it was.
                case "find": Find(rest); return;
                case "screen": PrintScreen(); return;
                default:
                    Console.WriteLine("unknown command: " + verb
                        + " (key NAME [N], axis NAME VALUE [N], wait N, type TEXT, click NAME, hover NAME, find NAME, screen, pad NAME|none)");
                    return;
            }
            Report();
        });
    }

    // The first active scene object with that name, else an inactive one, else null.
    public static GameObject FindByName(string name)
    {
        // A single pass over all objects: the first inactive match is remembered while the search
        // goes on for an active one.
        GameObject inactive = null;
        foreach (GameObject go in Engine.AllObjects())
        {
            if (go == null || go.name != name) continue;
            if (go.activeInHierarchy) return go;
            if (inactive == null) inactive = go;
        }
        return inactive;
    }

    // ---- commands ----

    void Key(string[] args)
    {
        if (args.Length == 0) { Console.WriteLine("usage: key NAME [N]"); return; }
        KeyCode key;
        // Case is ignored, so "space" matches Space. TryParse also accepts a numeric string such
        // as "999", which IsDefined then rejects unless it is a real KeyCode value.
        if (!Enum.TryParse(args[0], true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
        {
            Console.WriteLine("unknown key: " + args[0]);
            return;
        }
        // "key Space 0" presses and releases the key without running a frame.
        int n = args.Length > 1 ? Int(args[1], 1) : 1;
        // The key stays held for all n frames and is released in finally, so no key is left down
        // for later commands.
        Input.SetKey(key, true);
        try { Step(n); }
        finally { Input.SetKey(key, false); }
    }

    void Axis(string[] args)
    {
        float value;
        // The invariant culture makes "0.5" parse the same whatever the system locale.
        if (args.Length < 2 || !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            Console.WriteLine("usage: axis NAME VALUE [N]");
            return;
        }
        // Arguments are split on spaces, so underscores stand in for them: "axis Mouse_X 0.5" sets
        // the axis "Mouse X".
        string name = args[0].Replace('_', ' ');
        int n = args.Length > 2 ? Int(args[2], 1) : 1;
        // The value holds for n frames and is then set to 0, not back to any value it had before.
        Input.SetAxis(name, value);
        try { Step(n); }
        finally { Input.SetAxis(name, 0f); }
    }

    // Connects a gamepad with that name (underscore = space; "none" unplugs it), then runs a frame.
    void Pad(string name)
    {
        // An empty name or "none" in any case clears the joystick list; any other name becomes the
        // only pad, e.g. "pad My_Pad" connects "My Pad".
        bool none = name.Length == 0 || name.ToLowerInvariant() == "none";
        string pad = name.Replace('_', ' ');
        Input.SetJoystickNames(none ? new string[0] : new[] { pad });
        Console.WriteLine("gamepad: " + (none ? "none" : pad));
        Step(1);
    }

    void TypeText(string text)
    {
        // Only the field that InputField.focused reports can receive text, and only while it is
        // active. The given text replaces the field's text rather than adding to it.
        InputField field = InputField.focused;
        if (field == null || !field.gameObject.activeInHierarchy)
        {
            Console.WriteLine("no input field has focus");
            return;
        }
        field.text = text;
        Step(1);
    }

    void Click(string name)
    {
        GameObject go = FindVisible(name);
        if (go == null) { Console.WriteLine("no visible object named " + name); return; }

        // Unity's Button (and the prefab events on it) do nothing while it is not interactable.
        Selectable sel = go.GetComponent<Selectable>();
        // A blocked click still runs one frame but prints no toggle state.
        if (sel != null && !sel.interactable) { Console.WriteLine(name + " is not interactable"); Step(1); return; }

        var data = new PointerEventData();
        bool handled = false;
        // Every IPointerClickHandler on the object gets the same event data, each inside Guard so
        // one throwing handler does not stop the rest. The prefab-style wiring is then tried as
        // well, so both can act on one click.
        foreach (Component c in go.GetComponents<Component>())
        {
            var h = c as IPointerClickHandler;
            if (h != null) { Guard(() => h.OnPointerClick(data)); handled = true; }
        }
        handled |= ClickWiring(go);
        if (!handled) Console.WriteLine(name + " has nothing to click");
        Step(1);
        // Printed after the frame, so the state shown includes any change made during it.
        PrintToggle(go);
    }

    void Hover(string name)
    {
        GameObject go = FindVisible(name);
        if (go == null) { Console.WriteLine("no visible object named " + name); return; }

        var data = new PointerEventData();
        // Exit events go only to the previous object, and only when the hover moves elsewhere.
        // Hovering the same object again re-sends only the enter events.
        if (hovered != null && hovered != go)
        {
            foreach (Component c in hovered.GetComponents<Component>())
            {
                var h = c as IPointerExitHandler;
                if (h != null) Guard(() => h.OnPointerExit(data));
            }
            MenuCreation menuOld = Menu();
            // The menu hears HoverExit only when the old object sat in a menu row.
            if (menuOld != null && Row(hovered) != null) Guard(() => menuOld.HoverExit());
        }
        hovered = go;

        foreach (Component c in go.GetComponents<Component>())
        {
            var h = c as IPointerEnterHandler;
            if (h != null) Guard(() => h.OnPointerEnter(data));
        }
        GameObject row = Row(go);
        MenuCreation menu = Menu();
        // HoverEnter gets the row rather than the hovered child, so hovering an arrow inside a row
        // passes the row itself.
        if (row != null && menu != null) Guard(() => menu.HoverEnter(row));
        Step(1);
    }

    void Find(string name)
    {
        // The underscore form is tried only when the given name matched nothing and contains '_'.
        // For example, "Main_Camera" finds an object or tag named "Main Camera" when nothing is
        // named "Main_Camera".
        if (!FindAll(name) && (name.IndexOf('_') < 0 || !FindAll(name.Replace('_', ' '))))
            Console.WriteLine("nothing named or tagged " + name);
    }

    static bool FindAll(string name)
    {
        int count = 0;
        foreach (GameObject go in Engine.AllObjects())
        {
            if (go == null) continue;
            // A name or a tag match counts, so one find can list many objects; inactive ones are
            // listed too, with active=no.
            if (go.name != name && go.tag != name) continue;
            count++;
            Console.WriteLine(HostScreen.Path(go) + "  active=" + (go.activeInHierarchy ? "yes" : "no")
                + "  position=" + HostScreen.Vec(go.transform.position)
                + "  rotation=" + HostScreen.Vec(go.transform.eulerAngles));
            // What a player would see or hear of its lights, images and sounds.
            foreach (Light l in go.GetComponents<Light>())
                Console.WriteLine("  Light  on=" + YesNo(l.enabled) + "  intensity=" + Num(l.intensity));
            foreach (Image i in go.GetComponents<Image>())
                Console.WriteLine("  Image  alpha=" + Num(i.color.a));
            foreach (AudioSource a in go.GetComponents<AudioSource>())
                Console.WriteLine("  AudioSource  clip=" + (a.clip != null ? a.clip.name : "none") + "  volume=" + Num(a.volume)
                    + "  playing=" + YesNo(a.isPlaying));
        }
        return count > 0;
    }

    static string YesNo(bool b) { return b ? "yes" : "no"; }

    /// <summary>
    /// "0.##" drops trailing zeros: 0.5 gives "0.5", 1 gives "1", 0.333 gives "0.33".
    /// </summary>
    static string Num(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

    void PrintScreen()
    {
        // Lists every text HostScreen.Texts returns, whatever was reported before, and leaves the
        // report snapshot untouched.
        var texts = HostScreen.Texts();
        foreach (var kv in texts)
            Console.WriteLine(HostScreen.Path(kv.Key.gameObject) + ": " + HostScreen.OneLine(kv.Value));
        if (texts.Count == 0) Console.WriteLine("(no visible text)");
    }

    // ---- UI wiring that Unity prefabs would carry ----

    // What the prefabs' click events call: menu rows, their arrows, checkboxes and key slots on
    // UIManager's MenuCreation; the end card's buttons on MainControl.
    bool ClickWiring(GameObject go)
    {
        MenuCreation menu = Menu();
        Transform parent = go.transform.parent;
        string parentName = parent != null ? parent.name : "";

        if (menu != null)
        {
            // Order matters: an object carrying buttonValues goes to ExecuteButtonByName even if
            // its name would match one of the rules below.
            if (go.GetComponent<buttonValues>() != null)
            {
                Guard(() => menu.ExecuteButtonByName(go));
                return true;
            }
            // Left and Right arrows are told apart by their parent's name prefix: a Right under
            // "Slider2" steps a slider, while one under "MultipleOptions2" cycles options.
            if ((go.name == "Left" || go.name == "Right") && parentName.StartsWith("Slider"))
            {
                Guard(() => menu.IncrementalSlider(go));
                return true;
            }
            if ((go.name == "Left" || go.name == "Right") && parentName.StartsWith("MultipleOptions"))
            {
                Guard(() => menu.ScrollThroughMultipleOptions(go));
                return true;
            }
            if (go.name == "Checkbox")
            {
                // Unity's Toggle flips itself on click, then its value event calls ToggleAChild.
                Toggle toggle = go.GetComponent<Toggle>();
                // When the Toggle itself handles pointer clicks, Click has already flipped it
                // through that handler, so it is flipped here only otherwise; this avoids a double
                // flip.
                if (toggle != null && !(toggle is IPointerClickHandler)) toggle.isOn = !toggle.isOn;
                Guard(() => menu.ToggleAChild(go));
                return true;
            }
            if (go.name.StartsWith("Keybind"))
            {
                Guard(() => menu.KeyBind(go));
                return true;
            }
        }

        // These three names map to fixed ids passed to MainControl.ExecuteButtonByID; any other
        // name gives 0 and falls through.
        int id = go.name == "RealWorld" ? 91 : go.name == "Restart" ? 92 : go.name == "Proceed" ? 93 : 0;
        if (id != 0)
        {
            // This is also reached when a menu exists but none of its rules matched. With no
            // MainControl in the scene, the click counts as unhandled.
            MainControl mc = UnityEngine.Object.FindObjectOfType<MainControl>();
            if (mc != null)
            {
                Guard(() => mc.ExecuteButtonByID(id));
                return true;
            }
        }
        return false;
    }

    static MenuCreation Menu()
    {
        // Looked up again on every call, so a UIManager replaced by a scene load is still found.
        GameObject ui = GameObject.Find("UIManager");
        return ui != null ? ui.GetComponent<MenuCreation>() : null;
    }

    // The menu row an object belongs to (itself or an ancestor with buttonValues).
    static GameObject Row(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<buttonValues>() != null) return t.gameObject;
        return null;
    }

    // The visible UI object with that name (underscores also match spaces). A name that no object
    // has may be a path: "Quality/Right" is a "Right" below an ancestor named "Quality". When
    // several are visible, one that carries a menu row or a Selectable wins; the first one is
    // taken and the others are mentioned.
    static GameObject FindVisible(string name)
    {
        // The underscore form is tried only if the exact name finds nothing. A name without '_' is
        // simply searched twice.
        foreach (string n in new[] { name, name.Replace('_', ' ') })
        {
            var found = new List<GameObject>();
            // Only active objects with a RectTransform count, so objects without one are never
            // clicked or hovered by name.
            foreach (GameObject go in Engine.AllObjects())
                if (go != null && go.activeInHierarchy && go.GetComponent<RectTransform>() != null && go.name == n)
                    found.Add(go);
            // The path form is tried only when no object carries the whole string as its name.
            if (found.Count == 0)
            {
                string[] parts = n.Split('/');
                if (parts.Length > 1)
                    foreach (GameObject go in Engine.AllObjects())
                        if (go != null && go.activeInHierarchy && go.GetComponent<RectTransform>() != null && UnderPath(go, parts))
                            found.Add(go);
            }
            if (found.Count == 0) continue;
            // List.Find gives the first preferred match in scan order; if there is none, the first
            // match overall is used.
            GameObject pick = found.Find(g => g.GetComponent<buttonValues>() != null || g.GetComponent<Selectable>() != null) ?? found[0];
            if (found.Count > 1)
                Console.WriteLine("(" + found.Count + " visible objects match " + name + "; using " + HostScreen.Path(pick)
                    + "; a parent name narrows it, e.g. Parent/" + pick.name + ")");
            return pick;
        }
        return null;
    }

    // True if the object is named parts[last] and the other parts name its ancestors, in order.
    static bool UnderPath(GameObject go, string[] parts)
    {
        if (go.name != parts[parts.Length - 1]) return false;
        // Ancestors must appear in order but need not be direct parents, and non-matching ones are
        // skipped. "Menu/Quality/Right" matches a Right with Quality somewhere above it and Menu
        // somewhere above that.
        int i = parts.Length - 2;
        for (Transform t = go.transform.parent; t != null && i >= 0; t = t.parent)
            if (t.name == parts[i]) i--;
        return i < 0;
    }

    // A toggle's state is not text: after a click on a checkbox or a toggle row, print it.
    static void PrintToggle(GameObject go)
    {
        if (go == null) return;
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle == null)
        {
            // An object without its own Toggle is checked for one on a child named Checkbox, found
            // through transform.Find.
            Transform cb = go.transform.Find("Checkbox");
            if (cb != null) toggle = cb.GetComponent<Toggle>();
        }
        if (toggle != null)
            Console.WriteLine(HostScreen.Path(toggle.gameObject) + ": " + (toggle.isOn ? "on" : "off"));
    }

    // ---- frames and output ----

    void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // Each frame runs under Guard, so an exception is printed and the next frame still
            // runs.
            Guard(Engine.Frame);
            if (Scenes.Loads != loadsSeen)
            {
                loadsSeen = Scenes.Loads;
                // A new scene drops the hovered object, and the flag is passed to Diff at the next
                // Report.
                hovered = null;
                Console.WriteLine("[Scene] " + SceneManager.GetActiveScene().name);
                sceneLoadedSinceReport = true;
            }
            // Once the game asks to quit, the remaining frames of a wait, key or axis command are
            // not run.
            if (Application.quitRequested) break;
        }
    }

    bool sceneLoadedSinceReport;

    // Prints the visible texts that appeared, changed or were hidden since the last report.
    void Report()
    {
        Dictionary<Text, string> now = HostScreen.Snapshot();
        foreach (string l in HostScreen.Diff(shown, now, sceneLoadedSinceReport))
            Console.WriteLine(l);
        // The new snapshot becomes the baseline and the flag is cleared, so each change is printed
        // once.
        shown = now;
        sceneLoadedSinceReport = false;
    }

    static void Guard(Action a)
    {
        try { a(); }
        catch (Exception e)
        {
            // Exceptions raised through reflection calls arrive wrapped in
            // TargetInvocationException; the inner one is printed, so the game's own error type
            // and message show.
            Exception inner = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            Console.WriteLine("[Exception] " + inner.GetType().Name + ": " + inner.Message + " " + FirstFrame(inner));
        }
    }

    static string FirstFrame(Exception e)
    {
        // Only the top stack line is kept, so each exception prints on one line; a missing trace
        // gives an empty string.
        string st = e.StackTrace ?? "";
        int nl = st.IndexOf('\n');
        return (nl < 0 ? st : st.Substring(0, nl)).Trim();
    }

    static int Int(string s, int fallback)
    {
        int v;
        // Negative or non-numeric input gives the fallback: "wait -2" and "wait x" both run one
        // frame.
        return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) && v >= 0 ? v : fallback;
    }

    // Runs the action with Console output going both to the console and into the returned string.
    static string Capture(Action a)
    {
        // Console.Out is replaced by a Tee that writes to both the old writer and a StringWriter.
        // The old writer is restored in finally, even if the action throws.
        TextWriter original = Console.Out;
        var sw = new StringWriter();
        var tee = new Tee(original, sw);
        Console.SetOut(tee);
        try { a(); }
        finally
        {
            // Flushed before the swap back, so nothing buffered is lost from either writer.
            tee.Flush();
            Console.SetOut(original);
        }
        return sw.ToString();
    }

    /// <summary>
    /// Only Write(char), Write(string) and WriteLine(string) are overridden; TextWriter's other
    /// overloads end in these, so both writers receive everything.
    /// </summary>
    sealed class Tee : TextWriter
    {
        readonly TextWriter a, b;
        public Tee(TextWriter a, TextWriter b) { this.a = a; this.b = b; }
        /// <summary>
        /// The encoding is taken from the console writer.
        /// </summary>
        public override Encoding Encoding { get { return a.Encoding; } }
        public override void Write(char value) { a.Write(value); b.Write(value); }
        public override void Write(string value) { a.Write(value); b.Write(value); }
        public override void WriteLine(string value) { a.WriteLine(value); b.WriteLine(value); }
        public override void Flush() { a.Flush(); b.Flush(); }
    }

    // Unity starts every run with the scripts' static fields fresh; here one process may start
    // several runs (tests). The first Start records them, later ones put them back.
    static class GameStatics
    {
        /// <summary>
        /// One entry per static field: the field, plus a factory that yields its recorded starting
        /// value each time it is called.
        /// </summary>
        static List<KeyValuePair<System.Reflection.FieldInfo, Func<object>>> saved;

        public static void Restore()
        {
            // The first call only records, so whatever the fields hold at that moment becomes the
            // baseline for every later Start.
            if (saved == null) { Save(); return; }
            foreach (var kv in saved)
            {
                try
                {
                    // Writable fields get a fresh value from the factory. Readonly ones cannot be
                    // reassigned, so a readonly list (not an array) or dictionary is emptied, and
                    // any other readonly field keeps its value. A failure on one field is ignored,
                    // so the rest are still restored.
                    if (!kv.Key.IsInitOnly) kv.Key.SetValue(null, kv.Value());
                    else if (kv.Key.GetValue(null) is System.Collections.IList l && !(l is Array)) l.Clear();
                    else if (kv.Key.GetValue(null) is System.Collections.IDictionary d) d.Clear();
                }
                catch (Exception) { }
            }
        }

        static void Save()
        {
            saved = new List<KeyValuePair<System.Reflection.FieldInfo, Func<object>>>();
            const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Static
                | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.DeclaredOnly;
            // Fields come from every type in the assembly that holds MenuCreation. Open generic
            // types are skipped because their static fields cannot be read, and constants and
            // fields whose names contain '<' are skipped too.
            foreach (Type t in typeof(MenuCreation).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (var f in t.GetFields(all))
                {
                    if (f.IsLiteral || f.Name.Contains("<")) continue;
                    object v;
                    try { v = f.GetValue(null); } catch (Exception) { continue; }
                    Func<object> make;
                    // The array is cloned when saved and again on each restore, so changes to a
                    // restored array never reach the saved copy; Array.Clone is shallow, so
                    // element objects are shared.
                    if (v is Array a)
                    {
                        Array copy = (Array)a.Clone();
                        make = () => copy.Clone();
                    }
                    else if (v is System.Collections.ICollection c && c.Count == 0 && v.GetType().GetConstructor(Type.EmptyTypes) != null)
                    {
                        // An empty collection with a parameterless constructor comes back as a new
                        // empty instance of the same type; an empty List<int>, for example,
                        // becomes a new empty List<int>.
                        Type ct = v.GetType();
                        make = () => Activator.CreateInstance(ct);
                    }
                    else make = () => v;
                    // Anything else is restored as the same value or reference, so a non-empty
                    // list or other object comes back as the same instance, with any changes it
                    // has had since.
                    saved.Add(new KeyValuePair<System.Reflection.FieldInfo, Func<object>>(f, make));
                }
            }
        }
    }
}
