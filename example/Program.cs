/*
 * Runs the engine from a text script. Main fixes an invariant culture, reads optional screen size
 * and dpi from the arguments, and loads either the game scene or the tank scene. It then reads one
 * command per line until input ends or the application quits. Command steps the engine by frames,
 * simulates taps, touches and keys, or prints object text and playing audio. After every command,
 * Status prints a summary line followed by lines for live enemies, power-ups and the flight, or
 * the tank summary when the tank flag set in Main is on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part for the game's scene (or the tank demo with "tank"). The
/// device's screen may follow as width, height and dpi. Commands come one a line on standard
/// input; after each the status line is printed, and log lines print as they happen.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set once in Main and read by Status to choose the tank summary.
    /// </summary>
    static bool tank;

    public static void Main(string[] args)
    {
        // Both the default and the current thread culture are set, so parsing and printing use '.'
        // decimals whatever the machine locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        tank = args.Length > 0 && args[0] == "tank";
        // Every argument other than tank must parse as a number, or float.Parse throws before any
        // scene loads. For example, tank 800 600 160 gives width 800, height 600 and dpi 160.
        float[] screen = args.Where(a => a != "tank").Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
        // Width and height are truncated to int. A single number is ignored.
        if (screen.Length >= 2) { Screen.width = (int)screen[0]; Screen.height = (int)screen[1]; }
        if (screen.Length >= 3) Screen.dpi = screen[2];
        // The cast gives both branches the type Action, so the conditional has one type.
        Engine.Load(tank ? (Action)Scene.Tank : Scene.Game);
        string line;
        // Quitting is checked before each read, so a quit caused by the previous command ends the
        // loop without consuming another line.
        while (!Application.Quitting && (line = Console.ReadLine()) != null)
        {
            // Blank lines and lines starting with # produce no echo and no status line.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            // RemoveEmptyEntries lets several spaces separate arguments. c[0] always exists
            // because blank lines were skipped.
            Command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            Console.WriteLine(Status());
        }
    }

    static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }

    static void Command(string[] c)
    {
        // c[1] serves both as the object name to look up and as the number for wait. A command
        // with no argument gets no object.
        string name = c.Length > 1 ? c[1] : "";
        GameObject go = c.Length > 1 ? Engine.Find(name) : null;
        switch (c[0])
        {
            case "wait":
                // Seconds become frames at 60 per second, rounded, so wait 0.5 steps 30 frames.
                Frames((int)Math.Round(float.Parse(name, CultureInfo.InvariantCulture) * 60f));
                break;
            case "click":
            case "down":
            case "up":
                // An object that is inactive itself, or that sits under an inactive parent, counts
                // as not shown and is not tapped.
                if (go == null || !go.activeInHierarchy) { Console.WriteLine(name + " is not shown: not tapped"); break; }
                // click fires only an enabled Button. down and up need a HoldButton and invoke its
                // matching event. Anything else prints which kind was expected.
                if (c[0] == "click" && go.GetComponent<Button>() is Button b && b.enabled) b.onClick.Invoke();
                else if (c[0] != "click" && go.GetComponent<HoldButton>() is HoldButton h) (c[0] == "down" ? h.down : h.up).Invoke();
                else Console.WriteLine(name + " is not a " + (c[0] == "click" ? "button" : "hold button"));
                break;
            case "touch":
                // touch takes screen x and y from c[1] and c[2], and lift passes null. Neither
                // command steps the engine, so a following wait is what lets frames run with the
                // finger.
                Input.SetFinger(new Vector2(float.Parse(c[1], CultureInfo.InvariantCulture), float.Parse(c[2], CultureInfo.InvariantCulture)));
                break;
            case "lift":
                Input.SetFinger(null);
                break;
            case "key":
                // key takes a KeyCode member name, for example key Space, and steps one frame so
                // the press is processed before the status line.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name));
                Frames(1);
                break;
            case "slide":
                if (go == null) Console.WriteLine("no object " + name);
                else go.GetComponent<Slider>().value = float.Parse(c[2], CultureInfo.InvariantCulture);
                break;
            case "read":
                if (go == null) { Console.WriteLine("no object " + name); break; }
                // The true argument includes Text on inactive children, so hidden labels are
                // listed too.
                foreach (Text t in go.GetComponentsInChildren<Text>(true)) Console.WriteLine("  " + t.name + ": " + t.text);
                break;
            case "audio":
                foreach (AudioObject a in AudioController.Playing)
                    Console.WriteLine("  " + a.item.Name + " (" + a.subItem.Clip + ") volume " + F(a.VolumeTotal) + " pitch " + F(a.pitch) + (a.IsPaused ? " paused" : ""));
                break;
            default:
                Console.WriteLine("unknown command " + c[0]);
                break;
        }
    }

    /// <summary>
    /// At most two decimals, with trailing zeros dropped: 2.0 prints 2, 1.5 prints 1.5 and 0.456
    /// prints 0.46.
    /// </summary>
    static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
    static string V(Vector3 v) { return "(" + F(v.x) + "," + F(v.y) + "," + F(v.z) + ")"; }

    /// <summary>The status line, then a line per live enemy and power-up, and in flight the flight.</summary>
    public static string Status()
    {
        if (tank) return TankStatus();
        StringBuilder s = new StringBuilder();
        string round;
        // When reading CurrentRound throws NullReferenceException, the status shows - instead.
        try { round = GameScripter.CurrentRound.ToString(); } catch (NullReferenceException) { round = "-"; }
        s.Append("[" + GameManager.State + "] level " + GameScripter.CurrentLevel + " round " + round + " difficulty " + GameManager.Difficulty);
        s.Append(" | health " + F(Ship.Inst.Health) + "/" + F(Ship.MaxHealth) + " coins " + GameManager.CurrentScore + " round score " + GameManager.RoundScore);
        s.Append(" | kills " + GameManager.EnemiesKilled + "/" + GameManager.EnemiesSpawned + " run " + GameManager.TotalEnemiesKilled + "/" + GameManager.TotalEnemiesSpawned + " waves " + GameManager.WavesCompleted);
        s.Append(" | hits " + GameManager.ShotsHit + "/" + GameManager.ShotsFired);
        CannonControl cc = CannonControl.Inst;
        s.Append(" | cannon " + cc.CurrentCannon.type + " sights " + (CameraManager.IronSights ? "on" : "off"));
        RectTransform ret = cc.CurrentCannon.reticleT;
        // Only a cannon with a reticle adds the reticle's anchorMin and whether CannonControl has
        // a target.
        if (ret != null) s.Append(" reticle " + F(ret.anchorMin.x) + "," + F(ret.anchorMin.y) + (cc.Target ? " on target" : " no target"));
        s.Append(" | paused " + (GameManager.Paused ? "yes" : "no") + " timeScale " + F(Time.timeScale));
        // Lists, comma-separated, only the screens whose object is active in the hierarchy, by
        // their entry names.
        s.Append(" | screens " + string.Join(",", UIScreenManager.Inst.screens.Where(x => x.screen.activeInHierarchy).Select(x => x.name)));
        GameNotification note = GameNotification.Inst;
        // This checks activeSelf, so the note shows whenever the notification object itself is on,
        // whatever its parents.
        if (note.notification.activeSelf) s.Append(" | note \"" + note.notificationText.text + "\"");
        if (CannonControl.DoubleDamage) s.Append(" | double damage " + GameManager.Inst.damageText.text);
        if (GameManager.DoubleCoins) s.Append(" | double coins " + GameManager.Inst.coinsText.text);
        Camera cam = Camera.main;
        // Positions are main-camera viewport coordinates: x and y run 0 to 1 across the view, and
        // z is the distance in front of the camera.
        foreach (Enemy e in UnityEngine.Object.FindObjectsOfType<Enemy>())
            s.Append("\n  enemy " + e.enemyType + " at " + V(cam.WorldToViewportPoint(e.transform.position)) + " health " + F(e.Health));
        foreach (PowerUp p in UnityEngine.Object.FindObjectsOfType<PowerUp>())
            s.Append("\n  power-up " + p.type + " at " + V(cam.WorldToViewportPoint(p.transform.position)));
        if (GameManager.State == GameManager.GameState.FlyingMode)
        {
            // In Neverland the pan's transform is reported as the steered one instead of the
            // ship's.
            Transform steered = GameScripter.CurrentLevel == Level.Neverland ? FlyingModeGame.Inst.panT : FlyingModeGame.Inst.shipT;
            // The tween position is multiplied by 100 for a percentage, so 0.25 prints 25%.
            s.Append("\n  flight " + F(Ship.FlightTweenPosition * 100f) + "% steered " + V(steered.localPosition) + " ship scale " + F(Ship.Inst.T.localScale.x));
            if (GameScripter.CurrentLevel == Level.Neverland) s.Append(" rope " + FlyingModeGame.Inst.ropeLine.positions.Length + " points");
        }
        return s.ToString();
    }

    static string TankStatus()
    {
        GameObject t = Engine.Find("Tank");
        // Expects an object named Tank that has TankAlwaysForward. Its trail material's horizontal
        // texture offset is reported.
        StringBuilder s = new StringBuilder("tank at " + V(t.transform.position) + " trail offset " + F(t.GetComponent<TankAlwaysForward>().TrailMaterial.mainTextureOffset.x));
        foreach (PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base trail in t.GetComponentsInChildren<PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base>())
        {
            // A trail with no points is left out. For the others, the count and the last point are
            // printed.
            List<Vector3> points = trail.Points.ToList();
            if (points.Count > 0) s.Append(" | " + trail.name + " " + points.Count + " points, last " + V(points[points.Count - 1]));
        }
        foreach (TankProjectile p in UnityEngine.Object.FindObjectsOfType<TankProjectile>()) s.Append("\n  projectile at " + V(p.transform.position));
        return s.ToString();
    }
}
