/*
 * Fires timed events from the music track's playback clock. Each Update compares the source's
 * current time with the next Trigger's time, publishes that trigger's activity through the static
 * OnAudioEvent once the time is reached, and then moves to the next trigger. After the last
 * trigger it waits for playback time to drop below the last sampled value, then resets every
 * trigger. Triggers must be in ascending time order.
 */
using System;
using UnityEngine;

[Serializable]
public class Trigger
{
    public AudioActivity activity;
    public float time;
    public bool done;
}

public class AudioEvents : MonoBehaviour
{
    public delegate void AudioEvent( AudioActivity activity );
    public static event AudioEvent OnAudioEvent;
    
    public Trigger[] events;
    
    private AudioSource _audioSource;
    private int _index;
    private float _sourceTime;
    private bool _complete;
    
    void Start()
    {
        _audioSource = Managers.Manager.Audio.MusicSource;
    }
    
    void Update()
    {
        if(_complete)
        {
            // A playback time below the last sampled one means the track wrapped or restarted,
            // e.g. 180.5 followed by 0.2.
            if(_sourceTime > _audioSource.time)
            {
                ResetEventList();
            }
            else
            {
                return;
            }
        }
        
        _sourceTime = _audioSource.time;
        
        // Only the current trigger is checked, so at most one fires per frame.
        if(_sourceTime.CompareTo(events[_index].time) >= 0)
        {
            PublishEvent(events[_index].activity);
            
            events[_index].done = true;
            
            // On the last index, _complete stops further checks, so the final trigger fires once
            // per playback.
            if(_index < events.Length - 1)
            {
                _index++;
            }
            else
            {
                _complete = true;
            }
        }
    }
    
    private void ResetEventList()
    {
        for(int i = 0; i < events.Length; i++)
        {
            events[i].done = false;
        }
        
        _complete = false;
        _index = 0;
    }
    
    private void PublishEvent(AudioActivity activity)
    {
        if( OnAudioEvent != null )
        {
            OnAudioEvent( activity );
        }
    }
}
