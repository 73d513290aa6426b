/*
 * Plays the background music, the sound effects and voice lines from four banks chosen by
 * choosingNum. Start sets a first-run level, applies it and starts a random music clip. Each
 * effect method plays a fixed Sound slot and may add a voice from the chosen bank. Within a bank,
 * slot 0 belongs to Play1000m, 1 to down, 2 and 3 to fail, and 4 and 5 to up. ChangeSoundVolume
 * and MuteAllSound walk every source.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public static SoundManager instance;
    public AudioSource Bgm;
    public AudioClip[] SoundBGM;
    public AudioSource[] Sound;

    int randomNum;
    /// <summary>
    /// Chance out of 100 of a voice line: Random.Range(0, 100) yields 0 to 99 and the test is poss
    /// &gt;= value, so 26 of the 100 values pass.
    /// </summary>
    const int poss=25;
    public AudioSource[] Boy;
    public AudioSource[] Girl;
    public AudioSource[] Man;
    public AudioSource[] Woman;
    const float maxVolumaLoop = 0.1f;
    public int choosingNum;
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // First run defaults to 1, full volume.
        if (!PlayerPrefs.HasKey("ALLSound"))
            PlayerPrefs.SetFloat("ALLSound", 1);
        instance.ChangeSoundVolume();
        // The integer Random.Range excludes its maximum, so any clip in SoundBGM, and only those,
        // can be picked.
        Bgm.clip = SoundBGM[Random.Range(0, SoundBGM.Length)];
        Bgm.Play();
    }

    public void PlayUpSound()
    {
        Sound[0].Play();
        if (!Boy[0].isPlaying && !Girl[0].isPlaying && !Man[0].isPlaying && !Woman[0].isPlaying)
        {
            randomNum = Random.Range(0, 100);
            if (poss>= randomNum)
            {
                // A second roll splits slots 4 and 5 about evenly (below 50 gives 4).
                randomNum = Random.Range(0, 100);
                // choosingNum 1, 7 and 11 use Girl; 2, 10 and 12 use Man; 4 and 9 use Woman; every
                // other value, including 0, falls to Boy. Each voice method repeats this mapping.
                if (choosingNum == 1 || choosingNum == 7 || choosingNum == 11)
                {
                    if (randomNum < 50)
                        Girl[4].Play();
                    else
                        Girl[5].Play();
                }
                else if (choosingNum == 2 || choosingNum == 10 || choosingNum == 12)
                {
                    if (randomNum < 50)
                        Man[4].Play();
                    else
                        Man[5].Play();
                }
                else if (choosingNum == 4 || choosingNum == 9)
                {
                    if (randomNum < 50)
                        Woman[4].Play();
                    else
                        Woman[5].Play();
                }
                else
                {
                    if (randomNum < 50)
                        Boy[4].Play();
                    else
                        Boy[5].Play();
                }
            }
        }
    }

    /// <summary>
    /// Same gate and 26-in-100 roll as PlayUpSound, but it always uses slot 1.
    /// </summary>
    public void PlayDownSound()
    {
        Sound[1].Play();
        // No new line starts while a milestone line (index 0) plays.
        if (!Boy[0].isPlaying && !Girl[0].isPlaying && !Man[0].isPlaying && !Woman[0].isPlaying)
        {
            randomNum = Random.Range(0, 100);
            if (poss >= randomNum)
            {
                if (choosingNum == 1 || choosingNum == 7 || choosingNum == 11)
                {
                    Girl[1].Play();
                }
                else if (choosingNum == 2 || choosingNum == 10 || choosingNum == 12)
                {
                    Man[1].Play();
                }
                else if (choosingNum == 4 || choosingNum == 9)
                {
                    Woman[1].Play();
                }
                else
                    Boy[1].Play();
            }
        }
    }


    /// <summary>
    /// Stops every effect, including the loop in Sound[3], then plays the fail effect and always a
    /// fail voice, slot 2 or 3 on an even roll. There is no chance gate and no check for a voice
    /// already playing.
    /// </summary>
    public void PlayFailSound()
    {
        StopAllSoundEffect();
        Sound[2].Play();
        
        randomNum = Random.Range(0, 100);

        randomNum = Random.Range(0, 100);
        if (choosingNum == 1 || choosingNum == 7 || choosingNum == 11)
        {
            if (randomNum < 50)
                Girl[2].Play();
            else
                Girl[3].Play();
        }
        else if (choosingNum == 2 || choosingNum == 10 || choosingNum == 12)
        {
            if (randomNum < 50)
                Man[2].Play();
            else
                Man[3].Play();
        }
        else if (choosingNum == 4 || choosingNum == 9)
        {
            if (randomNum < 50)
                Woman[2].Play();
            else
                Woman[3].Play();
        }
        else
        {
            if (randomNum < 50)
                Boy[2].Play();
            else
                Boy[3].Play();
        }
    }

    /// <summary>
    /// Sound[3] is the slot that ChangeSoundVolume scales to a tenth of the level.
    /// </summary>
    public void PlayLoopSound(bool status)
    {
        if (status)
        {
            Sound[3].Play();
        }
        else
        {
            Sound[3].Stop();
        }
    }

    /// <summary>
    /// Plays slot 0 only while GameController's gamePlay[3] is true and the chosen bank's slots 1,
    /// 4 and 5 are silent; slots 2 and 3 and the other banks are not checked.
    /// </summary>
    public void Play1000m()
    {
        if (GameController.instance.gamePlay[3])
        {
            if (choosingNum == 1 || choosingNum == 7 || choosingNum == 11)
            {
                if(!Girl[1].isPlaying && !Girl[4].isPlaying && !Girl[5].isPlaying)
                    Girl[0].Play();
            }
            else if (choosingNum == 2 || choosingNum == 10 || choosingNum == 12)
            {
                if (!Man[1].isPlaying && !Man[4].isPlaying && !Man[5].isPlaying)
                    Man[0].Play();
            }
            else if (choosingNum == 4 || choosingNum == 9)
            {
                if (!Woman[1].isPlaying && !Woman[4].isPlaying && !Woman[5].isPlaying)
                    Woman[0].Play();
            }
            else
            {
                if (!Boy[1].isPlaying && !Boy[4].isPlaying && !Boy[5].isPlaying)
                    Boy[0].Play();
            }
        }
    }

    public void StopAllSoundEffect()
    {
        for (int x = 0; x < Sound.Length; x++)
        {
            Sound[x].Stop();

        }
    }

    /// <summary>
    /// Girl, Man and Woman are indexed up to Boy.Length, so each must be at least as long as Boy,
    /// or an IndexOutOfRangeException is thrown. ChangeSoundVolume has the same requirement.
    /// </summary>
    public void MuteAllSound(bool status)
    {
        Bgm.mute = status;
        for (int x = 0; x < Sound.Length; x++)
        {
            Sound[x].mute = status;
        }
        for(int x=0;x<Boy.Length;x++)
        {
            Boy[x].mute = status;
            Girl[x].mute = status;
            Man[x].mute = status;
            Woman[x].mute = status;
        }
    }

    /// <summary>
    /// Every source gets the stored level directly, except Sound[3], which is overwritten with
    /// level * 0.1: at a level of 0.8 the loop plays at 0.08.
    /// </summary>
    public void ChangeSoundVolume()
    {
        Bgm.volume = PlayerPrefs.GetFloat("ALLSound");
        for (int x = 0; x < Sound.Length; x++)
        {
            Sound[x].volume = PlayerPrefs.GetFloat("ALLSound");
            if (x == 3)
            {
                Sound[x].volume = PlayerPrefs.GetFloat("ALLSound") * maxVolumaLoop;
            }
        }
        for (int x = 0; x < Boy.Length; x++)
        {
            Boy[x].volume = PlayerPrefs.GetFloat("ALLSound");
            Girl[x].volume = PlayerPrefs.GetFloat("ALLSound");
            Man[x].volume = PlayerPrefs.GetFloat("ALLSound");
            Woman[x].volume = PlayerPrefs.GetFloat("ALLSound");
        }
    }
}
