/*
 * None is zero and AutoRun is 3; values 1 and 2 are unnamed.
 */
namespace Startup2
{
	public enum StartupMode
	{
		None = 0,
		AutoRun = 3
	}
}
