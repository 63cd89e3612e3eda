/*
 * Unspecified is zero, the default; KB, MB, GB and TB run from 1 to 4.
 */
namespace Placement
{
	public enum Alignment
	{
		Unspecified=0,
		KB=1,
		MB=2,
		GB=3,
		TB=4
	}
}
