/*
 * Drives the built scene from text commands: the constructor points persistentDataPath at the
 * given folder, registers HospitalScene.Build and loads it. Run splits a line into a command and
 * its argument, and tap, wait and load go through Changes, which snapshots Screen, runs the
 * command, then reports newly logged exceptions and the lines that vanished (-) or appeared (+).
 * Screen walks active objects from the scene roots. Tap finds its target among Buttons and
 * Departments by path name, or else by shown text or sprite name, then invokes it and steps one
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game's frames on the engine stand-in and takes the player's commands: tap, wait, show,
/// load. Each command answers with what it changed on the screen.
/// </summary>
public class Host
{
    /// <summary>
    /// Seconds advanced per frame, so wait 1 runs 20 frames.
    /// </summary>
    public const float FrameStep = 0.05f;
    /// <summary>
    /// The scene last reported on, so the notice about an empty scene appears once per change.
    /// </summary>
    string sceneShown = "";

    public Host(string dataPath)
    {
        // Set before the first Load, so the scene's scripts see it from their first frame.
        Application.persistentDataPath = dataPath;
        SceneManager.Register(HospitalScene.Name, HospitalScene.Build);
        Load(HospitalScene.Name);
    }

    public string Run(string line)
    {
        // At most two parts, so a target with spaces stays whole: "tap Rest Room" gives tap and
        // "Rest Room".
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "show":
                return string.Join("\n", Screen());
            case "tap":
                return Changes(() => Tap(argument));
            case "wait":
                // Invariant culture, so "0.5" parses the same everywhere; negatives and
                // non-numbers are refused.
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
                    return "wait takes a number of seconds.";
                // Wait and Load return null, so Changes always goes on to compare the screens.
                return Changes(() => { Wait(seconds); return null; });
            case "load":
                return Changes(() => { Load(argument); return null; });
            default:
                return "Commands: tap <target>, wait <seconds>, show, load <scene>, quit.";
        }
    }

    // The scene is replaced at the end of a frame; its Awake and Start run by the end of the next.
    void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Frames(2);
    }

    public void Wait(float seconds)
    {
        // Rounds to whole frames with at least one: 0.12 s is 2.4 frames and runs as 2, and 0
        // still runs 1.
        Frames(Math.Max(1, (int)Math.Round(seconds / FrameStep)));
    }

    void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.Step(FrameStep);
    }

    /// <summary>
    /// A button's onClick when it can be pressed, or a department's OnMouseUpAsButton; then one frame.
    /// Returns why nothing happened, or null.
    /// </summary>
    public string Tap(string target)
    {
        List<Component> tappables = Tappables();
        // Name matches are kept before the visibility filter so that a hidden match can be
        // reported as hidden rather than missing.
        List<Component> named = tappables.Where(c => NameMatches(c.gameObject, target)).ToList();
        List<Component> found = named.Where(c => CanSee(c)).ToList();
        // With no visible name match, falls back to what is shown: a visible tappable whose own or
        // a descendant's text or sprite name equals the target, ignoring case.
        if (found.Count == 0)
            found = tappables.Where(c => CanSee(c) && Shows(c.gameObject, target)).ToList();
        // Drops any match that is an ancestor of another match, so when both a button and a button
        // inside it match, the inner one is tapped.
        found.RemoveAll(c => found.Any(other => other != c && IsAncestor(c.transform, other.transform)));
        if (found.Count == 0)
            return named.Count > 0 ? "'" + target + "' is hidden." : "Nothing called '" + target + "' is here.";
        if (found.Count > 1)
            return "'" + target + "' could be " + string.Join(", ", found.Select(c => Path(c.transform))) + ".";
        if (found[0] is Button button && !button.interactable)
            return "'" + target + "' is not interactable.";
        try
        {
            // Anything that is not a Button is a Department, since Collect gathers nothing else;
            // its non-public OnMouseUpAsButton is called by reflection.
            if (found[0] is Button pressed)
                pressed.onClick.Invoke();
            else
                typeof(Department).GetMethod("OnMouseUpAsButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(found[0], null);
        }
        catch (Exception e)
        {
            // Reflection wraps a thrown exception in TargetInvocationException; the inner one is
            // logged so that Changes reports the real type and message.
            Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
        }
        Frames(1);
        return null;
    }

    string Changes(Func<string> command)
    {
        // Counts earlier exceptions so that only those logged during this command are reported.
        int errors = Debug.exceptions.Count;
        List<string> before = Screen();
        string problem = command();
        if (problem != null)
            return problem;
        List<string> after = Screen();
        var lines = new List<string>();
        foreach (Exception e in Debug.exceptions.Skip(errors))
            lines.Add("error: " + e.GetType().Name + ": " + e.Message);
        // Except removes one copy per line, so repeated lines are compared by count: two identical
        // lines before and one after give one "-" line.
        lines.AddRange(Except(before, after).Select(l => "- " + l));
        lines.AddRange(Except(after, before).Select(l => "+ " + l));
        string scene = SceneManager.GetActiveScene().name;
        // The notice appears only when the active scene differs from the last one reported and is
        // not registered.
        if (scene != sceneShown && !SceneManager.IsRegistered(scene))
            lines.Add("Scene '" + scene + "' belongs to the larger game, not to this code: the scene is empty. 'load " + HospitalScene.Name + "' goes back.");
        sceneShown = scene;
        return lines.Count == 0 ? "(nothing changed)" : string.Join("\n", lines);
    }

    static List<string> Except(List<string> from, List<string> minus)
    {
        var left = new List<string>(from);
        foreach (string line in minus)
            left.Remove(line);
        return left;
    }

    /// <summary>
    /// What the screen shows: each active, enabled Text, named picture and Button, and each department.
    /// </summary>
    public List<string> Screen()
    {
        var lines = new List<string>();
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            Describe(root, lines);
        return lines;
    }

    static void Describe(GameObject go, List<string> lines)
    {
        // An inactive object hides its whole subtree.
        if (!go.activeSelf)
            return;
        string path = Path(go.transform);
        Department dept = go.GetComponent<Department>();
        if (dept != null)
            lines.Add(path + " [department" + (dept.deptDoor.activeSelf ? ", door closed" : "") + "]");
        Text text = go.GetComponent<Text>();
        if (text != null && text.enabled && text.text != "")
            lines.Add(path + ": " + text.text.Replace("\n", " "));
        Image image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null && image.sprite.name != "")
            lines.Add(path + " [picture " + image.sprite.name + "]");
        Button button = go.GetComponent<Button>();
        if (button != null && CanSee(button))
            lines.Add(path + (button.interactable ? " [button]" : " [button, not interactable]"));
        foreach (Transform child in go.transform)
            Describe(child.gameObject, lines);
    }

    static List<Component> Tappables()
    {
        var found = new List<Component>();
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            Collect(root.transform, found);
        return found;
    }

    static void Collect(Transform t, List<Component> found)
    {
        // A Button wins over a Department on the same object.
        Component c = (Component)t.GetComponent<Button>() ?? t.GetComponent<Department>();
        if (c != null)
            found.Add(c);
        foreach (Transform child in t)
            Collect(child, found);
    }

    // A button can be seen when it is active and something under it is drawn.
    static bool CanSee(Component c)
    {
        if (!c.gameObject.activeInHierarchy)
            return false;
        // Departments count as visible whenever active in the hierarchy; anything else here is a
        // Button, since Collect adds nothing else.
        if (c is Department)
            return true;
        return ((Button)c).enabled && Drawn(c.transform);
    }

    static bool Drawn(Transform t)
    {
        // True when this active object or any active descendant has an enabled Image or an
        // enabled, non-empty Text.
        if (!t.gameObject.activeSelf)
            return false;
        Image image = t.GetComponent<Image>();
        Text text = t.GetComponent<Text>();
        if ((image != null && image.enabled) || (text != null && text.enabled && text.text != ""))
            return true;
        foreach (Transform child in t)
            if (Drawn(child))
                return true;
        return false;
    }

    // "Clinic/Holder1" names Holder1 with an ancestor Clinic; each part may skip levels.
    static bool NameMatches(GameObject go, string target)
    {
        // For "Clinic/Holder1" the object must be named Holder1, then ancestors are searched
        // upward for Clinic; "Departments/Clinic/Holder1" matches too, each part being searched
        // above the one matched before it.
        string[] parts = target.Split('/');
        if (go.name != parts[parts.Length - 1])
            return false;
        Transform t = go.transform.parent;
        for (int i = parts.Length - 2; i >= 0; i--)
        {
            while (t != null && t.name != parts[i])
                t = t.parent;
            if (t == null)
                return false;
            t = t.parent;
        }
        return true;
    }

    static bool Shows(GameObject go, string target)
    {
        if (!go.activeSelf)
            return false;
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        // Newlines become spaces and the text is trimmed before the case-insensitive compare.
        if (text != null && text.enabled && string.Equals(text.text.Replace("\n", " ").Trim(), target, StringComparison.OrdinalIgnoreCase))
            return true;
        if (image != null && image.enabled && image.sprite != null && string.Equals(image.sprite.name, target, StringComparison.OrdinalIgnoreCase))
            return true;
        foreach (Transform child in go.transform)
            if (Shows(child.gameObject, target))
                return true;
        return false;
    }

    static bool IsAncestor(Transform ancestor, Transform t)
    {
        // Starts at t's parent, so an object is not its own ancestor.
        for (Transform p = t.parent; p != null; p = p.parent)
            if (p == ancestor)
                return true;
        return false;
    }

    public static string Path(Transform t)
    {
        // Slash-joined names from the root down, used in screen lines and in the message for an
        // ambiguous tap.
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
