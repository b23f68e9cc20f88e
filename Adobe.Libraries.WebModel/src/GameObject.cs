/*
 * Describes one game: its identifier, play and image addresses, titles, genre, description,
 * publisher details and a rating summary.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class GameObject
		{
		        public String Id {get;set;}
		        public String GameURL {get;set;}
		        public String IconURL {get;set;}
		        public String Title {get;set;}
		        public String Genre {get;set;}
		        public String LongTitle {get;set;}
		        public String Description {get;set;}
		        public String PublisherName {get;set;}
		        public String PublisherURL {get;set;}
		        public String PublisherDescription {get;set;}
		        public String PublisherIconURL {get;set;}
		        public String ScreenshotURL {get;set;}
		        /// <summary>
		        /// AverageRating is a double, while NumRatings counts the ratings as an int; both
		        /// read zero when unset.
		        /// </summary>
		        public double AverageRating {get;set;}
		        public int NumRatings {get;set;}
	}
	#pragma warning restore 1591

}
