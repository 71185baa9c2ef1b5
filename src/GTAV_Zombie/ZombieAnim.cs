/*
 * Plays a zombie's list of animations on its ped as a task sequence. Update is polled: when none
 * of the listed animations is playing, it rebuilds and runs the sequence and returns true.
 */
namespace GTAV_Zombie {
    using GTA;
    using GTA.Native;
    using GTAV_Zombie.Structs;
    using NativeUI;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    public class ZombieAnim {

        private Ped _ped;
        private int _seqHandle;
        private bool _hasPlayed;
        private List<AnimationArgs> _animArgs;
        public List<AnimationArgs> Animations { get { return _animArgs; } }
        public bool HasPlayed { get { return _hasPlayed; } set { _hasPlayed = value; } }

        public ZombieAnim(Zombie zombie, List<AnimationArgs> args) {
            _ped = zombie.Ped;
            _animArgs = args;
        }

        public unsafe void StartAnimation() {
            Function.Call(Hash.TASK_PLAY_ANIM, 0, _animArgs.Last().animDict, _animArgs.Last().animName, 8f, 0, -1, 48, 0f, 0, 0, 0);
            int handle;
            // Task calls made between opening and closing the sequence, with ped 0, are recorded
            // into it rather than run at once.
            Function.Call(Hash.OPEN_SEQUENCE_TASK, &handle);

            _seqHandle = handle;
            foreach (AnimationArgs args in _animArgs) {
                if (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, args.animDict)) {
                    Function.Call(Hash.REQUEST_ANIM_DICT, args.animDict);
                }
                while (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, args.animDict)) GTA.Script.Wait(0);

                Function.Call(Hash.TASK_PLAY_ANIM, 0, args.animDict, args.animName, 8f, 0, -1, 48, 0f, 0, 0, 0);
            }
            Function.Call(Hash.CLOSE_SEQUENCE_TASK, handle);
            Function.Call(Hash.TASK_PERFORM_SEQUENCE, _ped.Handle, handle);

            // Clearing the handle after assigning it frees the sequence slot, while the ped keeps
            // performing the task.
            Function.Call(Hash.CLEAR_SEQUENCE_TASK, &handle);
            // Waits 100 ms before marking the animation as played.
            GTA.Script.Wait(100);
            HasPlayed = true;
        }

        public bool Update() {
            // An empty list never starts anything, so Update returns false.
            if (_animArgs.Count > 0) {
                if (!_animArgs.Any(x => Function.Call<bool>(Hash.IS_ENTITY_PLAYING_ANIM, _ped.Handle, x.animDict, x.animName, 3))) {
                    StartAnimation();
                    return true;
                }
            }
            return false;
        }

        public bool IsPlaying() {
            return _animArgs.Any(x => Function.Call<bool>(Hash.IS_ENTITY_PLAYING_ANIM, _ped.Handle, x.animDict, x.animName, 3));
        }
    }
}
