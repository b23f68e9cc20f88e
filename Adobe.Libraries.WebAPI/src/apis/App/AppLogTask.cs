/*
 * Sends a GET log call whose query carries the user ID plus every key and value of a caller's
 * dictionary, and reports success with a null payload.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;

namespace Adobe.Libraries.WebAPI.apis.App
{
	public class AppLogTask : Task<object>
	{
		public AppLogTask
		(
			Dictionary<string, string> dict, 
			string userid, 
			bool retryIfServerUnreachable = false, 
			double retryDurationInSeconds = 2 * 60 
		)
			: base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
		{
			_request.Resource = APIResources.AppLog;
			_request.Method = Method.GET;

			// An empty dictionary is rejected with an exception after the resource and method are
			// already set, and a null dictionary fails on Count, so callers must pass at least one
			// entry.
			if(dict.Count == 0 )
			{
				throw new Exception( "Dictionary cannot be empty." );
			}

			// Add any single parameters, the parameters within dictionary are
			// added in the loop below
			_request.AddParameter("userid", userid ?? "");


			foreach ( var keyValPair in dict )
			{
				// Null values are sent as empty strings, as the user ID is above.
				_request.AddParameter( keyValPair.Key, keyValPair.Value ?? "" );
			}
		}

		protected override void OnComplete( IRestResponse response )
		{
			base.OnComplete( response );

			if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
			{
				_successHandler.Invoke( null );
			}
		}
	}
}
