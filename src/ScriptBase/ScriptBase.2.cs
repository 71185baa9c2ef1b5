/*
 * Holds the game's shared static state and setup. When the class loads, it reads the ini settings
 * into UserConfig and creates three relationship groups. The constructor sets zombies to hate both
 * players and ambient peds in each direction, and players and ambient peds to respect each other,
 * then hooks the per-tick handler. LoadUserConfig reads every setting the same way, falling back
 * to a fixed default and logging when a value can't be parsed. Dispose ends any running game and
 * removes the groups.
 */
using GTA;
using ScriptBase.Structs;
using System;
using System.IO;
using System.Windows.Forms;

namespace ScriptBase
{
    public partial class ScriptBase : Script
    {
        /// <summary>
        /// Static fields initialize in declaration order, so the ini is read before the
        /// relationship groups are created and before any ScriptBase instance is constructed.
        /// </summary>
        public static UserConfigData UserConfig = LoadUserConfig();
        /// <summary>
        /// Each group is created once per load under its own name, and the returned handles are
        /// what the relationship calls and Dispose use.
        /// </summary>
        public static int PlayerRelationshipGroup = World.AddRelationshipGroup("zmPlayer");
        public static int ZombieRelationshipGroup = World.AddRelationshipGroup("zmZombie");
        public static int AmbientRelationshipGroup = World.AddRelationshipGroup("zmAmbient");
        public static bool GameActive = false;
        /// <summary>
        /// This stays null until InitializeScript.InitializeGame assigns it, and the tick handlers
        /// only read it once GameActive is true.
        /// </summary>
        public static ZombieGame CurrentGame;

        public ScriptBase()
        {
            // Relationships are set per direction, so each pair needs two calls. Dropping one
            // leaves that direction unset.
            World.SetRelationshipBetweenGroups(Relationship.Hate, ZombieRelationshipGroup, PlayerRelationshipGroup);
            World.SetRelationshipBetweenGroups(Relationship.Hate, PlayerRelationshipGroup, ZombieRelationshipGroup);
            World.SetRelationshipBetweenGroups(Relationship.Hate, AmbientRelationshipGroup, ZombieRelationshipGroup);
            World.SetRelationshipBetweenGroups(Relationship.Hate, ZombieRelationshipGroup, AmbientRelationshipGroup);
            World.SetRelationshipBetweenGroups(Relationship.Respect, AmbientRelationshipGroup, PlayerRelationshipGroup);
            World.SetRelationshipBetweenGroups(Relationship.Respect, PlayerRelationshipGroup, AmbientRelationshipGroup);
            base.Tick += OnTick;

        }

