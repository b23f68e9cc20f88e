using System.Windows;

namespace Adobe.Libraries.UI.Framework
{
	public abstract class Bootstrapper
	{
		/// <summary>
		/// Sub-classed with the setup of the application.
		/// </summary>
		public abstract void Initialize();

		/// <summary>
		/// Sub-classed with the creation of the main window.
		/// </summary>
		/// <returns>The create main view.</returns>
		public abstract DependencyObject CreateMainView();

		/// <summary>
		/// Create the main window and run the app.
		/// 
		/// Meant to be called by App() app class, see:
		/// 
		///          this.Startup += delegate{ CreatureBootstrapper.Run(); };
		/// </summary>
		public void Run()
		{
			// Setup runs before the view is created, so the view can rely on what it prepares.
			Initialize();

			Window shell = CreateMainView() as Window;

			// A view that is not a Window is created but never becomes the main window.
			if (shell != null) 
			{
				Application.Current.MainWindow = shell;
			}
		}
	}
}
