/*
 * Two enums: the color encodings RGB8, RGBM8 and RGBE8, numbered 0 to 2, and the labels LDR and
 * HDR.
 */
namespace mset {

	public enum ColorMode {
		RGB8,
		RGBM8,
		RGBE8
	}

	public enum	ColorModeLabel {
		LDR,
		HDR		
	}

}
