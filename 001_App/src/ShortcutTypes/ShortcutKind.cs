using System.ComponentModel;

namespace ShortcutTypes
{
	/// <summary>
	/// The standard desktop icons; each Description is the name listed for the icon.
	/// </summary>
	public enum ShortcutKind
	{
		[Description("Computer")]
		Computer,
		[Description("User's Files")]
		UserFiles,
		[Description("Network")]
		Network,
		[Description("Recycle Bin")]
		RecycleBin,
		[Description("Control Panel")]
		ControlPanel
	}
}