        public static UserConfigData LoadUserConfig()
        {
            UserConfigData data = new UserConfigData();
            string path = "scripts\\GTAV_Zombie.ini";
            // When the ini is missing, Helpers.CreateConfig is called before any value is read.
            if (!File.Exists(path))
            {
                Helpers.CreateConfig();
            }
            string text = Configuration.ReadValue_Safe("KeyBinds", "OpenMenu");
            // This Enum.TryParse overload matches key names such as Z or NumPad5 case-sensitively
            // and also accepts numeric strings. On failure it resets the out field, so the default
            // below must be assigned.
            bool flag = !Enum.TryParse<Keys>(text, out data.ToggleMenu);
            if (flag)
            {
                data.ToggleMenu = Keys.Z;
                Logger.Log("Failed to parse \"OpenMenu\" key from config.");
            }
            text = Configuration.ReadValue_Safe("KeyBinds", "StopGame");
            bool flag2 = !Enum.TryParse<Keys>(text, out data.StopGame);
            if (flag2)
            {
                data.StopGame = Keys.X;
                Logger.Log("Failed to parse \"StopGame\" key from config.");
            }
            text = Configuration.ReadValue_Safe("KeyBinds", "ActivateItem");
            bool flag3 = !Enum.TryParse<Keys>(text, out data.ActivateItem);
            if (flag3)
            {
                data.ActivateItem = Keys.NumPad5;
                Logger.Log("Failed to parse \"ActivateItem\" key from config.");
            }
            text = Configuration.ReadValue_Safe("KeyBinds", "ScrollDown");
            bool flag4 = !Enum.TryParse<Keys>(text, out data.ScrollDown);
            if (flag4)
            {
                data.ScrollDown = Keys.NumPad2;
                Logger.Log("Failed to parse \"ScrollDown\" key from config.");
            }
            text = Configuration.ReadValue_Safe("KeyBinds", "ScrollUp");
            bool flag5 = !Enum.TryParse<Keys>(text, out data.ScrollUp);
            if (flag5)
            {
                data.ScrollUp = Keys.NumPad8;
                Logger.Log("Failed to parse \"ScrollUp\" key from config.");
            }
            text = Configuration.ReadValue_Safe("KeyBinds", "Back");
            bool flag6 = !Enum.TryParse<Keys>(text, out data.GoBack);
            if (flag6)
            {
                data.GoBack = Keys.Back;
                Logger.Log("Failed to parse \"Back\" key from config.");
            }
            text = Configuration.ReadValue_Safe("General", "EnableMusic");
            // bool.TryParse accepts only true or false, in any case and with surrounding
            // whitespace. Values such as 1 or yes fall back to the default.
            bool flag7 = !bool.TryParse(text, out data.Music);
            if (flag7)
            {
                data.Music = true;
                Logger.Log("Failed to parse \"EnableMusic\" from config.");
            }
            text = Configuration.ReadValue_Safe("General", "EnableRagdoll");
            bool flag8 = !bool.TryParse(text, out data.Ragdoll);
            if (flag8)
            {
                data.Ragdoll = true;
                Logger.Log("Failed to parse \"EnableRagdoll\" from config.");
            }
            text = Configuration.ReadValue_Safe("General", "UseGamepad");
            bool flag9 = !bool.TryParse(text, out data.Gamepad);
            if (flag9)
            {
                // UseGamepad is the one flag that defaults to off; every other boolean falls back
                // to true.
                data.Gamepad = false;
                Logger.Log("Failed to parse \"UseGamepad\" from config.");
            }
            text = Configuration.ReadValue_Safe("HUD", "CombatHUD");
            bool flag10 = !bool.TryParse(text, out data.CombatHUD);
            if (flag10)
            {
                data.CombatHUD = true;
                Logger.Log("Failed to parse \"CombatHUD\" from config.");
            }
            text = Configuration.ReadValue_Safe("HUD", "RoundCounter");
            bool flag11 = !bool.TryParse(text, out data.RoundCounter);
            if (flag11)
            {
                data.RoundCounter = true;
                Logger.Log("Failed to parse \"RoundCounter\" from config.");
            }
            text = Configuration.ReadValue_Safe("HUD", "CashHUD");
            bool flag12 = !bool.TryParse(text, out data.CashHUD);
            if (flag12)
            {
                data.CashHUD = true;
                Logger.Log("Failed to parse \"CashHUD\" from config.");
            }
            text = Configuration.ReadValue_Safe("General", "Weather");
            bool flag13 = !bool.TryParse(text, out data.Weather);
            if (flag13)
            {
                data.Weather = true;
                Logger.Log("Failed to parse \"Weather\" from config.");
            }
            text = Configuration.ReadValue_Safe("General", "WorldPedsFight");
            bool flag14 = !bool.TryParse(text, out data.WorldPedsFight);
            if (flag14)
            {
                data.WorldPedsFight = true;
                Logger.Log("Failed to parse \"WorldPedsFight\" from config.");
            }
            text = Configuration.ReadValue_Safe("General", "WeaponProgression");
            bool flag15 = !bool.TryParse(text, out data.WeaponProgression);
            if (flag15)
            {
                data.WeaponProgression = true;
                Logger.Log("Failed to parse \"WeaponProgression\" from config.");
            }
            // Every field has been set on return, either from the ini or from its default.
            return data;
        }
        /// <summary>
        /// The game is killed only when CurrentGame exists and reports its own GameActive. The
        /// three groups are removed in every case before the base Script dispose runs.
        /// </summary>
        protected override void Dispose(bool A_0)
        {
            if (CurrentGame != null && CurrentGame.GameActive)
            {
                CurrentGame.KillGame();
            }
            World.RemoveRelationshipGroup(PlayerRelationshipGroup);
            World.RemoveRelationshipGroup(ZombieRelationshipGroup);
            World.RemoveRelationshipGroup(AmbientRelationshipGroup);
            base.Dispose(A_0);
        }
    }
}
