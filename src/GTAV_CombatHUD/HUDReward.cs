/*
 * A floating reward text over a ped. While Display is set, each UpdateStatus draws the text over
 * its spot, rising and fading, and reports false once it has faded.
 */
using System.Drawing;
using GTA;
using GTA.Math;
using GTA.Native;

namespace GTAV_CombatHUD
{
    public class HUDReward
    {
        /// <summary>
        /// Lifetime is compared with a difference of Game.GameTime values, so it is in game
        /// milliseconds; Rise is the total height gained over it.
        /// </summary>
        const int Lifetime = 1500;
        const float Rise = 0.5f;

        readonly Vector3 _position;
        readonly Color _color;
        readonly GTA.Font _font;
        readonly int _startTime;

        public string Text { get; set; }
        public bool Display { get; set; }
        public Ped Ped { get; }

        public HUDReward(string text, Ped ped, Vector3 position, Color color) : this(text, ped, position, color, GTA.Font.ChaletComprimeCologne, Vector3.Zero)
        {
        }

        public HUDReward(string text, Ped ped, Vector3 position, Color color, GTA.Font font, Vector3 offset)
        {
            Text = text;
            Ped = ped;
            // The offset is added once here, so the text rises from a fixed point and does not
            // follow Ped as it moves.
            _position = position + offset;
            _color = color;
            _font = font;
            _startTime = Game.GameTime;
            Display = true;
        }

        public void UpdateStatus(out bool status)
        {
            int age = Game.GameTime - _startTime;
            if (age >= Lifetime)
            {
                status = false;
                return;
            }

            // Height grows linearly with age: at age 750 the text sits 0.5 × 750 / 1500 = 0.25
            // above its start.
            Vector3 spot = _position + new Vector3(0f, 0f, Rise * age / Lifetime);
            OutputArgument screenX = new OutputArgument(), screenY = new OutputArgument();
            Function.Call<bool>(Hash._WORLD3D_TO_SCREEN2D, spot.X, spot.Y, spot.Z, screenX, screenY);
            // The native gives screen coordinates as fractions of the screen, scaled here to
            // UI.WIDTH by UI.HEIGHT pixels.
            Point point = new Point((int)(screenX.GetResult<float>() * UI.WIDTH), (int)(screenY.GetResult<float>() * UI.HEIGHT));
            // Integer math: age 750 gives 255 − 191250 / 1500 = 128; age stays below Lifetime
            // here, so alpha stays within 1 to 255.
            int alpha = 255 - 255 * age / Lifetime;
            new UIText(Text, point, 0.6f, Color.FromArgb(alpha, _color), _font, true).Draw();
            status = true;
        }
    }
}
