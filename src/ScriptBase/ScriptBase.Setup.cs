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
            if (!Enum.TryParse<Keys>(text, out data.ToggleMenu))
            {
                data.ToggleMenu = Keys.Z;
                Logger.Log("Failed to parse \"OpenMenu\" key from config.");
            }
            text = Configuration.ReadValue_Safe("KeyBinds", "StopGame");
            if (!Enum.TryParse<Keys>(text, out data.StopGame))
            {
                data.StopGame = Keys.X;
                Logger.Log("Failed to parse \"StopGame\" key from config.");
            }
            text = Configuration.ReadValue_Safe("KeyBinds", "ActivateItem");
            if (!Enum.TryParse<Keys>(text, out data.ActivateItem))
            {
                data.ActivateItem = Keys.NumPad5;
                Logger.Log("Failed to parse \"ActivateItem\" key from config.");
            }
            text = Configuration.ReadValue_Safe("KeyBinds", "ScrollDown");
            if (!Enum.TryParse<Keys>(text, out data.ScrollDown))
            {
                data.ScrollDown = Keys.NumPad2;
                Logger.Log("Failed to parse \"ScrollDown\" key from config.");
            }
            text = Configuration.ReadValue_Safe("KeyBinds", "ScrollUp");
            if (!Enum.TryParse<Keys>(text, out data.ScrollUp))
            {
                data.ScrollUp = Keys.NumPad8;
                Logger.Log("Failed to parse \"ScrollUp\" key from config.");
            }
            text = Configuration.ReadValue_Safe("KeyBinds", "Back");
            if (!Enum.TryParse<Keys>(text, out data.GoBack))
            {
                data.GoBack = Keys.Back;
                Logger.Log("Failed to parse \"Back\" key from config.");
            }
            text = Configuration.ReadValue_Safe("General", "EnableMusic");
            // bool.TryParse accepts only true or false, in any case and with surrounding
            // whitespace. Values such as 1 or yes fall back to the default.
            if (!bool.TryParse(text, out data.Music))
            {
                data.Music = true;
                Logger.Log("Failed to parse \"EnableMusic\" from config.");
            }
            text = Configuration.ReadValue_Safe("General", "EnableRagdoll");
            if (!bool.TryParse(text, out data.Ragdoll))
            {
                data.Ragdoll = true;
                Logger.Log("Failed to parse \"EnableRagdoll\" from config.");
            }
            text = Configuration.ReadValue_Safe("General", "UseGamepad");
            if (!bool.TryParse(text, out data.Gamepad))
            {
                // UseGamepad is the one flag that defaults to off; every other boolean falls back
                // to true.
                data.Gamepad = false;
                Logger.Log("Failed to parse \"UseGamepad\" from config.");
            }
            text = Configuration.ReadValue_Safe("HUD", "CombatHUD");
            if (!bool.TryParse(text, out data.CombatHUD))
            {
                data.CombatHUD = true;
                Logger.Log("Failed to parse \"CombatHUD\" from config.");
            }
            text = Configuration.ReadValue_Safe("HUD", "RoundCounter");
            if (!bool.TryParse(text, out data.RoundCounter))
            {
                data.RoundCounter = true;
                Logger.Log("Failed to parse \"RoundCounter\" from config.");
            }
            text = Configuration.ReadValue_Safe("HUD", "CashHUD");
            if (!bool.TryParse(text, out data.CashHUD))
            {
                data.CashHUD = true;
                Logger.Log("Failed to parse \"CashHUD\" from config.");
            }
            text = Configuration.ReadValue_Safe("General", "Weather");
            if (!bool.TryParse(text, out data.Weather))
            {
                data.Weather = true;
                Logger.Log("Failed to parse \"Weather\" from config.");
            }
            text = Configuration.ReadValue_Safe("General", "WorldPedsFight");
            if (!bool.TryParse(text, out data.WorldPedsFight))
            {
                data.WorldPedsFight = true;
                Logger.Log("Failed to parse \"WorldPedsFight\" from config.");
            }
            text = Configuration.ReadValue_Safe("General", "WeaponProgression");
            if (!bool.TryParse(text, out data.WeaponProgression))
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
        protected override void Dispose(bool disposing)
        {
            if (CurrentGame != null && CurrentGame.GameActive)
            {
                CurrentGame.KillGame();
            }
            World.RemoveRelationshipGroup(PlayerRelationshipGroup);
            World.RemoveRelationshipGroup(ZombieRelationshipGroup);
            World.RemoveRelationshipGroup(AmbientRelationshipGroup);
            base.Dispose(disposing);
        }
    }
}
