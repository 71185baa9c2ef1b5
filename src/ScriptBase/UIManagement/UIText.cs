/*
 * On-screen text. Besides drawing one text like GTA.UIText, it holds the countdown lines that
 * loot and airdrops show: Append sets an item's current line (an item is the text before its
 * colon, so a new count replaces the old one), Update draws every held line each tick and Clear
 * empties them.
 */
using System.Collections.Generic;
using System.Drawing;
using GTA;

namespace ScriptBase.UIManagement
{
    public class UIText : GTA.UIText
    {
        static readonly List<KeyValuePair<string, string>> lines = new List<KeyValuePair<string, string>>();

        public UIText(string caption, Point position, float scale, Color color, GTA.Font font, bool centered)
            : base(caption, position, scale, color, font, centered)
        {
        }

        public static void Append(string text, string colour)
        {
            string item = text.Split(':')[0];
            int index = lines.FindIndex(line => line.Key == item);
            var line = new KeyValuePair<string, string>(item, colour + text);
            if (index < 0)
                lines.Add(line);
            else
                lines[index] = line;
        }

        public static void Clear()
        {
            lines.Clear();
        }

        public static void Update()
        {
            for (int i = 0; i < lines.Count; i++)
            {
                new UIText(lines[i].Value, new Point(UI.WIDTH / 2, UI.HEIGHT - 90 - 30 * i), 0.5f, Color.White, GTA.Font.ChaletLondon, true).Draw();
            }
        }
    }
}
