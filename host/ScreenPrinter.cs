/*
 * Renders the current game state as plain text for the host. Print writes a header (scene, mode,
 * stage number, menu state, time). In the main scene it then adds the score line and the board,
 * active windows from World.Windows with their visible texts, and the sound and music lines.
 * Everything is read from Data_Manager.Instance and the static MainSceneScript fields; nothing in
 * the game is changed except AudioSource.OneShots. Drain empties that list, so each one-shot sound
 * shows in exactly one printout. World.Start drains it before the first screen for that reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The screen as text: scene, mode, menu state, board, numbers, open windows, sounds, music.
    public static class ScreenPrinter
    {
        /// <summary>
        /// When a window has more texts than this, the first 12 are kept and the rest are counted.
        /// For example, 15 texts print as 12 quoted texts and "+3".
        /// </summary>
        const int MaxTextsPerWindow = 12;

        public static string Print()
        {
            StringBuilder sb = new StringBuilder();
            Data_Manager dm = Data_Manager.Instance;
            // The main-scene parts need both the main scene active and a Data_Manager instance.
            // Otherwise only the header, windows and sounds are printed.
            bool inMain = Engine.ActiveScene == World.MainScene && dm != null;

            sb.Append("== " + Engine.ActiveScene + " | mode " + MainSceneScript.mode);
            if (MainSceneScript.mode == GameMode.Stage)
            {
                // stageNum is zero-based, so stage index 0 prints as " 1".
                sb.Append(" " + (MainSceneScript.stageNum + 1));
            }
            if (inMain)
            {
                sb.Append(" | state " + dm.state);
                if (dm.isGameOver)
                {
                    sb.Append(" | game over");
                }
            }
            // Time.time is printed with two decimals, for example "t 3.50".
            sb.AppendLine(" | t " + Time.time.ToString("0.00"));

            if (inMain)
            {
                Numbers(sb, dm);
                // The board is left out on the stage select screen.
                if (MainSceneScript.mode != GameMode.StageSelect)
                {
                    Board(sb, dm);
                }
            }

            foreach (GameObject w in World.Windows)
            {
                if (w != null && w.activeInHierarchy)
                {
                    sb.AppendLine("window " + w.name + Texts(w));
                }
            }
            // The album list is printed only when AlbumListReported is zero or more.
            if (inMain && MainSceneBuilder.AlbumListReported >= 0)
            {
                sb.AppendLine("album list: " + MainSceneBuilder.AlbumListReported);
            }
            if (inMain && dm.m_Mission_Manager != null && dm.m_Mission_Manager.m_MissionMark.activeInHierarchy)
            {
                sb.AppendLine("mark: daily mission cleared");
            }

            // Drain runs on every Print, in any scene, so sounds played outside the main scene are
            // printed and cleared too.
            List<string> sounds = Drain();
            if (sounds.Count > 0)
            {
                sb.AppendLine("sounds: " + string.Join(" ", sounds));
            }
            if (inMain)
            {
                sb.AppendLine("music: " + Music(dm));
            }
            return sb.ToString();
        }

        static void Numbers(StringBuilder sb, Data_Manager dm)
        {
            sb.Append("score " + dm.m_Score);
            if (MainSceneScript.mode == GameMode.Classic)
            {
                // The best score is read from the "HighScore" PlayerPrefs key, defaulting to 0,
                // and only in Classic.
                sb.Append(" | best " + PlayerPrefs.GetInt("HighScore", 0));
            }
            sb.Append(" | coins " + dm.m_Coin);
            // The item counters come from the top bar of the current mode. They are null in other
            // modes or when that bar is missing, and then the items part is omitted.
            TextMeshProUGUI[] items = MainSceneScript.mode == GameMode.Stage ? dm.m_TopInfo_Stage?.m_ItemCount
                : MainSceneScript.mode == GameMode.Classic ? dm.m_TopInfo_Classic?.m_ItemCount : null;
            if (items != null)
            {
                string[] names = { "shuffle", "del2", "del4", "move", "hammer" };
                // Counters are labelled by position. A sixth or later counter prints as "?", and a
                // null label as "-", for example "items shuffle 3 del2 1 del4 0 move 2 hammer -".
                sb.Append(" | items " + string.Join(" ", items.Select((t, i) => (i < names.Length ? names[i] : "?") + " " + (t != null ? t.text : "-"))));
            }
            // This guard requires the move limit array to have an entry for the current stageLevel
            // before it is indexed.
            if (MainSceneScript.mode == GameMode.Stage && dm.m_StageData != null && dm.m_StageData.moveLimitArray != null
                && dm.m_StageData.moveLimitArray.Length > dm.stageLevel)
            {
                // Moves left are the level's limit minus the swipes made, for example 20 - 7 = 13.
                sb.Append(" | moves left " + (dm.m_StageData.moveLimitArray[dm.stageLevel] - dm.m_dragCount));
                // The three targets are printed as clearScore/clearStar2/clearStar3.
                sb.Append(" | mission " + dm.m_StageData.mapType + " target " + dm.m_StageData.clearScore
                    + "/" + dm.m_StageData.clearStar2 + "/" + dm.m_StageData.clearStar3);
            }
            sb.AppendLine();
        }

        // Rows top (highest y) first; a cell is its block and marks, a tile adds [floor/flag].
        static void Board(StringBuilder sb, Data_Manager dm)
        {
            // With no panel array there is no board to print.
            Panel_Script[,] panels = dm.m_BlockCreate_Manager != null ? dm.m_BlockCreate_Manager.m_Panel_Array : null;
            if (panels == null)
            {
                return;
            }

            // The board is 4x4 unless Stage data gives a map width above 0.
            int sizeX = 4;
            int sizeY = 4;
            if (MainSceneScript.mode == GameMode.Stage && dm.m_StageData != null && dm.m_StageData.mapSizeX > 0)
            {
                sizeX = dm.m_StageData.mapSizeX;
                sizeY = dm.m_StageData.mapSizeY;
            }
            // The size is clamped to the array's dimensions, so a stage size larger than the built
            // array cannot index outside it.
            sizeX = Math.Min(sizeX, panels.GetLength(0));
            sizeY = Math.Min(sizeY, panels.GetLength(1));

            BGPanel_Script[,] tiles = dm.m_BGPanel_Manager != null ? dm.m_BGPanel_Manager.m_BG_List : null;
            // y counts down, so the highest row prints first.
            for (int y = sizeY - 1; y >= 0; y--)
            {
                StringBuilder row = new StringBuilder();
                for (int x = 0; x < sizeX; x++)
                {
                    // The tile is null when the tile grid is missing or smaller than the panel
                    // grid; then the cell prints without brackets.
                    BGPanel_Script tile = tiles != null && x < tiles.GetLength(0) && y < tiles.GetLength(1) ? tiles[x, y] : null;
                    // PadLeft(9) right-aligns each cell. A cell longer than 9 characters is not
                    // cut, so its row shifts.
                    row.Append(Cell(panels[x, y], tile).PadLeft(9));
                }
                sb.AppendLine(row.ToString());
            }
        }

        static string Cell(Panel_Script p, BGPanel_Script tile)
        {
            // An empty cell prints as ".".
            string s = ".";
            if (p != null)
            {
                switch (p.cellType)
                {
                    case BlockType.Normal: s = p.m_BlockNum.ToString(); break;
                    case BlockType.Wood: s = "W"; break;
                    case BlockType.Stone: s = "S"; break;
                    case BlockType.None: s = "?"; break;
                    // Other types are numbered from Bush1, for example Bush1 prints "B1" and the
                    // type two steps after it prints "B3".
                    default: s = "B" + ((int)p.cellType - (int)BlockType.Bush1 + 1); break;
                }
                if (p.isSuperCell)
                {
                    // Suffixes follow in a fixed order: "*", then the attribute-1 letter, "v", and
                    // "l" with a number. For example, a super 16 fruit under a vine prints
                    // "16*fv".
                    s += "*";
                }
                switch (p.attrType1)
                {
                    case CellType1.Fruit: s += "f"; break;
                    case CellType1.Bomb: s += "b"; break;
                    case CellType1.Reverse: s += "r"; break;
                    // A time bomb adds its remaining count, for example "t3".
                    case CellType1.TimeBomb: s += "t" + p.timeBombCount; break;
                }
                if (p.attrType2 == CellType2.Vine)
                {
                    s += "v";
                }
                if (p.attrType3 != CellType3.None)
                {
                    // The third attribute is printed as its enum's integer value.
                    s += "l" + (int)p.attrType3;
                }
            }
            if (tile != null && (tile.floor > 0 || tile.targetFlag > 0))
            {
                // Floor and flag share one bracket, for example floor 2 and flag 8 give "[F2T8]",
                // and floor 0 with flag 8 gives "[T8]".
                s += "[" + (tile.floor > 0 ? "F" + tile.floor : string.Empty) + (tile.targetFlag > 0 ? "T" + tile.targetFlag : string.Empty) + "]";
            }
            return s;
        }

        // The texts shown in the window: Text and TMP texts of active children, non-empty.
        static string Texts(GameObject w)
        {
            List<string> texts = new List<string>();
            // Passing false skips inactive children; the window's own components are included.
            foreach (Component c in w.GetComponentsInChildren<Component>(false))
            {
                string t = null;
                // Disabled Text and TMP components are skipped, as are empty and whitespace-only
                // texts.
                if (c is Text text && text.enabled)
                {
                    t = text.text;
                }
                else if (c is TMP_Text tmp && tmp.enabled)
                {
                    t = tmp.text;
                }
                if (!string.IsNullOrWhiteSpace(t))
                {
                    // Line breaks are turned into spaces, so each text stays a single quoted item.
                    texts.Add("\"" + t.Replace("\n", " ").Trim() + "\"");
                }
            }
            if (texts.Count > MaxTextsPerWindow)
            {
                int more = texts.Count - MaxTextsPerWindow;
                texts = texts.Take(MaxTextsPerWindow).ToList();
                texts.Add("+" + more);
            }
            // Windows without texts print their name only.
            return texts.Count == 0 ? string.Empty : ": " + string.Join(" ", texts);
        }

        // The music playing: the main BGM or the beat stems (number of each stem) and the album.
        static string Music(Data_Manager dm)
        {
            // Without a sound manager the music line is "-".
            Sound_Manager sm = dm.m_Sound_Manager;
            if (sm == null)
            {
                return "-";
            }
            List<string> parts = new List<string>();
            // A muted or stopped main BGM is not counted.
            if (sm.m_MainBGM != null && sm.m_MainBGM.isPlaying && sm.m_MainBGM.volume > 0f)
            {
                parts.Add("main BGM");
            }
            List<string> stems = new List<string>();
            for (int i = 0; sm.m_AudioList != null && i < sm.m_AudioList.Count; i++)
            {
                AudioSource a = sm.m_AudioList[i];
                // The main BGM is excluded here in case it is also in the audio list.
                if (a != null && a != sm.m_MainBGM && a.isPlaying && a.volume > 0f)
                {
                    // A stem is labelled 2 to the power (index + 1): index 0 prints "2" and index
                    // 3 prints "16".
                    stems.Add((1 << (i + 1)).ToString());
                }
            }
            if (stems.Count > 0)
            {
                // The stems are followed by the current sound set, for example "stems 2,8 (1)".
                parts.Add("stems " + string.Join(",", stems) + " (" + dm.m_Current_Sound_Set + ")");
            }
            return parts.Count == 0 ? "-" : string.Join(" | ", parts);
        }

        // The one-shot sounds since the last call.
        public static List<string> Drain()
        {
            // Null clips are named "?". The names are copied into a new list before the Clear
            // below empties the shared one.
            List<string> names = AudioSource.OneShots.Select(c => c != null ? c.name : "?").ToList();
            AudioSource.OneShots.Clear();
            return names;
        }
    }
}
