using System.Windows.Controls;

namespace Common.WPF.Controls
{
	/// <summary>
	/// The grid MainWindow hosts its content in.
	/// </summary>
	public class TransitionGrid : Grid
	{
	}
}
