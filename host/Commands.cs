// The player's typed input, one command a line: each runs frames of the engine.
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Commands
{
    /// <summary>Runs one command; false once the game should end.</summary>
    public static bool Run(string line)
    {
        // Only the first space splits, so the name keeps its own spaces: "show Main Camera" gives
        // the command show and the name Main Camera. Trim sends a blank line to the empty case.
        var words = line.Trim().Split(' ', 2);
        var name = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "tap":
            case "touch":
            case "escape":
                // The input holds for the one frame that follows, since Frame clears mouse,
                // touches and key at its end; tap is a mouse press, touch one touch, escape the
                // Escape key.
                Engine.SetInput(words[0] == "tap", words[0] == "touch" ? 1 : 0, words[0] == "escape" ? KeyCode.Escape : KeyCode.None);
                Engine.Frame();
                break;
            case "click":
                Deliver(GameObject.Find(name), name, "OnClick", null);
                break;
            case "pass":
                // Takes the first gap, in object order, that has not been passed; with none,
                // Deliver prints no hazard.
                var gap = Engine.Objects.Select(o => o.GetComponent<PassedHazard>()).FirstOrDefault(p => p && !p.hasPassed);
                Deliver(gap?.gameObject, "hazard", "OnTriggerEnter2D", PlayerCollider());
                break;
            case "hit":
                var target = GameObject.Find(name);
                // The collision goes to the Player, with the named object's collider as its
                // contact; a missing name gives null, so Deliver prints no NAME.
                Deliver(target ? GameObject.Find("Player") : null, name, "OnCollisionEnter2D",
                    new Collision2D { contacts = new[] { new ContactPoint2D { collider = target?.GetComponent<Collider2D>() } } });
                break;
            case "shield":
                var pickup = Engine.Objects.Select(o => o.GetComponent<ShieldPickup>()).FirstOrDefault(p => p);
                Deliver(pickup?.gameObject, "Shield", "OnTriggerEnter2D", PlayerCollider());
                break;
            case "wait":
                // Seconds become frames at 60 a second, rounded: wait 0.5 runs 30 frames, wait 0
                // none. The invariant culture keeps the dot as the decimal point.
                for (var i = Mathf.Round(float.Parse(name, CultureInfo.InvariantCulture) * 60); i > 0; i--) Engine.Frame();
                break;
            case "show":
                // Searches Engine.Objects, which holds inactive objects too, unlike
                // GameObject.Find, and matches the whole name, not a path.
                var shown = Engine.Objects.FirstOrDefault(o => o.name == name);
                var body = shown?.GetComponent<Rigidbody2D>();
                Engine.Print(shown == null ? "no " + name
                    : $"{name}: active {shown.activeInHierarchy}, position {shown.transform.position}" + (body ? $", velocity {body.velocity}" : ""));
                break;
            case "prefs":
                foreach (var pref in Engine.Prefs) Engine.Print(pref);
                break;
            case "quit":
                return false;
            case "":
                break;
            default:
                Engine.Print("commands: tap, touch, escape, click NAME, pass, hit NAME, shield, wait SECONDS, show NAME, prefs, quit");
                break;
        }
        // Also ends the session when game code called Application.Quit during this command.
        return !Engine.QuitRequested;
    }

    static Collider2D PlayerCollider() => GameObject.Find("Player")?.GetComponent<Collider2D>();

    /// <summary>Sends the event to the object within one frame, or says it is not there.</summary>
    static void Deliver(GameObject go, string name, string method, object value)
    {
        if (!go) Engine.Print("no " + name);
        else Engine.Frame(() => Engine.Send(go, method, value));
    }
}
