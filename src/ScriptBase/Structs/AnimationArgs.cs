/*
 * Pairs an animation dictionary with an animation name, both null by default.
 */
namespace ScriptBase.Structs
{
    public struct AnimationArgs
    {
        public string animDict;
        public string animName;
    }

}
