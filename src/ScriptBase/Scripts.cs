/*
 * Static helpers that wrap native game calls for a script framework: markers and text, screen
 * fades, weather, vehicle spawning, finding spawn positions near vehicle nodes, particle
 * fireworks, cash pickups, relationships, and loading or unloading assets and IPLs. Several
 * helpers block the calling script with Script.Wait until a requested asset is loaded, so they
 * must run inside a script's tick. The spawn-position helpers fall back in stages: first nodes
 * with a heading, then plain nodes, then a random offset. The stateful one moves the spawn entity
 * as it searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using GTA;
using GTA.Native;
using GTA.Math;
using System.Xml.Serialization;
using ScriptBase.GameEntities;

namespace ScriptBase
{
    public class Scripts
    {
        /// <summary>
        /// Colour components go to the native as 0–255 bytes, not scaled to 0–1. Only animate,
        /// faceCam and rotate are configurable; every other trailing argument is fixed.
        /// </summary>
        public static void DrawMarker(int type, Vector3 position, Vector3 direction, Vector3 rotation, Vector3 scale3D, Color color, bool animate = false, bool faceCam  = false, bool rotate = false)
        {
            Function.Call(Hash.DRAW_MARKER, type,
                position.X, position.Y, position.Z,
                direction.X, direction.Y, direction.Z,
                rotation.X, rotation.Y, rotation.Z,
                scale3D.X, scale3D.Y, scale3D.Z,
                color.R, color.G, color.B, color.A,
                animate, faceCam, 2, rotate, 0, 0, 0);
        }

        public static void FadeOutScreen(int duration, int wait)
        {
                // Starts the fade and then blocks for wait milliseconds. Pass a wait at least as
                // long as duration if the screen must be fully dark on return.
                Function.Call(Hash.DO_SCREEN_FADE_OUT, duration);
                GTA.Script.Wait(wait);

        }

        /// <summary>
        /// The parameter order is (wait, duration), the reverse of FadeOutScreen. Here the wait
        /// happens before the fade-in starts.
        /// </summary>
        public static void FadeInScreen(int wait, int duration)
        {
                GTA.Script.Wait(wait);
                Function.Call(Hash.DO_SCREEN_FADE_IN, duration);

        }

        public static void ChangeWeather(string weather)
        {
            // Under the mission creator the weather is set as an override; otherwise it is set to
            // persist. The subtitle is shown in both cases.
            if (Function.Call<bool>(Hash.USING_MISSION_CREATOR))
            {
                Function.Call(Hash.SET_OVERRIDE_WEATHER, weather);
            }
            else
            {
                Function.Call(Hash.SET_WEATHER_TYPE_NOW_PERSIST, weather);
            }
            UI.ShowSubtitle(string.Format("Weather changed to {0}", weather));
        }

        public static Vector3 GetRandomPositionFromEntity(Entity entity)
        {
            float x = 0f, y = 0f;
            // Integer division turns the random int into a quadrant index from 0 to 3. For
            // example, 2500 / 1000 gives 2. Cases 0 and 3 put x on the negative side and 1 and 2
            // on the positive side, so each side is picked about half the time.
            var rand = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 3999) / 1000;

            if (rand == 0)
            {
                // Lateral offset is 450–700 units and forward offset is ±100, relative to the
                // entity's own axes. The result therefore rotates with the entity's heading.
                x = -Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, 450.0f, 700.0f);
                y = Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, -100.0f, 100.0f);
            }
            else if(rand == 1)
            {
                x = Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, 450.0f, 700.0f);
                y = Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, -100.0f, 100.0f);
            }
            else if (rand == 2)
            {
                x = Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, 450.0f, 700.0f);
                y = Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, -100.0f, 100.0f);
            }
            else
            {
                x = -Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, 450.0f, 700.0f);
                y = Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, -100.0f, 100.0f);
            }

            return entity.GetOffsetInWorldCoords(new Vector3(x,y,0));
        }

        public static Vector3 GetRandomPositionNearEntity(Entity entity, float multiplier)
        {
            float x = 0f, y = 0f;
            // Uses the same 0–3 quadrant pick as GetRandomPositionFromEntity but with a smaller
            // base range. Lateral offset is 50–200 and forward offset ±50, both scaled by
            // multiplier; with 0.3 that becomes 15–60 and ±15.
            var rand = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 3999) / 1000;

            if (rand == 0)
            {
                x = -Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, 50.0f, 200.0f) * multiplier;
                y = Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, -50.0f, 50.0f) * multiplier;
            }
            else if (rand == 1)
            {
                x = Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, 50.0f, 200.0f) * multiplier;
                y = Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, -50.0f, 50.0f) * multiplier;
            }
            else if (rand == 2)
            {
                x = Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, 50.0f, 200.0f) * multiplier;
                y = Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, -50.0f, 50.0f) * multiplier;
            }
            else
            {
                x = -Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, 50.0f, 200.0f) * multiplier;
                y = Function.Call<float>(Hash.GET_RANDOM_FLOAT_IN_RANGE, -50.0f, 50.0f) * multiplier;
            }

            return entity.GetOffsetInWorldCoords(new Vector3(x,y,0));
        }

        public static Tuple<Vector3, float> GetClosestVehicleNode(Vector3 position)
        {
            OutputArgument outPosition = new OutputArgument(), outHeading = new OutputArgument(), outLanes = new OutputArgument();
            var vehPos = Vector3.Zero;
            
            // Tries the 28 nearest nodes in order of distance and returns the first one with no
            // mission entity within a 5-unit box. The boolean result of the node query is not
            // checked, so each candidate comes from whatever the output argument holds.
            for (var i = 0; i < 28; i++)
            {
                Function.Call<bool>(Hash.GET_NTH_CLOSEST_VEHICLE_NODE_WITH_HEADING, position.X, position.Y, position.Z, i, outPosition, outHeading, outLanes, 9, 3.0, 2.5);
                vehPos = outPosition.GetResult<Vector3>();
                var vehHeading = outHeading.GetResult<float>();

                if (!(Function.Call<bool>(Hash.IS_POINT_OBSCURED_BY_A_MISSION_ENTITY, vehPos.X, vehPos.Y, vehPos.Z, 5.0, 5.0, 5.0, 0)))
                {
                    return new Tuple<Vector3, float>(vehPos, vehHeading);
                }
            }
            // The second pass uses nodes without heading data, so a match returns heading 0.
            for (var i = 0; i < 28; i++)
            {
                Function.Call(Hash.GET_NTH_CLOSEST_VEHICLE_NODE, position.X, position.Y, position.Z, i, outPosition, 1, 3.0, 0);
                vehPos = outPosition.GetResult<Vector3>();

                if (!(Function.Call<bool>(Hash.IS_POINT_OBSCURED_BY_A_MISSION_ENTITY, vehPos.X, vehPos.Y, vehPos.Z, 5.0, 5.0, 5.0, 0)))
                {
                    return new Tuple<Vector3, float>(vehPos, 0);
                }
            }
            // The last resort ignores position and offsets from the current game's main player
            // ped. Enumerable.Range(50, 100) yields 50..149, so each axis gets 50–149 units, and Z
            // is then snapped to ground height.
            var randomPosAroundPlayer = ScriptBase.CurrentGame.MainPlayer.Ped.GetOffsetInWorldCoords(new Vector3(Utils.GetRandomItem(Enumerable.Range(50, 100)), Utils.GetRandomItem(Enumerable.Range(50, 100)), 0f));
            GetGroundZfor3DCoord(randomPosAroundPlayer, out randomPosAroundPlayer);
            return new Tuple<Vector3, float>(randomPosAroundPlayer, 0);

        }

        /// <summary>
        /// Unlike GetClosestVehicleNode, this has the side effect of moving spawnEntity to each
        /// candidate. On return the entity sits at the returned position.
        /// </summary>
        public static Vector3 GetClosestVehicleNode_CheckLOS(Vector3 position, Entity spawnEntity, List<GameEntities.Player> entitiesInSight)
        {
            //  find a vehicle node in random spawning pos , and then teleport the spawn entity there
            OutputArgument outPosition = new OutputArgument(), outHeading = new OutputArgument(), outLanes = new OutputArgument();
            var vehPos = Vector3.Zero;
            var hasLOSSpawn = true;
            // Starting at index 5 skips the five nearest nodes, pushing spawns farther from
            // position.
            for (var i = 5; i < 28; i++)
            {
                Function.Call<bool>(Hash.GET_NTH_CLOSEST_VEHICLE_NODE_WITH_HEADING, position.X, position.Y, position.Z, i, outPosition, outHeading, outLanes, 9, 3.0, 2.5);
                vehPos = outPosition.GetResult<Vector3>();

                if (!(Function.Call<bool>(Hash.IS_POINT_OBSCURED_BY_A_MISSION_ENTITY, vehPos.X, vehPos.Y, vehPos.Z, 5.0, 5.0, 5.0, 0)))
                {
                    // The entity is moved before the line-of-sight test because that test checks
                    // the entity where it currently stands. A candidate is accepted only when no
                    // listed player's ped has clear line of sight to it.
                    spawnEntity.Position = vehPos;
                    if (!entitiesInSight.Any(item => Function.Call<bool>(Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY_IN_FRONT, item.Ped.Handle, spawnEntity.Handle)))
                    {
                        return vehPos;
                    }                   
                }
            }
            // Fallback pass without the line-of-sight check: the first unobscured plain node is
            // accepted even if a player can see it.
            for (var i = 5; i < 28; i++)
            {
                Function.Call(Hash.GET_NTH_CLOSEST_VEHICLE_NODE, position.X, position.Y, position.Z, i, outPosition, 1, 3.0, 0);
                vehPos = outPosition.GetResult<Vector3>();

                if (!(Function.Call<bool>(Hash.IS_POINT_OBSCURED_BY_A_MISSION_ENTITY, vehPos.X, vehPos.Y, vehPos.Z, 5.0, 5.0, 5.0, 0)))
                {
                    spawnEntity.Position = vehPos;
                    return vehPos;
                }
            }
            // The final fallback takes a random point 15–60 units sideways from the spawn entity's
            // current spot. The entity is teleported there without ground snapping.
            var randomPosAroundPlayer = GetRandomPositionNearEntity(spawnEntity, 0.3f);
            var closestVehicleNode = Scripts.GetClosestVehicleNode(randomPosAroundPlayer);
            spawnEntity.Position = randomPosAroundPlayer;
            return randomPosAroundPlayer;
        }



        public static int GetUserID()
        {
            OutputArgument outPutArgument = new OutputArgument();
            // Writes the local player's network handle into the output buffer. Only its first int
            // is returned as the id.
            Function.Call(Hash.NETWORK_HANDLE_FROM_PLAYER, Game.Player.Handle, outPutArgument);
            return outPutArgument.GetResult<int>();
        }


        public static void SpawnFirework(Vector3 position, string fireworkname, Color color)
        {
            // Requests the firework particle asset and an animation dictionary only when the asset
            // is missing. The loop below then blocks frame by frame until the asset reports
            // loaded.
            if (!Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, "scr_indep_fireworks"))
            {
                Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, "scr_indep_fireworks");
                Function.Call(Hash.REQUEST_ANIM_DICT, "anim@mp_fireworks");
            }
            while (!Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, "scr_indep_fireworks")) Script.Wait(0);

            // The native expects colour in 0–1, so each byte is divided by 255; for example R =
            // 128 becomes about 0.502. Both this and the asset selection apply to the next
            // non-looped effect, so they must precede the START call.
            Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, color.R / 255f, color.G / 255f, color.B / 255f);
            Function.Call(Hash._SET_PTFX_ASSET_NEXT_CALL, "scr_indep_fireworks");

            Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, fireworkname,
                position.X, position.Y, position.Z,
                0, 0, 0, 1.0f, // Rotation x/y/z, Scale
                0, 0, 0);

        }


        public static Vehicle CreateVehicle(VehicleHash vehicleHash, Vector3 position, float heading = 0, bool siren = false)
        {
            // 1000 to set the timeout
            Model model = new Model(vehicleHash);
            model.Request(1000);

            // The model is requested first so that CREATE_VEHICLE has it available. Heading is
            // applied after creation rather than passed in, and the engine is started so the
            // vehicle is ready to drive.
            Vehicle vehicle = Function.Call<Vehicle>(Hash.CREATE_VEHICLE, model.Hash, position.X, position.Y, position.Z, 0, 0, 0);
            vehicle.Heading = heading;
            vehicle.SirenActive = siren;
            vehicle.EngineRunning = true;
            return vehicle;
        }

        public static Vehicle CreateVehicle(Model vehicletype, Vector3 position)
        {
            // 1000 to set the timeout
            vehicletype.Request(1000);
            Vehicle vehicle = Function.Call<Vehicle>(Hash.CREATE_VEHICLE, vehicletype.Hash, position.X, position.Y, position.Z, 0, 0, 0);
            vehicle.EngineRunning = true;
            return vehicle;
        }

        /// <summary>
        /// This overload is an instance method, not static, so it can only be called on a Scripts
        /// instance.
        /// </summary>
        Vehicle CreateVehicle(string vehicletype, Vector3 position)
        {
            Model model = new Model(vehicletype);
            model.Request(1000);
            
            Vehicle vehicle = Function.Call<Vehicle>(Hash.CREATE_VEHICLE, model.Hash, position.X, position.Y, position.Z, 0, 0, 0);
            vehicle.EngineRunning = true;
            return vehicle;
        }


        public static void SetRelationship(Ped player, Ped ped, Relationship relationship)
        {
            // The int returned for the ped is passed back, together with the ped, to a second
            // native before the group relationship is set. The relationship is then set between
            // the two peds' groups as returned by their RelationshipGroup properties.
            var entityID =  Function.Call<int>(unchecked((Hash)0xF162E133B4E7A675), ped);
            Function.Call(unchecked((Hash)0x9F3480FE65DB31B5), ped, entityID);
            World.SetRelationshipBetweenGroups(relationship, player.RelationshipGroup, ped.RelationshipGroup);

        }

        








        public static void GetGroundZfor3DCoord(Vector3 coord, out Vector3 result)
        {
            OutputArgument outPut = new OutputArgument();
            // The boolean success flag is discarded. X and Y are kept, and Z is taken from the
            // output argument whether or not the lookup succeeded.
            Function.Call<bool>(Hash.GET_GROUND_Z_FOR_3D_COORD, coord.X, coord.Y, coord.Z, outPut);
            result = new Vector3(coord.X, coord.Y, outPut.GetResult<float>());
        }

        public static Vector3 EntityOffsetToCoords(Entity entity, Vector3 offset)
        {
            //Get the world coords from an entities offset
            return Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, entity.Handle, offset.X, offset.Y, offset.Z);
        }

        public static void DrawText(string text, Point position, float size, Color color, GTA.Font font = GTA.Font.Monospace)
        {
            //Draw some text
            var uitext = new UIText(text, position, size, color, font, true);
            uitext.Draw();
        }

        public static void DrawTextBottom(string text, Color color, GTA.Font font = GTA.Font.Monospace)
        {
            //Draw some text
            var x = GTA.UI.WIDTH / 2;
            // Horizontally centred and 38 pixels up from the bottom edge of the UI canvas, at a
            // fixed scale of 0.7.
            var y = GTA.UI.HEIGHT - 38;
            var uitext = new UIText(text, new System.Drawing.Point(x, y), 0.7f, color, font, true);
            uitext.Draw();
        }

        public static unsafe void GetPedLastWeaponImpactCoord(Ped ped, out Vector3 result)
        {
            //Get the last weaponimpact coords of a ped
            {
                // The native writes a vector whose components each occupy an 8-byte slot. Six
                // floats give room for three padded components, which is why indices 0, 2 and 4
                // are read. fixed pins the array while the native writes into it.
                var outPut = new float[6];
                fixed (float* outVec3 = outPut)
                {
                    Function.Call(Hash.GET_PED_LAST_WEAPON_IMPACT_COORD, ped.Handle, outVec3);
                }
                // A ped with no recorded impact leaves the buffer zeroed, so the result is
                // Vector3.Zero in that case as well.
                if (new Vector3(outPut[0], outPut[2], outPut[4]) != new Vector3(0, 0, 0))
                {
                    result = new Vector3(outPut[0], outPut[2], outPut[4]);
                }
                else
                    result = Vector3.Zero;
            }
        }

        public static void LoadClipSet(string clipset)
        {
            // Blocks until the clip set is loaded. It returns immediately if the clip set is
            // already present.
            if (!Function.Call<bool>(Hash.HAS_CLIP_SET_LOADED, clipset))
            {
                Function.Call(Hash.REQUEST_CLIP_SET, clipset);
                while (!Function.Call<bool>(Hash.HAS_CLIP_SET_LOADED, clipset))
                    Script.Wait(0);
            }
        }

        public static void LoadAnimDict(string dict)
        {
            // Only issues the request without waiting, so the dictionary may still be loading when
            // this returns. LoadTextureDict below behaves the same way.
            if (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, dict))
            {
                Function.Call(Hash.REQUEST_ANIM_DICT, dict);
            }
        }

        public static void LoadTextureDict(string dict)
        {
            if (!Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, dict))
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, dict, 0);
            }
        }

        public static void DropCash(Vector3 position, string modelname = null)
        {
            // The pickup type is hashed from its name each call. The amount is fixed at 2000, and
            // only the model varies.
            int hash = Function.Call<int>(Hash.GET_HASH_KEY, "PICKUP_MONEY_SECURITY_CASE");

            if (modelname != null)
            {
                var cashmodel = new Model(modelname);
                // Request() here gets no timeout argument, unlike the 1000 used by CreateVehicle.
                cashmodel.Request();

                Function.Call(Hash.CREATE_AMBIENT_PICKUP, hash,
                    position.X, position.Y, position.Z,
                    0, 2000, cashmodel.Hash, 0, 1);
            }

            else
                Function.Call(Hash.CREATE_AMBIENT_PICKUP, hash,
                position.X, position.Y, position.Z,
                0, 2000, 1, 0, 1);

        }

        public static void DropCashVariable(Vector3 position, int amount)
        {
            Model cashmodel = new Model(289396019);
            cashmodel.Request();

            int hash = Function.Call<int>(Hash.GET_HASH_KEY, "PICKUP_MONEY_CASE");

            Function.Call(Hash.CREATE_AMBIENT_PICKUP, hash,
                position.X, position.Y, position.Z,
                0, amount, cashmodel.Hash, 0, 1);

            // Releases the script's hold on the model once the pickup exists, letting the game
            // stream the model out later.
            cashmodel.MarkAsNoLongerNeeded();

        }

        public static void LoadIPL(string iplName)
        {
            // Requests the IPL only when it is inactive, then blocks frame by frame until it
            // reports active. If it never activates, the calling script stays stuck in this loop.
            if (!Function.Call<bool>(Hash.IS_IPL_ACTIVE, iplName))
                Function.Call(Hash.REQUEST_IPL, iplName);
            while (!Function.Call<bool>(Hash.IS_IPL_ACTIVE, iplName))
                Script.Wait(0);

        }

        public static void LoadIPL(List<string> iplNames)
        {
            // Each IPL is loaded in turn, and every call blocks until that IPL is active.
            foreach (var iplName in iplNames)
            {
                LoadIPL(iplName);
            }
        }

        public static void RemoveIPL(string iplName)
        {
            // Removal is skipped for IPLs that are already inactive.
            if (Function.Call<bool>(Hash.IS_IPL_ACTIVE, iplName))
                Function.Call(Hash.REMOVE_IPL, iplName);

        }

        public static void RemoveIPL(List<string> iplNames)
        {
            foreach (var iplName in iplNames)
            {
                // Repeats the single-IPL check inline for each name instead of calling
                // RemoveIPL(string).
                if (Function.Call<bool>(Hash.IS_IPL_ACTIVE, iplName))
                    Function.Call(Hash.REMOVE_IPL, iplName);
            }

        }


    }



}
