/*
 * Four corners numbered 0 to 3: top left, top right, bottom left and bottom right.
 */
namespace mset {

	public enum Corner {
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
	}

}
