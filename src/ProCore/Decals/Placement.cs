/*
 * Two decal placement choices with fixed values, where Fixed is 0 and Random is 1.
 */
namespace ProCore.Decals
{
    public enum Placement
    {
        Fixed = 0,
        Random = 1
    }
}
