using Adobe.Libraries.WebAPI.response;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Adobe.Libraries.WebAPI.apis.App
{
	public class AppGetCountry : Task<object>
	{
		public AppGetCountry( bool retryIfServerUnreachable = false, double retryDurationInSeconds = 2 * 60 )
			: base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
		{
			_request.Resource = APIResources.AppGetCountry;
			_request.Method = Method.GET;
		}
		
		/// <summary>
		/// Executes the task synchronously.
		/// </summary>
		/// <returns>country code</returns>
		public string ExecuteSync()
		{
			// The base call returns null when the task was aborted, which also gives an empty code.
			IRestResponse response = base.ExecuteSync();
			// Stays empty when the call fails or the status is not 200.
			string countryCode = "";

			if ( response != null && response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK )
			{
				ResponseParser parser = new ResponseParser();
				Dictionary<string, Object> jsonDictionary = parser.Parse( new StringReader( response.Content ), null );

				countryCode = jsonDictionary[ "countrycode" ] as string;
			}

			return countryCode;
		}
	}
}
