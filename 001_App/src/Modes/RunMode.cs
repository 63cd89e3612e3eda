namespace Modes
{
	/// <summary>
	/// Normal is 1; Unknown is 0, the value an unset RunMode holds.
	/// </summary>
	public enum RunMode
	{
		Unknown=0,
		Normal=1
	}

}
