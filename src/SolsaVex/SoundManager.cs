/*
 * Keeps one sound player alive across scenes with two AudioSources, a looping one for BGM and one
 * for one-shot SE. PlayBGM links the volume settings to the BGM source, so later BGM volume
 * changes reach the playing track, while the SE volume is read at each PlaySE.
 */
using UnityEngine;

namespace SolsaVex {
    /// <summary>
    /// Volumes from 0 to 1. Setting BGM changes the playing BGM at once.
    /// </summary>
    [System.Serializable]
    public class SoundVolume {
        internal AudioSource bgmSource;
        private float bgm = 1f;

        public SoundVolume() {
            SE = 1f;
        }

        public float BGM {
            get { return bgm; }
            set {
                bgm = value;
                if(bgmSource != null)
                    bgmSource.volume = value;
            }
        }

        public float SE { get; set; }
    }

    /// <summary>
    /// BGM 0 title, 1 battle. SE 0 select and lock-on, 1 missile launch, 2 enemy explosion,
    /// 3 jet explosion, 4 enemy fire.
    /// </summary>
    public class SoundManager : SingletonBehaviour<SoundManager> {
        public AudioClip[] bgmList;
        public AudioClip[] seList;
        public SoundVolume volume = new SoundVolume();

        private AudioSource bgmSource;
        private AudioSource seSource;

        private void Awake() {
            if(this != SingletonBehaviour<SoundManager>.Instance) {
                // Removes only this component, not its GameObject, and returns before any
                // AudioSource is added.
                Destroy(this);
                return;
            }
            DontDestroyOnLoad(gameObject);

            bgmSource = gameObject.AddComponent<AudioSource>();
            bgmSource.loop = true;
            seSource = gameObject.AddComponent<AudioSource>();
        }

        public void PlayBGM(int index) {
            bgmSource.Stop();
            bgmSource.clip = bgmList[index];
            // Linked on first play; before that, setting BGM only stores the value, which the next
            // line applies.
            volume.bgmSource = bgmSource;
            bgmSource.volume = volume.BGM;
            bgmSource.Play();
        }

        public void PlaySE(int index) {
            // An index outside the list throws, e.g. 5 with the five SE clips.
            seSource.PlayOneShot(seList[index], volume.SE);
        }
    }
}
