/*
 * Plays the game's sound effects and its theme background music. playAudioPrefab first sends known
 * event names to dedicated AudioSources, picking theme variants from
 * Settings.getWheelNameInCurrentMode(). Any other name is looked up in a prefab array; the prefab
 * is instantiated only to read its clip, which then plays through this object's own AudioSource
 * before the instance is destroyed. The background methods start the Halloween or Christmas loop
 * and fade the game controller's backgroundMusic to zero with DOTween, and PlayBackgroundSound
 * also stops the other theme loops. PlaySoundsAndMusic switches all scene audio on or off through
 * AudioListener.
 */
using UnityEngine;
using DG.Tweening;

public class AudioManager : MonoBehaviour {

    public GameObject[] voicesSounds;
    public GameObject[] gameSounds;
    public AudioSource ballSpawnSound;
	public AudioSource ballDroppedSound;
    public AudioSource ballScoredSound;
    public AudioSource levelUpSound;
	public AudioSource levelUpSummertimeSound;
	public AudioSource levelUpBackschoolSound;
	public AudioSource levelUpHalloweenSound1;
	public AudioSource levelUpHalloweenSound2;
	public AudioSource levelUpHalloweenSound3;
	public AudioSource levelUpChristmasSound1;
    public AudioSource levelUpChristmasSound2;
    public AudioSource levelUpChristmasSound3;
	public AudioSource backgroundSound;
    public AudioSource backgroundSoundHalloween;
    public AudioSource backgroundSoundChristmas;
	public AudioSource gameOverSound;
	public GameObject gameController;

    /// <summary>
    /// Backing field for PlaySoundsAndMusic; only the setter touches AudioListener, so writing this
    /// field directly mutes nothing.
    /// </summary>
    private bool playSoundsAndMusic;
    /// <summary>
    /// True unpauses AudioListener and restores volume 1; false pauses it and sets volume 0, which
    /// silences every AudioSource in the scene, not just those on this object.
    /// </summary>
    public bool PlaySoundsAndMusic {
        set {
            playSoundsAndMusic = value;

            if (value) {

                AudioListener.pause = false;
                AudioListener.volume = 1f;

            } else {

                AudioListener.pause = true;
                AudioListener.volume = 0f;
            }
        }

        get {
            return playSoundsAndMusic;
        }
    }

    /// <summary>
    /// soundType is used only when soundName is not one of the five event names in the switch, and
    /// volume applies only to the PlayOneShot path, not to the dedicated sources.
    /// </summary>
    public void playAudioPrefab(string soundType, string soundName, float volume = 1f) {            
        switch (soundName) {            
            case "ball_scored": ballScoredSound.Play(); return;
            case "ball_spawn": ballSpawnSound.Play(); return;
            case "ball_dropped": ballDroppedSound.Play(); return;
            // Summertime, Backschool, Halloween and Christmas each have their own level-up sound;
            // any other wheel name falls through to levelUpSound.
            case "level_up": {
                if (Settings.getWheelNameInCurrentMode() == "Summertime") {
                    levelUpSummertimeSound.Play();
                    return;
                } else if (Settings.getWheelNameInCurrentMode() == "Backschool") {
                    levelUpBackschoolSound.Play();
                    return;
                } else if (Settings.getWheelNameInCurrentMode() == "Halloween") {
                    // Random.Range with int arguments excludes the maximum, so (1, 4) returns 1, 2
                    // or 3, one value for each case.
                    switch (Random.Range(1, 4)) {
                        case 1: levelUpHalloweenSound1.Play(); break;
                        case 2: levelUpHalloweenSound2.Play(); break;
                        case 3: levelUpHalloweenSound3.Play(); break;
                    }
                    return;
                }   else if (Settings.getWheelNameInCurrentMode() == "Christmas") {
                    switch (Random.Range(1, 4)) {
                        case 1: levelUpChristmasSound1.Play(); break;
                        case 2: levelUpChristmasSound2.Play(); break;
                        case 3: levelUpChristmasSound3.Play(); break;
                    }
                    return;
                }

                levelUpSound.Play();
                return;
            }
            case "game_over": gameOverSound.Play(); return;
        }    

        GameObject[] audio = null;

        // "ball" and "game" both read from gameSounds; only voices get a language prefix.
        if (soundType == "voice") {
            audio = voicesSounds;
            // Polish voice clips are stored under a "pl_" prefix, so with currentLangCode "PL" or
            // "pl" a request for "countdown" looks up "pl_countdown".
            if (Settings.currentLangCode.ToLower() == "pl") {
                soundName = "pl_" + soundName;
            }
        } else if (soundType == "ball") {
            audio = gameSounds;
        } else if (soundType == "game") {
            audio = gameSounds;
        }         

        // A result of -1 means no prefab has that name, and nothing plays.
        int soundIndex = SwirlyUtils.findInArrayByName(audio, soundName);

        if (soundIndex != -1) {
            // The clip keeps playing after the instance is destroyed because PlayOneShot runs it
            // on this object's AudioSource, not on the instance's.
            GameObject go = Instantiate<GameObject>(audio[soundIndex]);
            GetComponent<AudioSource>().PlayOneShot(go.GetComponent<AudioSource>().clip, volume);
            Destroy(go);
        }
    }

    /// <summary>
    /// Each theme loop starts only if it is not already playing, so repeated calls don't restart
    /// the music, and the other two loops are stopped first. Halloween and Christmas also fade
    /// backgroundMusic to 0 over 0.5 s on every call; Summertime does not, and any other wheel name
    /// changes nothing.
    /// </summary>
    public void PlayBackgroundSound() {

        if (Settings.getWheelNameInCurrentMode() == "Summertime") {
            if (!backgroundSound.isPlaying) {
                backgroundSoundHalloween.Stop();
                backgroundSoundChristmas.Stop();
                backgroundSound.Play();
            }
        } else if (Settings.getWheelNameInCurrentMode() == "Halloween") {
            gameController.GetComponent<GameControllerScript>().backgroundMusic.DOFade(0, 0.5f);

            if (!backgroundSoundHalloween.isPlaying) {
                backgroundSound.Stop();
                backgroundSoundChristmas.Stop();
                backgroundSoundHalloween.Play();
            }
        } else if (Settings.getWheelNameInCurrentMode() == "Christmas") {
            gameController.GetComponent<GameControllerScript>().backgroundMusic.DOFade(0, 0.5f);

            if (!backgroundSoundChristmas.isPlaying) {
                backgroundSound.Stop();
                backgroundSoundHalloween.Stop();
                backgroundSoundChristmas.Play();
            }
        }
    }

    public void StopBackgroundSound() {
        backgroundSound.Stop();
        backgroundSoundHalloween.Stop();
        backgroundSoundChristmas.Stop();
    }

    /// <summary>
    /// Unlike PlayBackgroundSound, this leaves the other loops running, so it can overlap
    /// backgroundSound or the Christmas loop.
    /// </summary>
    public void StartHalloweenSound() {
        gameController.GetComponent<GameControllerScript>().backgroundMusic.DOFade(0, 0.5f);

        if (!backgroundSoundHalloween.isPlaying) {
            backgroundSoundHalloween.Play();
        }
    }

    public void StopHalloweenSound() {
        backgroundSoundHalloween.Stop();
    }

    public void StartChristmasSound() {
        gameController.GetComponent<GameControllerScript>().backgroundMusic.DOFade(0, 0.5f);

        if (!backgroundSoundChristmas.isPlaying) {
            backgroundSoundChristmas.Play();
        }
    }

    public void StopChristmasSound() {
        backgroundSoundChristmas.Stop();
    }
}
