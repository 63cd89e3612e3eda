namespace Results
{
	/// <summary>
	/// None is zero, so an unset ResultCode field reads as None. The licence outcomes 1..6 are
	/// the codes ErrorCatalog.ErrorMessages keeps a message for.
	/// </summary>
	public enum ResultCode
	{
		None=0,
		Invalid=1,
		UserMismatch=2,
		KeyMismatch=3,
		MachineMismatch=4,
		Expired=5,
		TrialExpired=6
	}
}
