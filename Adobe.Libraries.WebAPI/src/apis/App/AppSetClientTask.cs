/*
 * Registers this client with the server by POSTing the running library's version, operating system
 * details, locale and user ID, then turns the JSON reply into an AppSetClientResponse. Parsing
 * happens on every completed 200 reply, even when no success handler is set, and the handler
 * receives the badges, score and client token.
 */
using Adobe.Libraries.WebAPI.response;
using Adobe.Libraries.WebModel;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;

namespace Adobe.Libraries.WebAPI.apis.App
{
	public class AppSetClientTask : Task<AppSetClientResponse>
	{
		public AppSetClientTask
		(
			string osName = "", 
			string osVersion = "",
			string dotNetVersion = "", 
			string architecture = "", 
			string fpVersion = "", 
			string manufacturer = "",
			string userid = "",
			bool retryIfServerUnreachable = false, 
			double retryDurationInSeconds = 2 * 60 
		)
			: base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
		{
			_request.Resource = APIResources.AppSetClient;
			_request.Method = Method.POST;

			// The client version comes from the executing assembly rather than from a parameter,
			// so it reflects this library's build.
			_request.AddParameter( "clientv", Assembly.GetExecutingAssembly().GetName().Version.ToString() );
			_request.AddParameter( "os", osName );
			_request.AddParameter( "osv", osVersion );
			_request.AddParameter( "netv", dotNetVersion );
			_request.AddParameter( "arch", architecture );
			_request.AddParameter( "fpv", fpVersion );
			_request.AddParameter( "locale", Adobe.Libraries.UI.Localization.Strings.Culture.Name );
			_request.AddParameter( "manuf", manufacturer );
			_request.AddParameter( "userid", userid );
		}

		protected override void OnComplete( IRestResponse response )
		{
			base.OnComplete( response );

			if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK )
			{
				ResponseParser parser = new ResponseParser();
				Dictionary<string, Object> jsonDictionary = parser.Parse( new StringReader( response.Content ), null );

				AppSetClientResponse retResponse = new AppSetClientResponse();

				retResponse.Badges = jsonDictionary[ "badges" ] as List<BadgeInfo>;
				// Score uses a direct cast, so the reply must hold a boxed int under score;
				// badges, by contrast, just becomes null if its value is not a List of BadgeInfo.
				retResponse.Score = (int)jsonDictionary[ "score" ];
				retResponse.ClientToken = (string)jsonDictionary[ "clientToken" ];

				if ( _successHandler != null )
				{
					_successHandler.Invoke( retResponse );
				}
			}
		}
	}
}
