using RestSharp;

namespace Adobe.Libraries.WebAPI.apis.App
{
	public class AppUninstallTask : Task<object>
	{
		public AppUninstallTask
		(
			bool retryIfServerUnreachable = false, 
			double retryDurationInSeconds = 2 * 60
		)
			: base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
		{
			_request.Resource = APIResources.AppUninstall;
			_request.Method = Method.POST;
        }

		/// <summary>
		/// Executes the task synchronously.
		/// We don't need a result or handle the responses here since
		/// we are about to quit.
		/// </summary>
		public void ExecuteSync()
		{
			base.ExecuteSync();
        }
    }
}
