/*
 * Plays a spawned sound-event object's start or disable sounds, driven by a shared boolean
 * property. Awake subscribes PlayMusic and calls it once, so the current value takes effect at
 * once. OnDestroy unsubscribes and destroys the spawned object.
 */
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
  public class CAudioEventComponent : MonoBehaviour
  {
    public GameObject   m_AudioEventPrefab;
    public GameObject   m_AudioEventInst;
    public CPropertyBool m_AudioEnabled;

    EventSounds[]   _sounds;

    public CAudioEventComponent ()
    {
    }

    void Awake()
    {
      if (m_AudioEnabled != null)
      {
        m_AudioEnabled.Subscribe(PlayMusic);
        PlayMusic(m_AudioEnabled);
      }
    }

    void PlayMusic(CProperty<bool> prop)
    {
      // An instance assigned in the inspector is used as it is. Otherwise one is spawned on the
      // first true value, and a false value before that does nothing.
      if (m_AudioEventInst == null)
      {
        if ( prop.Value == false )
          return;          
        m_AudioEventInst = Instantiate(m_AudioEventPrefab, Vector3.zero, Quaternion.identity) as GameObject;
      }

      if (_sounds == null)
      {
        // Cached on first use, so components added to the instance later are not seen.
        _sounds = m_AudioEventInst.GetComponents<EventSounds>();
      }

      // Start Sounds
      for( int i=0; i < _sounds.Length; i++ )
      {
        if (prop.Value == true )
        {
          if (_sounds[i].useStartSound == true)
            _sounds[i].PlaySounds(_sounds[i].startSound, EventSounds.EventType.OnStart);
        }
        else // mute sounds
        {
          if( _sounds[i].useDisableSound == true )
            _sounds[i].PlaySounds(_sounds[i].disableSound, EventSounds.EventType.OnDisable);
        }
      }
    }
    
    void OnDestroy()
    {
      if ( m_AudioEnabled != null )
      {
        m_AudioEnabled.Unsubscribe(PlayMusic);
      }      

      if (m_AudioEventInst)
      {
        Destroy(m_AudioEventInst);
        m_AudioEventInst = null;
      }
    }
  }
}
