using System.Drawing;
using GTA.Native;

namespace GTA
{
    public enum Font { ChaletLondon = 0, HouseScript = 1, Monospace = 2, ChaletComprimeCologne = 4, Pricedown = 7 }

    public static class UI
    {
        public const int WIDTH = 1280;
        public const int HEIGHT = 720;
        public static void Notify(string message) { Host.Line("notify", message); }
        public static void ShowSubtitle(string message) { Host.Line("subtitle", message); }
    }

    public class UIText
    {
        public string Caption { get; set; }
        public Point Position { get; set; }
        public float Scale { get; set; }
        public Color Color { get; set; }
        public Font Font { get; set; }
        public bool Centered { get; set; }

        public UIText(string caption, Point position, float scale, Color color, Font font, bool centered)
        {
            Caption = caption; Position = position; Scale = scale; Color = color; Font = font; Centered = centered;
        }

        public UIText(string caption, Point position, float scale) : this(caption, position, scale, Color.White, Font.ChaletLondon, false) { }

        /// <summary>Records the text for this frame; the host's screen command prints the record.</summary>
        public virtual void Draw() { Host.Drawn.Add(Caption); }
    }
}
