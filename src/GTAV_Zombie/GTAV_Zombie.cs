/*
 * Hosts the mode's main script. Its static members hold the loaded user config, the three
 * relationship groups and the current ZombieGame, and other scripts read them. Static initializers
 * run on first use of the type, so the config is read and the groups exist before the constructor
 * sets how they treat each other. Each tick calls CurrentGame.GameTick only while the static
 * GameActive flag is set, so the game object must be assigned before that flag turns true. On
 * dispose a running game is stopped and the groups are removed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using GTA;
using GTAV_Zombie.Structs;

namespace GTAV_Zombie
{
    public class GTAV_Zombie : Script
    {
        /// <summary>
        /// Assigned from outside this class and read each tick here and in GTAV_Zombie_Subscript,
        /// so it must be non-null whenever GameActive is true.
        /// </summary>
        public static ZombieGame CurrentGame;

        /// <summary>
        /// Read once, during type initialization; the shown code never rereads the ini after that.
        /// </summary>
        public static UserConfigData UserConfig = LoadUserConfig();

        /// <summary>
        /// Group ids are created when the type loads and removed again in Dispose.
        /// </summary>
        public static int PlayerRelationshipGroup = World.AddRelationshipGroup("zmPlayer");

        public static int ZombieRelationshipGroup = World.AddRelationshipGroup("zmZombie");

        public static int AmbientRelationshipGroup = World.AddRelationshipGroup("zmAmbient");

        /// <summary>
        /// This is separate from CurrentGame.GameActive; this static flag gates both tick handlers.
        /// </summary>
        public static bool GameActive = false;

        public GTAV_Zombie()
        {
            // Zombie relations.
            World.SetRelationshipBetweenGroups(Relationship.Hate, ZombieRelationshipGroup, PlayerRelationshipGroup);
            // Each call sets how the first group treats the second, so every pair is set in both
            // orders; zombies and ambient peds also hate each other, so they fight.
            World.SetRelationshipBetweenGroups(Relationship.Hate, PlayerRelationshipGroup, ZombieRelationshipGroup);
            World.SetRelationshipBetweenGroups(Relationship.Hate, AmbientRelationshipGroup, ZombieRelationshipGroup);
            World.SetRelationshipBetweenGroups(Relationship.Hate, ZombieRelationshipGroup, AmbientRelationshipGroup);

            // Ambient, friendly relation.
            World.SetRelationshipBetweenGroups(Relationship.Respect, AmbientRelationshipGroup, PlayerRelationshipGroup);
            World.SetRelationshipBetweenGroups(Relationship.Respect, PlayerRelationshipGroup, AmbientRelationshipGroup);

            Tick += OnTick;
        }

        private void OnTick(object sender, EventArgs e)
        {
            if (GameActive == true)
            {
                // Function will run per game tick.
                CurrentGame.GameTick();
            }
        }

        /// <summary>
        /// Every setting falls back to a fixed default and logs a line when its text can't be
        /// parsed, so a missing or mistyped entry never stops loading. For example, OpenMenu=Foo
        /// fails and ToggleMenu becomes Keys.Z. Enum.TryParse also accepts numbers, so "90" gives
        /// the Keys value 90 without any log line.
        /// </summary>
        public static UserConfigData LoadUserConfig()
        {
            var config = new UserConfigData();

            // Create config if it doesn't exist.
            if (File.Exists("scripts/GTAV_Zombie.ini") == false)
            {
                // Creates the file the reads below expect; whatever ReadValue_Safe returns for an
                // absent entry still ends in the defaults.
                Helpers.CreateConfig();
            }


            // Initialize Keys.

            var tempStr = Configuration.ReadValue_Safe("KeyBinds", "OpenMenu");
            // TryParse writes the out field even when it fails, so the default has to be assigned
            // afterwards, as each block does. This overload is case-sensitive.
            if (Enum.TryParse(tempStr, out config.ToggleMenu) == false)
            {
                config.ToggleMenu = Keys.Z;
                Logger.Log("Failed to parse \"OpenMenu\" key from config.");
            }

            tempStr = Configuration.ReadValue_Safe("KeyBinds", "StopGame");
            if (Enum.TryParse(tempStr, out config.StopGame) == false)
            {
                config.StopGame = Keys.X;
                Logger.Log("Failed to parse \"StopGame\" key from config.");
            }

            tempStr = Configuration.ReadValue_Safe("KeyBinds", "ActivateItem");
            if (Enum.TryParse(tempStr, out config.ActivateItem) == false)
            {
                config.ActivateItem = Keys.NumPad5;
                Logger.Log("Failed to parse \"ActivateItem\" key from config.");
            }

            tempStr = Configuration.ReadValue_Safe("KeyBinds", "ScrollDown");
            if (Enum.TryParse(tempStr, out config.ScrollDown) == false)
            {
                config.ScrollDown = Keys.NumPad2;
                Logger.Log("Failed to parse \"ScrollDown\" key from config.");
            }

            tempStr = Configuration.ReadValue_Safe("KeyBinds", "ScrollUp");
            if (Enum.TryParse(tempStr, out config.ScrollUp) == false)
            {
                config.ScrollUp = Keys.NumPad8;
                Logger.Log("Failed to parse \"ScrollUp\" key from config.");
            }

            tempStr = Configuration.ReadValue_Safe("KeyBinds", "Back");
            if (Enum.TryParse(tempStr, out config.GoBack) == false)
            {
                config.GoBack = Keys.Back;
                Logger.Log("Failed to parse \"Back\" key from config.");
            }


            // Initialize Other Settings.

            tempStr = Configuration.ReadValue_Safe("General", "EnableMusic");
            // bool.TryParse accepts only "true" or "false" (any case, surrounding white space
            // allowed); values like 1 or yes get the default.
            if (bool.TryParse(tempStr, out config.Music) == false)
            {
                config.Music = true;
                Logger.Log("Failed to parse \"EnableMusic\" from config.");
            }


            tempStr = Configuration.ReadValue_Safe("General", "EnableRagdoll");
            if (bool.TryParse(tempStr, out config.Ragdoll) == false)
            {
                config.Ragdoll = true;
                Logger.Log("Failed to parse \"EnableRagdoll\" from config.");
            }


            tempStr = Configuration.ReadValue_Safe("General", "UseGamepad");
            if (bool.TryParse(tempStr, out config.Gamepad) == false)
            {
                config.Gamepad = false;
                Logger.Log("Failed to parse \"UseGamepad\" from config.");
            }


            tempStr = Configuration.ReadValue_Safe("HUD", "CombatHUD");
            if (bool.TryParse(tempStr, out config.CombatHUD) == false)
            {
                config.CombatHUD = true;
                Logger.Log("Failed to parse \"CombatHUD\" from config.");
            }


            tempStr = Configuration.ReadValue_Safe("HUD", "RoundCounter");
            if (bool.TryParse(tempStr, out config.RoundCounter) == false)
            {
                config.RoundCounter = true;
                Logger.Log("Failed to parse \"RoundCounter\" from config.");
            }

            tempStr = Configuration.ReadValue_Safe("HUD", "CashHUD");
            if (bool.TryParse(tempStr, out config.CashHUD) == false)
            {
                config.CashHUD = true;
                Logger.Log("Failed to parse \"CashHUD\" from config.");
            }

            tempStr = Configuration.ReadValue_Safe("General", "Weather");
            if (bool.TryParse(tempStr, out config.Weather) == false)
            {
                config.Weather = true;
                Logger.Log("Failed to parse \"Weather\" from config.");
            }

            tempStr = Configuration.ReadValue_Safe("General", "WorldPedsFight");
            if (bool.TryParse(tempStr, out config.WorldPedsFight) == false)
            {
                config.WorldPedsFight = true;
                Logger.Log("Failed to parse \"WorldPedsFight\" from config.");
            }

            tempStr = Configuration.ReadValue_Safe("General", "WeaponProgression");
            if (bool.TryParse(tempStr, out config.WeaponProgression) == false)
            {
                config.WeaponProgression = true;
                Logger.Log("Failed to parse \"WeaponProgression\" from config.");
            }

            return config;
        }

        /// <summary>
        /// Ends the game only if one exists and reports itself active, then removes the groups
        /// before base cleanup; the static GameActive flag is left as it is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (CurrentGame != null && CurrentGame.GameActive == true)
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
