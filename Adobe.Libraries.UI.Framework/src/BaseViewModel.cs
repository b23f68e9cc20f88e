using System.ComponentModel;

namespace Adobe.Libraries.UI.Framework
{
	/// <summary>
	/// This is a simple MVVM base class to handle the change notification to the view.
	/// 
	/// Change properties on the child using the pattern:
	/// 
	/// 		public void SetDataItemOnController(AProject item)
	/// 		{
	/// 			... some initialize. Don't forget to Notify after property changes.
	/// 
	/// 			Notify("SelectedProject", "DataFolders", "HasData", "HasNoData");
	/// 		}
	/// 
	/// </summary>
	public abstract class BaseViewModel : INotifyPropertyChanged
	{
		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void Notify(params string[] properties)
		{
			// With no properties or no subscribers nothing is raised, so calling this before any
			// view binds is harmless.
			if (properties != null && PropertyChanged != null) 
			{
				// One event per name, in the order given, all with this view model as sender.
				foreach (string property in properties)
					PropertyChanged (this, new PropertyChangedEventArgs (property));
			}
		}
		#endregion
	}
}
