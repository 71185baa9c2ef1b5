/*
 * Keeps a roadside wreck vehicle near the player as a roadblock. The constructor spawns a vehicle
 * near the closest vehicle node to the given position and registers itself in
 * GameObjects.SpawnedRoadBarriers. Create randomizes its placement, breaks and opens doors, and
 * may set an alarm. UpdateStatus, called repeatedly, moves the vehicle ahead of the player once it
 * falls far behind, sometimes spawning a fresh one first.
 */
using System;
using System.Linq;
using GTA;
using GTA.Math;
using GTAV_Zombie.Enums;
using GTA.Native;

namespace GTAV_Zombie
{
    public class RoadBarrier
    {
        private int _tickCount;
        private bool _exists;
        private Vehicle _vehicle;

        public bool Exists
        {
            get { return _exists; }
        }
        public Vehicle Vehicle
        {
            get { return _vehicle; }
        }

        public RoadBarrier(Vector3 position)
        {
            _vehicle = Create(position);

            _exists = true;

            GameObjects.SpawnedRoadBarriers.Add(this);
        }

        private Vehicle Create(Vector3 position)
        {
            var closestVehicleNode = Scripts.GetClosestVehicleNode(position);
            var spawnLocation = closestVehicleNode.Item1;

            // Each axis gets a draw from Enumerable.Range(5, 15), which holds 5 through 19; the
            // next line subtracts another such draw. If each draw is one element of the range, the
            // net offset per axis lies between -14 and 14.
            spawnLocation += new Vector3(Utils.GetRandomItem(Enumerable.Range(5, 15)), Utils.GetRandomItem(Enumerable.Range(5, 15)), 0f); 
            spawnLocation -= new Vector3(Utils.GetRandomItem(Enumerable.Range(5, 15)), Utils.GetRandomItem(Enumerable.Range(5, 15)), 0f); 

            // The third argument is the closest node's second value plus 7.
            var vehicle = Scripts.CreateVehicle(Utils.GetRandomItem(Resources.RoadBarrierVehicles), spawnLocation, closestVehicleNode.Item2 + 7f);

            vehicle.BreakDoor(Utils.GetRandomItem<VehicleDoor>(VehicleDoor.FrontLeftDoor));
            vehicle.BreakDoor(Utils.GetRandomItem<VehicleDoor>(VehicleDoor.FrontLeftDoor));
            vehicle.OpenDoor(Utils.GetRandomItem<VehicleDoor>(VehicleDoor.FrontLeftDoor), false, true);
            Function.Call(Hash.SET_VEHICLE_DOORS_LOCKED_FOR_PLAYER, vehicle.Handle, false, false);

            // Range(0, 1000) holds 0 through 999, and 799 of those values exceed 200, so the alarm
            // is set on roughly four in five barriers if the pick is uniform.
            if(Utils.GetRandomItem(Enumerable.Range(0, 1000)) > 200)
                Function.Call(Hash.SET_VEHICLE_ALARM, vehicle.Handle); 

            return vehicle;
        }

        public void UpdateStatus()
        {
            // Relocation waits until this method has run more than 10 times and the vehicle is
            // over 300 units from the player.
            if (Game.Player.Character.Position.DistanceTo(_vehicle.Position) > 300f && _tickCount > 10)
            {
                // 300 of the values 1 through 1000 exceed 700. In that case a new vehicle is
                // created at the old position, and _vehicle then refers to it before being moved.
                if (Utils.GetRandomItem(Enumerable.Range(1, 1000)) > 700)
                {
                    _vehicle = Create(_vehicle.Position);
                }

                // Targets the vehicle node nearest a point 200 units ahead of the player, with the
                // same jitter as Create.
                var closestVehicleNode = Scripts.GetClosestVehicleNode(Game.Player.Character.Position + Game.Player.Character.ForwardVector * 200f);
                var spawnLocation = closestVehicleNode.Item1;

                spawnLocation += new Vector3(Utils.GetRandomItem(Enumerable.Range(5, 15)), Utils.GetRandomItem(Enumerable.Range(5, 15)), 0f);
                spawnLocation -= new Vector3(Utils.GetRandomItem(Enumerable.Range(5, 15)), Utils.GetRandomItem(Enumerable.Range(5, 15)), 0f);

                _vehicle.Position = spawnLocation;
            }

            _exists = true;
            _tickCount++;
        }
    }
}
