/*
 * Plays an array of clips one after another through a single AudioSource. PlaySequence stops
 * anything that is playing and starts the first clip. Update then polls each frame, reporting
 * playback time while a clip plays. Once a clip stops, it raises OnClipComplete and moves on,
 * until OnSequenceComplete fires after the last clip. The startedPlayingClip flag tells Update
 * that a clip was started by this class and has not yet finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using PRIVIVEX.Events;


namespace PRIVIVEX.Utils
{
  public class AudioSequencer : MonoBehaviour
  { 
    public UnityEventFloat OnPlaybackUpdate;

    public UnityEvent OnSequenceComplete;
    public UnityEvent OnSequenceStart;

    public UnityEventAudioClip OnClipComplete;
    public UnityEventAudioClip OnClipStart;

    public AudioSource audioSource;

    [HideInInspector]
    public AudioClip currentClip;

    [HideInInspector]
    public AudioClip[] currentSequence;

    [HideInInspector]
    public int currentIndex;

    [HideInInspector]
    public bool startedPlayingClip;

    bool _isPlaying;
    public bool isPlaying {
      get
      {
        return _isPlaying;
      }
    }

    public void StopSequence()
    {
      StopCurrentClip ();
      currentIndex = 0;
      currentSequence = null;
      _isPlaying = false;
    }

    public void PlaySequence(AudioClip clip)
    {
      PlaySequence (new AudioClip[]{ clip});
    }

    public void PlaySequence(AudioClip[] newSequence)
    {
      // Fires before the previous sequence is stopped, so listeners run while the old clip may
      // still be playing.
      if (OnSequenceStart != null)
        OnSequenceStart.Invoke ();
      
      StopSequence ();

      currentSequence = newSequence;
      _isPlaying = true;
      PlayCurrentClip ();
    }

    public void Cleanup()
    {
      StopSequence ();
      OnPlaybackUpdate.RemoveAllListeners ();

      OnSequenceComplete.RemoveAllListeners ();

      OnSequenceStart.RemoveAllListeners ();

      OnClipComplete.RemoveAllListeners ();

      OnClipStart.RemoveAllListeners ();
    }

    private void Update()
    {
      if (startedPlayingClip && audioSource.clip != null)
      {
        if (!audioSource.isPlaying) 
        {
          if (OnClipComplete != null)
            OnClipComplete.Invoke (audioSource.clip);
          
          NextClipInSequence ();
        }
        else 
        {
          // Position in seconds is samples played divided by sample rate; e.g. 88200 samples at
          // 44100 Hz reports 2.0.
          if (OnPlaybackUpdate != null)
            OnPlaybackUpdate.Invoke (audioSource.timeSamples / (float)audioSource.clip.frequency);
        }

      }
    }


    void PlayCurrentClip()
    {
      StopCurrentClip ();

      // The sequence must hold at least one element. A null entry is skipped by moving straight to
      // the next one, so an all-null array completes at once.
      currentClip = currentSequence [currentIndex];

      if(currentClip == null)
      {
        NextClipInSequence ();
        return;
      }

      audioSource.clip = currentClip;

      audioSource.Play ();

      startedPlayingClip = true;

      if (OnClipStart != null)
        OnClipStart.Invoke (audioSource.clip);
    }

    void StopCurrentClip()
    {
      // Cleared first so Update does not read a manual stop as a finished clip and advance the
      // sequence.
      startedPlayingClip = false;

      if (audioSource.clip != null)
      {
        if (audioSource.isPlaying)
          audioSource.Stop ();

        audioSource.clip = null;
      }

      if (currentClip != null) {
        currentClip = null;
      }
    }

    void NextClipInSequence()
    {
      StopCurrentClip ();

      if (++currentIndex < currentSequence.Length) {
        PlayCurrentClip ();
      } else {
        if (OnSequenceComplete != null) {
          OnSequenceComplete.Invoke ();
        }
        _isPlaying = false;
      }
    }


  }

}
