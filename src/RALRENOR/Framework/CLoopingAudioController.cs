/*
 * Turns the EventSounds component on this object or its children off and on, driven by two shared
 * boolean properties. Pause true disables it and pause false re-enables it. Level completed true
 * disables it, and a false value is ignored. Handlers are subscribed in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using RALRENOR.App;

namespace RALRENOR.Framework
{
  public class CLoopingAudioController : MonoBehaviour
  {
		#region private members

    private EventSounds m_pEventSounds;

    #endregion


		#region public Members
    public CPropertyBool m_PausePropertyRef;
    public CPropertyBool m_CompletedLevelPropertyRef;
    #endregion


    public CLoopingAudioController()
    {
    }

    private void Start()
    {
      // Looked up once; if none is found, both handlers do nothing.
      m_pEventSounds = GetComponentInChildren<EventSounds>();

      if (m_PausePropertyRef != null)
      {
        m_PausePropertyRef.Subscribe(PausedHandlder);
      }

      if ( m_CompletedLevelPropertyRef != null )
      {
        m_CompletedLevelPropertyRef.Subscribe(LevelCompletedHandlder);
      }

    }

    void OnDestroy()
    {
      if ( m_PausePropertyRef != null)
      {
        m_PausePropertyRef.Unsubscribe(PausedHandlder);
      }

      if ( m_CompletedLevelPropertyRef != null )
      {
        m_CompletedLevelPropertyRef.Unsubscribe(LevelCompletedHandlder);
      }
    }

    private void Update()
    {
    }

    void PausedHandlder(CProperty<bool> pProp)
    {
      if (m_pEventSounds != null)
      {
        if (pProp.Value == true)
        {
          m_pEventSounds.enabled = false;
              
        }
        else
        {
          m_pEventSounds.enabled = true;
        }
      }
    }

    void LevelCompletedHandlder(CProperty<bool> pProp)
    {
      // Only the pause handler turns the component back on, so a later unpause re-enables it after
      // completion.
      if (m_pEventSounds != null && pProp.Value == true)
      {
        m_pEventSounds.enabled = false;
      }
    }
  }
}
