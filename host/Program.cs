// The player: hands the engine stand-in the start's scenes, loads MainMenu, and steps frames while it reads
// one command a line from standard input. See the README for the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Holds the last URL that Step reported. Step compares Engine.OpenedUrl with it, so each newly
    /// opened URL is printed once and not on every frame that follows. It starts null, so the first
    /// URL the game opens is printed.
    /// </summary>
    static string lastUrl;

    static int Main(string[] args)
    {
        // The prefs file is the first argument, or battlerecruits.prefs when no argument is given.
        // It is resolved against the current directory here, at start.
        Engine.PlayerPrefsFile = Path.GetFullPath(args.Length > 0 ? args[0] : "battlerecruits.prefs");
        GameStart.Register();
        Application.LoadLevel("MainMenu");
        // The main menu runs two frames before the banner is printed and the first command is
        // read.
        Step();
        Step();
        Console.WriteLine("Battle Recruits: type 'screen' to look, 'quit' to leave.");
        string line;
        // The loop ends in three ways: the game asks to quit, standard input ends (ReadLine
        // returns null), or the user types quit. All three reach the save below.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries makes repeated spaces harmless, and a blank line gives zero
            // words, which is skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // A missing argument throws IndexOutOfRangeException, a bad number throws
                // FormatException, and an unknown key name throws ArgumentException from
                // Enum.Parse. Each is caught below and the loop goes on. Key names are matched
                // without regard to case.
                if (words.Length == 0) continue;
                else if (words[0] == "wait") Wait(words[1]);
                else if (words[0] == "click") Click(Number(words[1]), Number(words[2]));
                else if (words[0] == "key") { Engine.HoldKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); Step(); }
                else if (words[0] == "screen") Console.Write(Screen());
                else if (words[0] == "quit") break;
                else Console.WriteLine("unknown command: " + words[0] + " (wait N | wait Ns | click X Y | key NAME | screen | quit)");
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                // Only these three exception types are reported here; any other exception leaves
                // Main without reaching the save.
                Console.WriteLine("can't read '" + line + "': " + e.Message);
            }
        }
        // Saving here covers the quit command, a quit from the game and the end of input alike.
        PlayerPrefs.Save();
        Console.WriteLine("bye");
        return 0;
    }

    /// <summary>
    /// The invariant culture makes "1.5" read the same on any machine, whatever its decimal
    /// separator.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    static void Wait(string amount)
    {
        // A trailing s means seconds at 60 frames each: "wait 2s" gives 120 frames and "wait 0.5s"
        // gives 30. A bare number is a frame count, truncated, so "wait 2.9" gives 2. A negative
        // amount runs no frames.
        int frames = amount.EndsWith("s") ? (int)(Number(amount.TrimEnd('s')) * 60) : (int)Number(amount);
        // The wait stops early once the game has asked to quit.
        for (int i = 0; i < frames && !Engine.QuitRequested; i++) Step();
    }

    // presses for one frame and lets go the next; the game answers a click over the frames that follow
    static void Click(float x, float y)
    {
        Engine.HoldMouse(x, y);
        // Counting the press frame, the click spans six frames in all.
        for (int i = 0; i < 6 && !Engine.QuitRequested; i++) Step();
    }

    static void Step()
    {
        Engine.Step();
        // The assignment inside the message updates lastUrl, so the line appears only on the frame
        // the URL changes.
        if (Engine.OpenedUrl != lastUrl) Console.WriteLine("opened URL: " + (lastUrl = Engine.OpenedUrl));
        if (Engine.QuitRequested) Console.WriteLine("the game quit");
    }

    static string Screen()
    {
        StringBuilder s = new StringBuilder();
        AudioSource music = SoundTool.ThisController().audioThing;
        s.AppendLine("== " + Application.loadedLevelName + ", frame " + Time.frameCount);
        // Music is listed only while the source is playing and has a clip. Volumes are printed
        // with two decimals in invariant format.
        s.AppendLine("music: " + (music.isPlaying && music.clip ? music.clip.name + ", volume " + music.volume.ToString("0.00", CultureInfo.InvariantCulture) : "none"));
        foreach (KeyValuePair<AudioClip, float> sound in Engine.Sounds)
            s.AppendLine("sound: " + sound.Key.name + ", volume " + sound.Value.ToString("0.00", CultureInfo.InvariantCulture));
        // back to front; an outlined label is drawn several times, so only the last of those draws is shown
        List<GuiDraw> draws = Engine.Gui.OrderByDescending(d => d.Depth).ToList();
        for (int i = 0; i < draws.Count; i++)
        {
            GuiDraw draw = draws[i];
            GuiDraw next = i + 1 < draws.Count ? draws[i + 1] : draw;
            // OrderByDescending is a stable sort, so draws at the same depth keep their draw
            // order. A label is skipped when the next draw is a label with the same text and
            // depth, within 2 pixels on each axis. GraphicItem's four black outline copies sit 1
            // pixel off the final coloured draw, so only that final draw survives.
            if (i + 1 < draws.Count && draw.Kind == "label" && next.Kind == "label" && next.Text == draw.Text && next.Depth == draw.Depth
                && Math.Abs(next.Rect.x - draw.Rect.x) <= 2 && Math.Abs(next.Rect.y - draw.Rect.y) <= 2) continue;
            // Newlines in the text become " / ", so each draw stays on one line of the listing.
            s.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0,5} {1,-8} {2,-24} {3}", draw.Depth, draw.Kind, draw.Rect, draw.Text.Replace("\n", " / ")));
        }
        if (Application.loadedLevelName == "MainGame") Map(s);
        return s.ToString();
    }

    // a top-down map of the level: north (+z) up, one character a unit
    static void Map(StringBuilder s)
    {
        // The map adds a one-cell border on every side of the path-finding grid. It starts one
        // cell left of and below bottomLeft and is two cells wider and taller.
        int left = PathFinding.bottomLeft.x - 1, bottom = PathFinding.bottomLeft.y - 1, width = PathFinding.width + 2, height = PathFinding.height + 2;
        char[,] map = new char[width, height];
        for (int x = 0; x < width; x++) for (int z = 0; z < height; z++) map[x, z] = '.';
        Action<Vector3, char> mark = (p, c) =>
        {
            // Adding 0.5 before Floor rounds to the nearest cell. For example, 3.4 gives 3, 3.5
            // gives 4 and -0.6 gives -1. Positions that fall outside the map are dropped.
            int x = (int)Math.Floor(p.x + 0.5) - left, z = (int)Math.Floor(p.z + 0.5) - bottom;
            if (x >= 0 && x < width && z >= 0 && z < height) map[x, z] = c;
        };
        // Marks overwrite one another, so this order sets what shows on a shared cell. Edges come
        // first and the hero, drawn last, is always visible.
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Edge")) mark(g.transform.position, g.GetComponent<Edge>().safety ? '=' : '~');
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Fence")) mark(g.transform.position, '#');
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Obstacle"))
        {
            // An obstacle of collider width 3 gives r = 1 and a 3x3 block of O. A width of 1 gives
            // r = 0 and a single cell.
            float r = (g.GetComponent<BoxCollider>().size.x - 1) / 2;
            for (float dx = -r; dx <= r; dx++) for (float dz = -r; dz <= r; dz++) mark(g.transform.position + new Vector3(dx, 0, dz), 'O');
        }
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Defense"))
        {
            Defenses d = g.GetComponent<Defenses>();
            // The castle test comes first and the Cannon test before the projectile test, so a
            // castle is never shown as a tower.
            char c = d.isCastle ? 'C' : d is Cannon ? 'K' : d.projectile ? 'A' : 'G';
            // A width of 2 gives offsets -0.5 and 0.5, which round to two neighbouring cells. A
            // width of 3 gives -1, 0 and 1.
            for (float dx = -(d.width - 1) / 2f; dx <= (d.width - 1) / 2f; dx++)
                for (float dz = -(d.height - 1) / 2f; dz <= (d.height - 1) / 2f; dz++) mark(g.transform.position + new Vector3(dx, 0, dz), c);
        }
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Bonus")) mark(g.transform.position, '$');
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Troop"))
        {
            TroopState state = g.GetComponent<TroopScript>().state;
            mark(g.transform.position, state == TroopState.NotCollected ? 't' : state == TroopState.InLine ? 'T' : 'x');
        }
        if (HeroScript.CurrentHero) mark(HeroScript.CurrentHero.transform.position, 'H');
        s.AppendLine("map: H hero, t troop to collect, T troop in the tail, x troop attacking, C castle, A arrow tower, K cannon,");
        // The legend gives left + 1 and bottom + 1: the world coordinates of the first cells
        // inside the border.
        s.AppendLine("     G gate, # fence, O obstacle, ~ edge, = bumper, $ bonus gem; x from " + (left + 1) + " (left), z from " + (bottom + 1) + " (bottom)");
        // Rows are written from the largest z down, so north is at the top.
        for (int z = height - 1; z >= 0; z--)
        {
            // A row is labelled when its world z is a multiple of 6, negative multiples included,
            // since -6 % 6 is 0. The label is padded to four characters so the grid columns line
            // up.
            s.Append(((z + bottom) % 6 == 0 ? (z + bottom).ToString() : "").PadLeft(4)).Append(' ');
            for (int x = 0; x < width; x++) s.Append(map[x, z]);
            s.AppendLine();
        }
        s.Append("     ");
        // A bar marks each column whose world x is a multiple of 6, matching the row labels.
        for (int x = 0; x < width; x++) s.Append((x + left) % 6 == 0 ? '|' : ' ');
        s.AppendLine();
    }
}
