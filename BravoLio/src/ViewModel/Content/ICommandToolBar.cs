using BravoLio.Bridge.Interfaces;

namespace BravoLio.ViewModel.Content {
	/// <summary>
	/// So the set button view knows about the view it will be queuing to the testservice
	/// </summary>
	public interface ICommandToolBar  {
		/// <summary>
		/// Settable, so implementers must allow the command tool view link to change.
		/// </summary>
		CommandToolViewModel Parent {
			get;
			set;
		}

		bool IsResponseExpected {
			get;
			set;
		}

		bool IsCommandInDecimal {
			get;
			set;
		}
	}
}
