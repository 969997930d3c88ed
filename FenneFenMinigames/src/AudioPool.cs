using UnityEngine;

namespace FenneFen.Minigames {
 [RequireComponent(typeof(AudioSource))]
	public class AudioPool : MonoBehaviour
	{
    //this class helps avoiding having a common audiosource for every successive, identical sound
    //For each AudioSource sound instance you need to play, you need a different AudioSource
    //This class creates automatically identical AudioSources and alows to play a common sound in looped manner
    //It also debounces it to give a cleaner sound

    [SerializeField]
    private int NumberOfSources;
    [SerializeField]
    private int debounceTimeInMS;

    private AudioSource[] sources;
    private int lastUsedSource;
    private float debounceTimeInS;
    private float deltaSinceLastUsed;

		void Start()
		{
      debounceTimeInS = debounceTimeInMS / 1000f;

      AudioSource templateSource = GetComponent<AudioSource>();
      sources = new AudioSource[NumberOfSources];

      // Each AudioSource is an child object of this Component with all the necessary
      // parameters copied
      for (int idx = 0; idx < NumberOfSources; idx++ ) {
        // Each child source is created under this object and copies the settings of the template
        // source.
        AudioSource source = new GameObject(string.Format("Source{0}", idx)) {
          transform = {
            parent = this.transform
          }
        }.AddComponent<AudioSource>();
        sources[idx] = source;
        source.volume = templateSource.volume;
        source.pitch = templateSource.pitch;
        source.loop = templateSource.loop;
        source.playOnAwake = templateSource.playOnAwake;
        source.outputAudioMixerGroup = templateSource.outputAudioMixerGroup;
        source.clip = templateSource.clip;
      }
		}

    void Update() {
      deltaSinceLastUsed += Time.deltaTime;
    }

    public void PlaySound() {
      // A debounce of zero lets every call play; otherwise calls within the debounce window are
      // dropped.
      if (deltaSinceLastUsed > debounceTimeInS || debounceTimeInMS ==  0) {
        sources[lastUsedSource].Play();
        // Round robin over the sources, so up to NumberOfSources copies can overlap; zero sources
        // would throw here.
        lastUsedSource = (lastUsedSource + 1) % sources.Length;
        deltaSinceLastUsed = 0;
      }
    }
	}
}
