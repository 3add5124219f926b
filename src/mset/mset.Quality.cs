/*
 * Quality levels run from ultra at 0 down to low at 3, with custom at 4.
 */
namespace mset {

	public enum Quality {
		ultra,
		high, 
		medium, 
		low,
		custom,
	}


}
