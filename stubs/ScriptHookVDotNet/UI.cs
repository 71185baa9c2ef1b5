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
        readonly string caption;

        /// <summary>The stand-in draws no pixels, so only the text is kept.</summary>
        public UIText(string caption, Point position, float scale, Color color, Font font, bool centered)
        {
            this.caption = caption;
        }

        /// <summary>Records the text for this frame; the host's screen command prints the record.</summary>
        public virtual void Draw() { Host.Drawn.Add(caption); }
    }
}
