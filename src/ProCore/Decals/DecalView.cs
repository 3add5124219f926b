/*
 * Two decal view settings with fixed values, where Organizational is 0 and Atlas is 1.
 */
namespace ProCore.Decals
{
    public enum DecalView
    {
        Organizational = 0,
		Atlas = 1
    }
}
