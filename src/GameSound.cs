/*
 * Wraps one native game sound slot. The constructor reserves a sound ID, Play starts the named
 * sound from the named set at an entity under that ID, and Destroy stops the sound and hands the
 * ID back.
 */
using System.Windows.Forms;

using GTA;
using GTA.Math;
using GTA.Native;

public class GameSound {
    private string soundSet;
    private string sound;
    private int soundID;

    public string SoundSet {
        get { return soundSet; }
    }

    public string Sound {
        get { return sound; }
    }

    public int SoundID {
        get { return soundID; }
    }

    public GameSound (string sound, string soundSet) {
        this.sound = sound;
        this.soundSet = soundSet;
        // The ID is taken at construction, so each instance holds a slot until Destroy runs, even
        // if Play is never called.
        soundID = Function.Call<int> (Hash.GET_SOUND_ID);
    }

    public void Play (Entity ent) {
        Function.Call (Hash.PLAY_SOUND_FROM_ENTITY, soundID, sound, ent.Handle, soundSet, 0, 0);
    }

    public void Destroy () {
        Function.Call (Hash.STOP_SOUND, soundID);
        Function.Call (Hash.RELEASE_SOUND_ID, soundID);
    }
}
