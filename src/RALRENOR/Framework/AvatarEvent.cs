/*
 * Avatar event codes counted up from NONE at 0; MAX_EVENTS is 7, the number of members before it.
 */
namespace RALRENOR.Framework
{
    public enum AvatarEvent
    {
        NONE = 0,
        INITIALIZING,
        GAME_TICK,
        DAMAGE,
        PICKUP,
        NPC_DAMAGE,
        NPC_PICKUP,
        MAX_EVENTS,
    }
}
