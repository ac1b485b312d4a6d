/*
 * Turns one typed line into a call on the running game and returns the screen printed after it.
 * Run splits the line, lets pending worker saves finish, and hands the words to Do, which picks a
 * handler; any exception becomes an "error:" note instead of stopping the host. Swipe, Tap and
 * Click each read World.MainBuilds before acting and then call Settle, which runs frames and, if
 * the count grew or another scene is active, waits for the main scene to be built again. Name
 * lookups go through AllObjects, which includes inactive objects. Simulate runs the Simulator on
 * its own and returns its grids in place of the screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    // The typed commands: swipe, tap, click, wait, show, simulate (quit is the program's).
    public static class Commands
    {
        /// <summary>
        /// Game time run after each action before the screen is printed: a full second for a swipe,
        /// half a second for taps and clicks.
        /// </summary>
        const float SwipeSeconds = 1f;
        const float TapSeconds = 0.5f;
        const float SwipeDistance = 200f;

        // Runs one line; returns the screen after it (after simulate: its grids).
        public static string Run(string line)
        {
            // Empty entries are dropped, so "tap  X.Y   3" gives the same words as "tap X.Y 3".
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // The saves that earlier frames ran on workers end first, so the next load reads them.
            Loom.WaitForWorkers();
            string note;
            try
            {
                note = Do(words);
            }
            catch (Exception e)
            {
                // Method.Invoke in Tap wraps whatever the handler throws in a
                // TargetInvocationException; unwrapping it reports the game's own exception, e.g.
                // "error: NullReferenceException: ..." rather than the wrapper's message.
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                note = "error: " + inner.GetType().Name + ": " + inner.Message;
            }

            // Simulate returns its grids in the note, so the live screen is not printed after it.
            string screen = words[0] == "simulate" ? string.Empty : ScreenPrinter.Print();
            return note.Length == 0 ? screen : note + "\n" + screen;
        }

        // Returns a note to print before the screen ("" none).
        static string Do(string[] w)
        {
            // Words past the ones a command reads are ignored, and a missing one throws
            // IndexOutOfRangeException, which Run turns into an error note.
            switch (w[0])
            {
                case "show":
                    return string.Empty;
                case "wait":
                    // Invariant culture makes "0.5" parse as half a second whatever the machine's
                    // locale.
                    Engine.RunSeconds(float.Parse(w[1], CultureInfo.InvariantCulture));
                    return string.Empty;
                case "swipe":
                    return Swipe(w[1]);
                case "tap":
                    return Tap(w[1], w.Skip(2).ToArray());
                case "click":
                    // Object names may hold spaces, so the rest of the line is joined again with
                    // single spaces; "click cell 2 3" reaches Click as "cell 2 3".
                    return Click(string.Join(" ", w.Skip(1)));
                case "simulate":
                    return Simulate(string.Join(" ", w.Skip(1)));
                default:
                    return "unknown command: " + w[0] + " (swipe, tap, click, wait, show, quit, simulate)";
            }
        }

        // A drag on the board's input: begin at the screen centre, end 200 px away.
        static string Swipe(string dir)
        {
            Vector2 delta;
            switch (dir)
            {
                // Pointer positions are screen pixels with y growing upward, so "up" adds +200 to
                // y.
                case "up": delta = new Vector2(0, SwipeDistance); break;
                case "down": delta = new Vector2(0, -SwipeDistance); break;
                case "left": delta = new Vector2(-SwipeDistance, 0); break;
                case "right": delta = new Vector2(SwipeDistance, 0); break;
                default: return "swipe up|down|left|right";
            }

            // The lobby has no board (it is hidden there), and an open window covers it.
            Touch_Manager touch = UnityEngine.Object.FindObjectOfType<Touch_Manager>();
            if (touch == null)
            {
                return "no board here: swipes reach the board only in a game";
            }
            GameObject window = World.Windows.FirstOrDefault(w => w != null && w.activeInHierarchy);
            if (window != null)
            {
                return "the window " + window.name + " covers the board";
            }

            int builds = World.MainBuilds;
            Vector2 start = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            // One event object serves both calls, so the end handlers see the original
            // pressPosition with the moved position: a 200 px difference in the chosen direction.
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.pressPosition = start;
            data.position = start;
            // The handlers on the Touch_Manager's object are called directly, with no raycast, so
            // nothing else on screen can take the drag.
            foreach (IBeginDragHandler h in touch.GetComponents<IBeginDragHandler>())
            {
                h.OnBeginDrag(data);
            }
            // Two frames pass between begin and end, so per-frame code runs while the drag is
            // open.
            Engine.RunFrames(2);
            data.position = start + delta;
            foreach (IEndDragHandler h in touch.GetComponents<IEndDragHandler>())
            {
                h.OnEndDrag(data);
            }
            Settle(builds, SwipeSeconds);
            return string.Empty;
        }

        // What a button's persistent listener does: the public handler on the scene's component.
        static string Tap(string target, string[] args)
        {
            // LastIndexOf lets the type part hold dots: "Host.Commands.Run" gives type
            // "Host.Commands" and method "Run". A result of -1 (no dot) or 0 (".Run") is rejected.
            int dot = target.LastIndexOf('.');
            if (dot <= 0)
            {
                return "tap Type.Method [args]";
            }

            string typeName = target.Substring(0, dot);
            string methodName = target.Substring(dot + 1);
            Type type = FindType(typeName);
            if (type == null)
            {
                return "no type " + typeName;
            }

            // A candidate must take at least as many parameters as there are arguments, with only
            // optional ones past them; an exact count sorts first. With one argument, M(int) wins
            // over M(int, bool = false), and M(int, int) is never chosen.
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == methodName && m.GetParameters().Length >= args.Length
                    && m.GetParameters().Skip(args.Length).All(p => p.IsOptional))
                .OrderBy(m => m.GetParameters().Length == args.Length ? 0 : 1)
                .FirstOrDefault();
            if (method == null)
            {
                return "no public method " + target + " taking " + args.Length + " argument(s)";
            }

            // The item buttons are the game screen's own: the lobby has none.
            if (type == typeof(Button_Manager) && methodName.StartsWith("Item_") && UnityEngine.Object.FindObjectOfType<Touch_Manager>() == null)
            {
                return "no board here: the items are used only in a game";
            }

            object instance = null;
            if (!method.IsStatic)
            {
                // FindComponent can return an inactive component when no active one exists; the
                // check below turns that case into a note instead of a call.
                Component component = FindComponent(type);
                if (component == null)
                {
                    return "no " + typeName + " in the scene";
                }
                // A hidden window has no buttons.
                if (!component.gameObject.activeInHierarchy)
                {
                    return typeName + " is hidden (" + component.gameObject.name + "): nothing to tap";
                }
                instance = component;
            }

            ParameterInfo[] ps = method.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                // Given arguments go through Parse, and missing trailing ones take their declared
                // defaults. A bad argument throws here, before Invoke, so its exception reaches
                // Run unwrapped.
                values[i] = i < args.Length ? Parse(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            }

            int builds = World.MainBuilds;
            method.Invoke(instance, values);
            Settle(builds, TapSeconds);
            return string.Empty;
        }

        // A pointer click on the named active object, or on the board tile "cell X Y".
        static string Click(string name)
        {
            // Only active objects qualify here, since FindObject is called with includeInactive
            // false.
            GameObject go = name.StartsWith("cell ") ? Tile(name.Split(' ')) : FindObject(name, false);
            if (go == null)
            {
                return "no active object named " + name;
            }

            int builds = World.MainBuilds;
            PointerEventData data = new PointerEventData(EventSystem.current);
            // The centre position is only carried in the event; the handlers are called directly,
            // as in Swipe.
            data.position = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            data.pressPosition = data.position;
            // Button and EventTrigger take the click as IPointerClickHandler, as other handlers do.
            IPointerClickHandler[] handlers = go.GetComponents<IPointerClickHandler>();
            foreach (IPointerClickHandler h in handlers)
            {
                h.OnPointerClick(data);
            }

            Settle(builds, TapSeconds);
            // Settle still runs when no handler took the click, so the game advances half a second
            // either way.
            return handlers.Length == 0 ? "nothing on " + name + " takes a click" : string.Empty;
        }

        static GameObject Tile(string[] w)
        {
            // If either Data_Manager.Instance or its tile manager is missing, tiles stays null and
            // every "cell" name fails.
            BGPanel_Script[,] tiles = Data_Manager.Instance != null && Data_Manager.Instance.m_BGPanel_Manager != null ? Data_Manager.Instance.m_BGPanel_Manager.m_BG_List : null;
            int x, y;
            // Rejects "cell 2" (three words needed), non-numbers, negatives, indices past the
            // grid's size, empty slots and inactive tiles. On a 4 by 4 grid, "cell 4 0" fails
            // because x must be below 4.
            if (tiles == null || w.Length != 3 || !int.TryParse(w[1], out x) || !int.TryParse(w[2], out y)
                || x < 0 || y < 0 || x >= tiles.GetLength(0) || y >= tiles.GetLength(1) || tiles[x, y] == null
                || !tiles[x, y].gameObject.activeInHierarchy)
            {
                return null;
            }
            return tiles[x, y].gameObject;
        }

        // Runs the Simulator's AI on a stage file until it is over or cleared; prints the grids
        // its own printGrid gives its result logger.
        static string Simulate(string file)
        {
            string path = ResolveStage(file);
            if (path == null)
            {
                return "no stage file " + file;
            }

            Simulator sim = new Simulator();
            sim.resultLogger = new AIResultLogger();
            // printGrid is called once before any step, so the first grid in the results is the
            // starting board.
            sim.Setup(path);
            sim.printGrid();
            // Each Start is one step of the AI; the limit of 500 stops a stage that neither ends
            // nor clears, which is then reported as "stopped".
            for (int step = 0; step < 500 && !sim.over && !sim.missionClear; step++)
            {
                sim.Start();
            }

            StringBuilder sb = new StringBuilder();
            foreach (string grid in sim.resultLogger.results)
            {
                // Color markup such as "<color=...>" and "</color>" is stripped, and the resolved
                // path is shown as the name typed.
                string text = Regex.Replace(grid, "</?color[^>]*>", string.Empty).Replace(path, file);
                // Blank rows are dropped and trailing spaces trimmed; a "----" line closes each
                // grid.
                foreach (string row in text.Split('\n'))
                {
                    if (row.Trim().Length > 0)
                    {
                        sb.AppendLine(row.TrimEnd());
                    }
                }
                sb.AppendLine("----");
            }
            // A cleared mission is reported as "clear" even when over is also set.
            sb.Append(sim.missionClear ? "clear" : sim.over ? "over" : "stopped");
            sb.Append(": score " + sim.score + ", stars " + sim.star + ", moves " + sim.moveCount + "/" + sim.moveLimit);
            return sb.ToString();
        }

        // A path, or a file name among the shipped stages.
        static string ResolveStage(string file)
        {
            string shipped = Path.Combine(Application.dataPath, "Resources", "stage", "Normal", file);
            // The name as typed is tried first, relative to the working directory; only if no file
            // is there is Resources/stage/Normal under the data folder tried.
            return File.Exists(file) ? file : File.Exists(shipped) ? shipped : null;
        }

        // Runs `seconds` of frames; when a scene load began meanwhile, runs until it is up.
        static void Settle(int builds, float seconds)
        {
            Engine.RunSeconds(seconds);
            // MainSceneBuilder.Build increments MainBuilds, so a higher count means a new main
            // scene was built during the frames; either case waits up to 15 seconds using the
            // count taken before the action.
            if (World.MainBuilds > builds || Engine.ActiveScene != World.MainScene)
            {
                World.WaitForMainScene(builds, 15f);
            }
        }

        static Type FindType(string name)
        {
            // The game's assembly is searched before Unity's core, so a simple name present in
            // both resolves to the game's type; within one assembly the first match by simple or
            // full name wins.
            foreach (Assembly asm in new[] { typeof(Data_Manager).Assembly, typeof(GameObject).Assembly })
            {
                Type t = asm.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        // The scene's component of that type, an active one first (inactive ones too).
        static Component FindComponent(Type type)
        {
            // Every object in the scene is checked, active or not, including the templates under
            // the builder's inactive Prefabs root.
            List<Component> all = AllObjects().Select(g => g.GetComponent(type)).Where(c => c != null).ToList();
            return all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
        }

        // A GameObject by name, an active one first; inactive ones only when allowed.
        public static GameObject FindObject(string name, bool includeInactive)
        {
            List<GameObject> all = AllObjects().Where(g => g.name == name).ToList();
            GameObject active = all.FirstOrDefault(g => g.activeInHierarchy);
            // With includeInactive false, a name whose only matches are inactive yields null;
            // Parse passes true, Click passes false.
            return active != null || !includeInactive ? active : all.FirstOrDefault();
        }

        static IEnumerable<GameObject> AllObjects()
        {
            // Passing true includes inactive objects, and since each GameObject has a Transform
            // this reaches every loaded object.
            return UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject);
        }

        static object Parse(string s, Type type)
        {
            if (type == typeof(string)) return s;
            if (type == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return float.Parse(s, CultureInfo.InvariantCulture);
            // bool.Parse accepts "true" or "false" in any letter case; an unsupported parameter
            // type falls through to the final throw.
            if (type == typeof(bool)) return bool.Parse(s);
            // The third argument ignores case, so "stone" and "Stone" give the same value.
            if (type.IsEnum) return Enum.Parse(type, s, true);
            if (type == typeof(GameObject))
            {
                GameObject go = FindObject(s, true);
                if (go == null)
                {
                    throw new ArgumentException("no object named " + s);
                }
                return go;
            }
            throw new ArgumentException("cannot pass " + s + " as " + type.Name);
        }
    }
}
