/*
 * Stand-in for the script host's API: the plain enumerations the program uses.
 */
namespace GTA
{
    public enum Relationship { Companion = 0, Respect = 1, Like = 2, Neutral = 3, Dislike = 4, Hate = 5 }
    public enum Weather { ExtraSunny, Clear, Clouds, Smog, Foggy, Overcast, Raining, ThunderStorm, Clearing, Neutral, Snowing, Blizzard, Snowlight, Christmas }
    /// <summary>
    /// Only four of the script host's many explosion types are kept here.
    /// </summary>
    public enum ExplosionType { Grenade = 0, Molotov1 = 3, Bullet = 18, Flare = 22 }
    public enum IntersectOptions { Everything = -1 }
    public enum VehicleSeat { None = -3, Any = -2, Driver = -1, Passenger = 0 }
    public enum BlipSprite { Standard = 1 }
    public enum Bone { SKEL_ROOT = 0, SKEL_L_Hand = 18905, SKEL_Head = 31086, SKEL_R_Hand = 57005 }
    public enum Control { Attack = 24, Aim = 25 }
}
