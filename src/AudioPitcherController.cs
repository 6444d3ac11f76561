/*
 * Sets the music source's pitch from the current level's position within its world, rising from
 * minPitch toward 1. ResetPitch restores normal pitch. DelayedSetup runs the calculation a tenth
 * of a second later.
 */
using Sirenix.OdinInspector;
using UnityEngine;


public class AudioPitcherController : SingletonSerialized<AudioPitcherController> {
    [EnableIf("useAudioPitcher")]
    public float minPitch = 0f;
    [DisplayAsString]
    public float currentPitch = 0f;
    public bool useAudioPitcher = true;

    public void DelayedSetup() {
        Invoke("Setup", 0.1f);
    }

    private void Setup() {
        if (useAudioPitcher) {
            float difference = 1 - minPitch;
            int relativeLevelNum = LevelManager.instance.CurrLevelNum - (LevelManager.instance.CurrWorldIndex*WorldData.levelsPerWorld);
            // E.g. minPitch 0.5 with ten levels per world and relative level 4 gives 0.5 +
            // (0.5/10)*4 = 0.7.
            currentPitch = minPitch + (difference/WorldData.levelsPerWorld) * relativeLevelNum;
            AudioSource source = AudioManager.instance.musicSource; 

            AudioManager.instance.ChangePitch(source, currentPitch, 0.01f);
        }
    }

    public void ResetPitch() {
        AudioSource source = AudioManager.instance.musicSource; 
        AudioManager.instance.ChangePitch(source, 1f, 0.01f);
    }
}
