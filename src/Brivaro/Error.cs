using System.Windows.Forms;

namespace Brivaro
{
	/// <summary>
	/// Reports errors and asks questions through message boxes.
	/// </summary>
	public class Error
	{
		public void setError(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			MessageBox.Show(text, caption, buttons, icon);
		}

		public DialogResult setQuestion(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(text, caption, buttons, icon);
		}
	}
}
