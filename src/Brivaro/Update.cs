namespace Brivaro
{
	/// <summary>
	/// Created by MainForm; nothing calls a member of it.
	/// </summary>
	public class Update
	{
	}
}
