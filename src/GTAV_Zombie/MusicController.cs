using System;
using System.Collections.Generic;

namespace GTAV_Zombie {
    /// <summary>
    /// A controller class for background music
    /// </summary>
    public class MusicController {
        private int _currentIndex;
        private List<String> _soundAssets;

        /// <summary>
        /// Constructs a new <c>MusicController</c> instance
        /// </summary>
        public MusicController(List<String> soundAssets) {
            _soundAssets = soundAssets;
            _currentIndex = 0;
        }
        /// <summary>
        /// Constructs a new <c>MusicController</c> instance
        /// </summary>
        public MusicController() : this(new List<String>()){ }

        /// <summary>
        /// Adds a new sound asset to the controller
        /// </summary>
        public void AddItem(String soundAsset) {
            _soundAssets.Add(soundAsset);
        }

        /// <summary>
        /// Adds a range of sound assets to the controller
        /// </summary>
        public void AddRange(List<String> soundAssets) {
            _soundAssets.AddRange(soundAssets);
        }

        /// <summary>
        /// Plays the sound asset at <c>soundIndex</c>, or the next one in sequence if no index is given
        /// </summary>
        /// <param name="soundIndex"></param>
        public void Step(Int32 soundIndex = 0) {
            // Return if index is out of bounds
            if (soundIndex >= _soundAssets.Count) return;

            if (soundIndex > 0) {
                TriggerMusicEvent(_soundAssets[soundIndex]);
                _currentIndex = (soundIndex + 1) % _soundAssets.Count;
            }
            else {
                TriggerMusicEvent(_soundAssets[_currentIndex]);
                _currentIndex++;
                _currentIndex %= _soundAssets.Count;
            }
        }

        private bool TriggerMusicEvent(String soundAsset) {
            GTA.Native.Function.Call(GTA.Native.Hash.PREPARE_MUSIC_EVENT, soundAsset);

            return GTA.Native.Function.Call<bool>(GTA.Native.Hash.TRIGGER_MUSIC_EVENT, soundAsset);
        }
    }
}
