/*
 * Each value is a base-two exponent of the size in its name: _16 is 4 because 2^4 is 16, up to
 * _1024 at 10.
 */
namespace mset
{
	public enum TexSize
	{
		_16  = 4,
		_32  = 5,
		_64  = 6,
		_128 = 7,
		_256 = 8,
		_512 = 9,
		_1024= 10
	}
}
