/*
 * Plays a zombie ped's list of animations as one native task sequence and restarts it when none is
 * running. StartAnimation loads each animation dictionary, blocking until it is loaded, queues
 * every clip into a sequence, hands the sequence to the ped and sets HasPlayed. Update and
 * IsPlaying poll IS_ENTITY_PLAYING_ANIM over the same list, and Update calls StartAnimation again
 * once all clips have stopped.
 */
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Native;
using ScriptBase.GameEntities;
using ScriptBase.Structs;

namespace ScriptBase
{
    public class ZombieAnim
    {
        private Ped _ped;
        private int _seqHandle;
        private bool _hasPlayed;
        private List<AnimationArgs> _animArgs;
        public List<AnimationArgs> Animations => _animArgs;

        public bool HasPlayed
        {
            get { return _hasPlayed; }
            set { _hasPlayed = value; }
        }

        public ZombieAnim(Zombie zombie, List<AnimationArgs> args)
        {
            _ped = zombie.Ped;
            _animArgs = args;
        }

        public unsafe void StartAnimation()
        {
            Function.Call(Hash.TASK_PLAY_ANIM, 0, _animArgs.Last().animDict, _animArgs.Last().animName, 8.0f, 0, -1, 48, 0, 0, 0, 0);
            int sequence;
            // The native writes the new sequence id through the pointer, which is why the method
            // is unsafe. Tasks issued with ped 0 until CLOSE_SEQUENCE_TASK are added to this
            // sequence in list order.
            Function.Call(Hash.OPEN_SEQUENCE_TASK, &sequence);
            _seqHandle = sequence;            

            foreach(AnimationArgs animArg in _animArgs)
            {
                if (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, animArg.animDict))
                    Function.Call(Hash.REQUEST_ANIM_DICT, animArg.animDict);
                while (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, animArg.animDict)) Script.Wait(0);
                Function.Call(Hash.TASK_PLAY_ANIM, 0, animArg.animDict, animArg.animName, 8.0f, 0, -1, 48, 0, 0, 0, 0);
            }
            
            Function.Call(Hash.CLOSE_SEQUENCE_TASK, _seqHandle);
            Function.Call(Hash.TASK_PERFORM_SEQUENCE, _ped.Handle, _seqHandle);
            // Releases the sequence handle once the ped has been given the task. Each call opens a
            // new sequence, so every restart frees its own.
            Function.Call(Hash.CLEAR_SEQUENCE_TASK, &sequence);
            Script.Wait(100);
            HasPlayed = true;
        }

        /// <summary>
        /// Returns true only when it restarted the sequence because no listed clip was playing. An
        /// empty list never starts anything and returns false.
        /// </summary>
        public bool Update()
        {
            if (_animArgs.Count > 0)
            {
                if (!_animArgs.Any(x => Function.Call<bool>(Hash.IS_ENTITY_PLAYING_ANIM, _ped.Handle, x.animDict, x.animName, 3)))
                {
                    StartAnimation();
                    return true;
                }
            }

            return false;

        }

        public bool IsPlaying()
        {
            return _animArgs.Any(x => Function.Call<bool>(Hash.IS_ENTITY_PLAYING_ANIM, _ped.Handle, x.animDict, x.animName, 3));
        }
    }
}
