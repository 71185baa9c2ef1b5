/*
 * The leaderboard screen: a title, four column titles and a row per slot, drawn as on-screen text
 * on each Update while it shows. Update reports false once the player presses the Back key.
 */
using System.Collections.Generic;
using System.Drawing;
using GTA;

namespace ScriptBase.UIManagement
{
    public class UILeaderboard
    {
        public enum DisplayType { Multiplayer }
        public enum SlotState { Local, Player_Idle }

        class Slot
        {
            public int Index;
            public SlotState State;
            public string[] Values;
        }

        readonly List<Slot> _slots = new List<Slot>();
        string[] _columns = new string[0];
        string _title = "";

        /// <summary>There is one display type: the rows drawn as text.</summary>
        public void SetDisplayType(DisplayType displayType)
        {
        }

        public void SetColumns(string column1, string column2, string column3, string column4)
        {
            _columns = new[] { column1, column2, column3, column4 };
        }

        public void SetTitle(string title)
        {
            _title = title;
        }

        public void ClearAllSlots()
        {
            _slots.Clear();
        }

        public void AddItem(int index, SlotState state, string name, string crew, string rank, int column2, int column3, int column4)
        {
            _slots.Add(new Slot { Index = index, State = state, Values = new[] { name, column2.ToString(), column3.ToString(), column4.ToString() } });
            _slots.Sort((a, b) => a.Index.CompareTo(b.Index));
        }

        public void Update(out bool active)
        {
            if (Game.IsKeyPressed(ScriptBase.UserConfig.GoBack))
            {
                active = false;
                return;
            }

            int y = 100;
            DrawLine(_title, ref y);
            DrawLine(string.Join(" | ", _columns), ref y);
            foreach (Slot slot in _slots)
            {
                DrawLine((slot.State == SlotState.Local ? "~b~" : "~w~") + string.Join(" | ", slot.Values), ref y);
            }
            active = true;
        }

        static void DrawLine(string text, ref int y)
        {
            new UIText(text, new Point(UI.WIDTH / 2, y), 0.4f, Color.White, GTA.Font.ChaletLondon, true).Draw();
            y += 30;
        }
    }
}
