using System.ComponentModel;

namespace Common.WPF
{
	/// <summary>
	/// Base of the view models: raises PropertyChanged by name.
	/// </summary>
	public class CommonViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
