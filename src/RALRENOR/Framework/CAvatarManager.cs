/*
 * Keeps a table of avatar event listeners, with one multicast delegate per AvatarEvent value, and
 * relays game manager events into it. The game's INITIALIZING event fires the avatar INITIALIZING
 * listeners, and each RUNNING event fires GAME_TICK. Registering a player replaces the avatar
 * list. On destroy, the avatars' handlers are cleaned up and the game manager subscriptions are
 * removed. Awake creates the table, so any Subscribe call must come after it.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CAvatarManager : MonoBehaviour
    {
        public delegate void OnAvatarEvent(AvatarEventData avatarEvent);

        private OnAvatarEvent[] m_Handlers;
        public CAvatar[] m_PlayerCharacters;

        private void Awake()
        {
            // One slot per avatar event; a value of MAX_EVENTS or more would overflow the array.
            m_Handlers = new OnAvatarEvent[(int)AvatarEvent.MAX_EVENTS];
            Subscribe(AvatarEvent.INITIALIZING, HandlerDefault_Initalize);

            // These subscriptions index into the game manager's handler table, which CGameManager
            // builds in its own Awake.
            CGameManager gameManager = CRequired.Lookup<CGameManager>();
            gameManager.Subscribe(GameEvent.INITIALIZING, Handler_GameManagerInit);
            gameManager.Subscribe(GameEvent.RUNNING, Handler_GameManagerRunning);
        }

        public void RegisterPlayer(CAvatar avatar)
        {
            // Replaces the whole array, so only the most recently registered avatar is kept.
            m_PlayerCharacters = new CAvatar[] { avatar };
        }

        private void HandlerDefault_Initalize(AvatarEventData eventData)
        {
            //not doing anything yet
        }

        private void OnDestroy()
        {
            if (m_PlayerCharacters != null)
            {
                for (int i = 0; i < m_PlayerCharacters.Length; i++)
                    m_PlayerCharacters[i].Handlers_Cleanup();
            }

            if (CServices.Instance.gameManager)
            {
                CServices.Instance.gameManager.Unsubscribe(GameEvent.INITIALIZING, Handler_GameManagerInit);
                CServices.Instance.gameManager.Unsubscribe(GameEvent.RUNNING, Handler_GameManagerRunning);
            }
        }

        private bool HasHandler(AvatarEvent eventId)
        {
            return m_Handlers[(int)eventId] != null;
        }

        /// <summary>
        /// The overload without data, used for relayed game events. It logs a warning when nothing
        /// listens, while the overload that takes data returns false silently.
        /// </summary>
        private bool FireHandlers(AvatarEvent eventId)
        {
            if (HasHandler(eventId))
            {
                m_Handlers[(int)eventId](null);
                return true;
            }
            Debug.LogWarning("CAvatarManager::FireHandlers -> NO SUBSCRIBERS");
            return false;
        }

        private bool FireHandlers(AvatarEvent eventId, AvatarEventData eventData)
        {
            if (HasHandler(eventId))
            {
                m_Handlers[(int)eventId](eventData);
                return true;
            }
            return false;
        }

        private void Handler_GameManagerInit(GameEventData eventData)
        {
            //fire additional/custom handlers
            FireHandlers(AvatarEvent.INITIALIZING);
        }

        private void Handler_GameManagerRunning(GameEventData eventData)
        {
            //fire additional/custom handlers
            FireHandlers(AvatarEvent.GAME_TICK);
        }

        public void AvatarDamage()
        {
            Debug.Log("PLAYER HIT");
            // DAMAGE listeners receive an AvatarEventData built with 25. With no DAMAGE
            // subscribers, the log line is the only effect.
            FireHandlers(AvatarEvent.DAMAGE, new AvatarEventData(25));
        }

        #region EventHandling
        public void Subscribe(AvatarEvent eventId, OnAvatarEvent listener)
        {
            // Delegate += appends, so subscribing the same method twice makes it run twice per
            // fire, and each -= removes one instance.
            m_Handlers[(int)eventId] += listener;
        }

        public void Unsubscribe(AvatarEvent eventId, OnAvatarEvent listener)
        {
            m_Handlers[(int)eventId] -= listener;
        }
        #endregion

        public Transform GetPlayer()
        {
            // Returns null instead of throwing when no avatar is registered or the first slot is
            // empty.
            if (m_PlayerCharacters == null || m_PlayerCharacters.Length == 0 || m_PlayerCharacters[0] == null) return null;
            return m_PlayerCharacters[0].transform;
        }

        public CAvatar GetPlayerAvatar()
        {
            return m_PlayerCharacters[0];
        }
    }
}
