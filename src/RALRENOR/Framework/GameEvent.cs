/*
 * Game event codes counted up from NONE at 0. INITIALIZING_NEW_GAME is set to 9, which matches its
 * position, so MAX_EVENTS comes out as 10.
 */
namespace RALRENOR.Framework
{
    public enum GameEvent
    {
        NONE = 0,
        INITIALIZING,
        RUNNING,
        BEGIN_PAUSE,
        PAUSED,
        RESUME,
        QUIT_GAMEPLAY,
        LOADING,
        LOADING_COMPLETE,
        INITIALIZING_NEW_GAME = 9,
        MAX_EVENTS,
    }   
}
