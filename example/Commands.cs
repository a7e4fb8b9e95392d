// The start's commands: what a player's buttons, sliders, toggles and touches do, the passing of
// game time, and the screen printed as text.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Turns text lines into player input and game-time steps, and prints the current screen as text.
/// Run splits a line into words and first tries the built-in verbs wait, tap, drag, pinch, key and
/// show. Any other line names a scene object and one of its members, which Member calls or sets
/// through reflection. The input verbs set the engine's mouse, key or touch state and advance
/// frames with Engine.Step or Engine.Run. Each releases what it pressed before returning, so the
/// next command starts from idle. Show only reads state and writes to the same writer that receives
/// the error messages.
/// </summary>
public class Commands
{
    /// <summary>
    /// Invariant culture makes a value such as 0.5 parse and print the same whatever the machine's
    /// locale.
    /// </summary>
    static readonly CultureInfo inv = CultureInfo.InvariantCulture;
    readonly TextWriter output;

    public Commands(TextWriter output) { this.output = output; }

    /// <summary>
    /// A malformed number throws FormatException, which Run catches and reports as a bad line.
    /// </summary>
    static float F(string s) { return float.Parse(s, inv); }

    /// <summary>Runs one command line; an unknown command or member is reported, not fatal.</summary>
    public void Run(string line)
    {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries collapses runs
        // of it, so "  tap  10 20 " gives the words tap, 10 and 20.
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without output.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        try
        {
            // Built-in verbs are matched before object names, so an object called wait or show
            // can't be addressed. A missing argument throws IndexOutOfRangeException, so "tap 10"
            // is reported as a bad line.
            switch (w[0])
            {
                case "wait": Engine.Run(F(w[1])); return;
                case "tap": Tap(F(w[1]), F(w[2])); return;
                case "drag": Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4])); return;
                case "pinch": Pinch(F(w[1])); return;
                // The key is parsed by its KeyCode name. Without a duration it is held for the
                // press frame only, since Run(0) follows.
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1]), w.Length > 2 ? F(w[2]) : 0); return;
                case "show": Show(); return;
            }
            // Object lines need at least an object name and a member name.
            if (w.Length < 2) { output.WriteLine("unknown command: " + line); return; }
            GameObject go = GameObject.Find(w[0]);
            if (go == null) { output.WriteLine("no object " + w[0]); return; }
            // A disabled control refuses the command just as the real UI would refuse a click.
            if (Disabled(go)) { output.WriteLine(w[0] + " is disabled"); return; }
            // The value is the optional third word; any words after it are ignored.
            if (!Member(go, w[1], w.Length > 2 ? w[2] : null)) output.WriteLine("no member " + w[1] + " on " + w[0]);
        }
        // A script's exception is logged as the engine logs it; the next line still runs.
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        catch (Exception e) { output.WriteLine("bad line: " + line + " (" + e.Message + ")"); }
    }

    /// <summary>A control that is not interactable, or stands in a group that is not, takes no input.</summary>
    static bool Disabled(GameObject go)
    {
        // An object with no Selectable is never treated as disabled.
        Selectable s = go.GetComponent<Selectable>();
        if (s == null) return false;
        bool on = s.interactable;
        // Walks from the object up through every ancestor. A missing CanvasGroup gives null, which
        // is not false, so only a group explicitly set non-interactable turns the control off. For
        // example, an interactable button on a page whose group has interactable false is
        // disabled.
        for (Transform t = go.transform; t != null; t = t.parent) on &= t.GetComponent<CanvasGroup>()?.interactable != false;
        return !on;
    }

    static object Convert(string value, Type type)
    {
        // Enums are parsed by name, such as Space for KeyCode. Other types go through ChangeType
        // with the invariant culture, so "true" becomes a bool and "3" an int.
        if (type.IsEnum) return Enum.Parse(type, value);
        return System.Convert.ChangeType(value, type, inv);
    }

    /// <summary>Calls the method, sets the property or field, or raises the event of that name on the object.</summary>
    static bool Member(GameObject go, string name, string value)
    {
        // The filter keeps only the components on the object itself, not on its children.
        // Components are tried in order and the first that matches wins.
        foreach (Component c in go.GetComponentsInChildren<Component>().Where(x => x.gameObject == go))
        {
            Type t = c.GetType();
            // Methods are matched by name and parameter count: none without a value, one with a
            // value. Among overloads with the same count, the first returned is used.
            MethodInfo m = t.GetMethods().FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (value == null ? 0 : 1));
            if (m != null) { m.Invoke(c, value == null ? null : new[] { Convert(value, m.GetParameters()[0].ParameterType) }); return true; }
            PropertyInfo p = t.GetProperty(name);
            // A property is only ever set, so a property name given without a value falls through
            // to the field checks.
            if (p != null && value != null) { p.SetValue(c, Convert(value, p.PropertyType)); return true; }
            FieldInfo f = t.GetField(name);
            // A field holding a UnityEvent is raised and any value is ignored. This check comes
            // before the plain field assignment, so such a field is never overwritten.
            if (f != null && f.GetValue(c) is UnityEvent e) { e.Invoke(); return true; }
            if (f != null && value != null) { f.SetValue(c, Convert(value, f.FieldType)); return true; }
        }
        // Reached when no component has a match; Run then reports no member.
        return false;
    }

    static void Tap(float x, float y)
    {
        // The button is down for one frame at the point and released the next, two frames in all.
        Input.mousePosition = new Vector3(x, y, 0);
        Input.SetKey(KeyCode.Mouse0, true);
        Engine.Step();
        Input.SetKey(KeyCode.Mouse0, false);
        Engine.Step();
    }

    static void Drag(float x1, float y1, float x2, float y2)
    {
        // One press frame at the start, ten frames of motion, then a release frame at the end. For
        // drag 0 0 100 50 the pointer moves through (10,5), (20,10) and on to (100,50).
        const int steps = 10;
        Input.mousePosition = new Vector3(x1, y1, 0);
        Input.SetKey(KeyCode.Mouse0, true);
        Engine.Step();
        for (int i = 1; i <= steps; i++)
        {
            Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps, 0);
            Engine.Step();
        }
        Input.SetKey(KeyCode.Mouse0, false);
        Engine.Step();
    }

    /// <summary>Two fingers about the screen's centre spread (or close) by that factor over ten frames.</summary>
    static void Pinch(float scale)
    {
        const int steps = 10;
        // With the registered 1280 by 720 screen, the centre is (640,360) and the fingers start
        // 100 pixels on either side of it.
        float cx = Screen.width / 2f, cy = Screen.height / 2f, from = 100;
        for (int i = 0; i <= steps; i++)
        {
            // d is 100 times scale raised to i/10. For scale 2, d is 100 at i=0, about 141 at i=5
            // and 200 at i=10, so the fingers end 400 apart. A negative scale makes Pow return NaN
            // for fractional exponents.
            float d = from * (float)Math.Pow(scale, (float)i / steps);
            // The first of the eleven frames begins both touches; every later frame moves them.
            TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
            Input.touches = new[]
            {
                new Touch { fingerId = 0, position = new Vector2(cx - d, cy), phase = phase },
                new Touch { fingerId = 1, position = new Vector2(cx + d, cy), phase = phase },
            };
            Engine.Step();
        }
        // Clearing the touches lifts both fingers, and the last step lets scripts see a frame with
        // none.
        Input.touches = null;
        Engine.Step();
    }

    /// <summary>
    /// One press frame, then the key stays held while the given seconds of game time run, then one
    /// release frame.
    /// </summary>
    static void Key(KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        Engine.Step();
        Engine.Run(seconds);
        Input.SetKey(key, false);
        Engine.Step();
    }

    /// <summary>
    /// Prints x and y rounded to whole units and drops z.
    /// </summary>
    static string V(Vector3 v) { return string.Format(inv, "({0:0}, {1:0})", v.x, v.y); }

    /// <summary>Prints the screen as text.</summary>
    public void Show()
    {
        var o = output;
        // Manager is null in scenes without a Game object, such as the logo and sandbox scenes.
        // Those get the generic object dump below.
        Game g = Game.Manager;
        o.WriteLine(string.Format(inv, "== time {0:0.0} s", Time.time));
        if (g == null)
        {
            // Lists each active root object with its position and z rotation, then each image
            // under it that has a sprite, with its alpha.
            foreach (GameObject go in Engine.Objects.Where(x => x.transform.parent == null && x.activeInHierarchy))
            {
                o.WriteLine(string.Format(inv, "object {0} at {1} turned {2:0}", go.name, V(go.transform.position), go.transform.eulerAngles.z));
                foreach (Image img in go.GetComponentsInChildren<Image>().Where(i => i.sprite != null))
                    o.WriteLine(string.Format(inv, "  image {0}: {1} alpha {2:0.00}", img.name, img.sprite.name, img.canvasRenderer.GetAlpha()));
            }
            return;
        }
        for (int i = 0; i < g.pageControl.pages.Length; i++)
        {
            CanvasGroup page = g.pageControl.pages[i];
            // A page below half opacity counts as hidden, so a page fading in is listed from
            // halfway on.
            if (page.alpha < 0.5f) continue;
            o.WriteLine("page " + i + " " + page.name + ":");
            // Empty and inactive texts are skipped. The parent's name is added when a text is not
            // directly under the page, so a button's caption prints as "Label (StartButton)".
            foreach (Text t in page.GetComponentsInChildren<Text>().Where(t => t.text != "" && t.gameObject.activeInHierarchy))
                o.WriteLine("  " + t.name + (t.transform.parent != page.transform ? " (" + t.transform.parent.name + ")" : "") + ": " + t.text);
            // The scene builder names each placeholder sprite after its object, so this filter
            // lists only images whose sprite has since been swapped.
            foreach (Image img in page.GetComponentsInChildren<Image>().Where(m => m.sprite != null && m.sprite.name != m.name && m.gameObject.activeInHierarchy))
                o.WriteLine("  " + img.name + " shows " + img.sprite.name);
            foreach (Slider s in page.GetComponentsInChildren<Slider>()) o.WriteLine("  " + s.name + " = " + s.value + ", tint " + s.GetComponent<Image>().color);
            foreach (Toggle t in page.GetComponentsInChildren<Toggle>()) o.WriteLine("  " + t.name + (t.isOn ? " on" : " off"));
            foreach (Selectable s in page.GetComponentsInChildren<Selectable>().Where(s => !s.interactable)) o.WriteLine("  " + s.name + " disabled");
            foreach (ResearchProgress r in page.GetComponentsInChildren<ResearchProgress>()) o.WriteLine(string.Format(inv, "  {0} fill {1:0.00}", r.name, r.GetComponent<Image>().fillAmount));
        }
        RectTransform panel = g.pageControl.planetICRF;
        // The panel counts as open while its local y is above minus half its height. With a height
        // of 200, that means y greater than -100.
        o.WriteLine("planet panel " + (panel.localPosition.y > -panel.rect.height / 2 ? "open" : "closed")
            + (g.SelectedPlanet != null ? ", selected " + g.SelectedPlanet.name : ""));
        o.WriteLine(string.Format(inv, "paused {0} in progress {1} finished {2} battle {3} quick info {4} time played {5:0.0} s",
            g.Pause, g.InProgress, g.Finish, g.battleSituation, g.QuickInfoEnable, g.timePlayed));
        Camera cam = Game.ingameCamera;
        CameraControl control = cam.GetComponent<CameraControl>();
        AudioControl audio = g.GetComponent<AudioControl>();
        float vol;
        // Reads the exposed sfxVol parameter of the camera's effects mixer into vol.
        control.sfxMixer.GetFloat("sfxVol", out vol);
        // The music columns print the current snapshot name of the mixers that own the paused and
        // musicOn snapshots.
        o.WriteLine(string.Format(inv, "camera {0} size {1:0} {2} | music {3} | {4} | sfx volume {5:0.0} dB | starfield {6}",
            V(cam.transform.position), cam.orthographicSize, cam.enabled ? "on" : "off",
            audio.paused.audioMixer.current?.name, audio.musicOn.audioMixer.current?.name, vol, control.starfield.color));
        // Factions are listed only once a map with planets exists.
        if (g.planets.Count > 0) foreach (Faction f in g.factions)
        {
            // The production queue is cut to the faction's tech level, built and lost counts are
            // joined with slashes, and only active beacons are printed, each as its id followed by
            // its position.
            o.WriteLine(string.Format(inv,
                "faction {0}{1} colour {2} tech {3} revenue {4:0.0} expenses {5:0.0} research {6:0}/{7:0} (+{8:0.0}) planets {9} ships {10} strength {11} queue {12} built {13} lost {14} beacons {15} score {16:0}",
                f.factionId, f.factionId == g.SelectedFactionIndex ? " (player)" : "", f.colorId, f.techLevel, f.revenue, f.expenses,
                f.researchPoints, f.researchTarget, f.researchGenerated, f.history.planetCount, f.ships.Count, f.maxFleetsStrength,
                string.Join(",", f.productionQueueId.Take(f.techLevel)), string.Join("/", f.history.builtShipsCount),
                string.Join("/", f.history.destroyedShipsCount),
                string.Join(" ", f.fleetBeacons.Where(b => b.gameObject.activeSelf).Select(b => b.id + V(b.transform.position))), f.history.scores));
        }
        // Null entries in the planet list are skipped.
        foreach (Planet p in g.planets.Where(p => p != null))
        {
            // The quick-info icon is the SpriteRenderer on the first QuickInfoScaler under the
            // planet.
            SpriteRenderer icon = p.GetComponentsInChildren<QuickInfoScaler>()[0].GetComponent<SpriteRenderer>();
            // Stability is scaled by 100, so 0.75 prints as 75. A null fillRatio prints as an
            // empty production list.
            o.WriteLine(string.Format(inv, "planet {0} type {1} owner {2} stability {3:0} at {4} production {5}{6}", p.name, p.planetId, p.factionId,
                p.Stability * 100, V(p.transform.position), string.Join("/", (p.fillRatio ?? new float[0]).Select(r => r.ToString("0.00", inv))),
                icon.enabled && icon.sprite != null ? string.Format(inv, " quick info {0} scale {1:0.0}", icon.sprite.name, icon.transform.localScale.x) : ""));
        }
    }
}
