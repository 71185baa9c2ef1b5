/*
 * Plays a list of game music event names in turn through native calls, preparing each event before
 * triggering it. Step either jumps to a given index or plays the current entry and then advances,
 * wrapping round to the start.
 */
using GTA;
using GTA.Native;
using System;
using System.Linq;

namespace ScriptBase.GameManagement
{
    public class MusicController
    {
        int _currentIndex;
        System.Collections.Generic.List<string> _soundAssets;

        public MusicController(System.Collections.Generic.List<string> soundAssets)
        {
            _soundAssets = soundAssets;
            _currentIndex = 0;
        }

        public MusicController() : this(new System.Collections.Generic.List<string>())
        {
        }

        public void AddItem(string soundAsset)
        {
            _soundAssets.Add(soundAsset);
        }

        public void AddRange(System.Collections.Generic.List<string> soundAssets)
        {
            _soundAssets.AddRange(soundAssets);
        }

        /// <summary>
        /// An index of 0 means "play next". For example, with three assets and _currentIndex at 2,
        /// the third asset plays and the index wraps to 0. An index at or past Count, or an empty
        /// list, plays nothing.
        /// </summary>
        public void Step(int soundIndex = 0)
        {
            if (soundIndex < _soundAssets.Count)
            {
                // A jump plays that index and advances past it. After Step(2), a following Step()
                // plays index 3.
                if (soundIndex > 0)
                {
                    TriggerMusicEvent(_soundAssets[soundIndex]);
                    _currentIndex = (soundIndex + 1) % _soundAssets.Count;
                }
                else
                {
                    TriggerMusicEvent(_soundAssets[_currentIndex]);
                    _currentIndex++;
                    _currentIndex %= _soundAssets.Count;
                }
            }
        }

        private bool TriggerMusicEvent(string soundAsset)
        {
            Function.Call(Hash.PREPARE_MUSIC_EVENT, soundAsset);
             return Function.Call<bool>(Hash.TRIGGER_MUSIC_EVENT, soundAsset);
        }
    }

}
