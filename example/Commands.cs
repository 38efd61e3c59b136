/*
 * Splits one typed line on spaces and runs the command named by its first word against the live
 * scene through Engine. Taps, holds and key releases go to objects found first by VButton identity
 * and then by name, and touch fakes the hero meeting an object. The commands tap, hold, key, touch
 * and move each end with one Engine.Frame, so their effects have run before the next line is read.
 * Missing words, unparsable numbers and unknown names are printed and the loop goes on.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's commands, one a line: tap, hold, key, touch, move, wait, look, quit.
/// </summary>
public static class Commands
{
    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // F reads word i as an invariant-culture float, or gives d when the line is shorter; with
        // "tap play 1.9", F(2, 0) is 1.9 and the cast makes id 1.
        float F(int i, float d) { return w.Length > i ? float.Parse(w[i], CultureInfo.InvariantCulture) : d; }
        try
        {
            switch (w[0])
            {
                // Without an id word, the target is the VButton with id 0.
                case "tap": Engine.Tap(Find(w[1], (int)F(2, 0))); Engine.Frame(); break;
                case "hold":
                    var go = Find(w[1], 0);
                    Engine.Press(go);
                    // hold waits one second between press and release when no duration is given.
                    Engine.Wait(F(2, 1));
                    Engine.Release(go);
                    Engine.Frame();
                    break;
                // Only a key release is sent, and Enum.Parse matches the name case-sensitively, so
                // "space" throws ArgumentException where "Space" works.
                case "key": Engine.ReleaseKey(Enum.Parse<KeyCode>(w[1])); Engine.Frame(); break;
                case "touch": Touch(Find(w[1], 0), F(2, 0)); Engine.Frame(); break;
                // move sets the local position from two words and always puts z at 0.
                case "move": Find(w[1], 0).transform.localPosition = new Vector3(F(2, 0), F(3, 0), 0); Engine.Frame(); break;
                case "wait": Engine.Wait(F(1, 1)); break;
                case "look": Engine.Print(Look()); break;
                case "quit": Application.Quit(); break;
                default: Engine.Print("unknown command: " + w[0]); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            // Only argument, format and index errors are caught here; any other exception leaves
            // Run and ends the typed loop.
            Engine.Print(e.Message);
        }
    }

    /// <summary>An active VButton by nameObject and id, else an active GameObject by name.</summary>
    static GameObject Find(string name, int id)
    {
        // A VButton match wins over a plain name match, so a button whose nameObject equals some
        // other object's name is found first.
        var btn = UnityEngine.Object.FindObjectsOfType<VButton>().FirstOrDefault(x => x.nameObject == name && x.id == id);
        GameObject go = btn != null ? btn.gameObject : GameObject.Find(name);
        // Thrown as ArgumentException so that Run prints it as a normal command error.
        if (go == null) throw new ArgumentException("no such object: " + name);
        return go;
    }

    /// <summary>The hero meets the object, as the physics would report it.</summary>
    static void Touch(GameObject target, float impulse)
    {
        var hero = UnityEngine.Object.FindObjectOfType<HeroObject>();
        var collider = target.GetComponent<Collider2D>();
        // Missing or disabled colliders, or no hero, make touch do nothing and print nothing.
        if (hero == null || collider == null || !collider.enabled || !hero.collider.enabled) return;
        // A trigger gets OnTriggerEnter2D with the collider itself; a solid collider gets a
        // Collision2D whose one contact carries the given impulse.
        if (collider.isTrigger)
            hero.SendMessage("OnTriggerEnter2D", collider);
        else
            hero.SendMessage("OnCollisionEnter2D", new Collision2D { collider = collider, contacts = new[] { new ContactPoint2D { normalImpulse = impulse } } });
    }

    /// <summary>The active part of the scene as a tree.</summary>
    public static string Look()
    {
        var sb = new StringBuilder();
        // Roots kept in DontDestroyOnLoad, such as the tween runner, are left out of the tree.
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(x => x.parent == null && x.gameObject.scene.name != "DontDestroyOnLoad"))
            Tree(root, 0, sb);
        return sb.ToString().TrimEnd();
    }

    static void Tree(Transform t, int depth, StringBuilder sb)
    {
        // Each depth indents two spaces; newlines in texts print as \n, so every object stays on
        // one line.
        sb.Append(' ', depth * 2).Append(t.name);
        var text = t.GetComponent<Text>();
        if (text != null) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        var image = t.GetComponent<Image>();
        if (image != null && image.sprite != null && image.enabled) sb.Append(" <").Append(image.sprite.name).Append('>');
        var group = t.GetComponent<CanvasGroup>();
        if (group != null) sb.Append(" alpha ").Append(group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
        sb.AppendLine();
        // An inactive child is skipped with its whole subtree.
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Tree(child, depth + 1, sb);
    }
}
