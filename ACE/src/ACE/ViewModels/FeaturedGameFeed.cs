/*
 * Turns batches from the game feed into entries in the shared game catalogue. The constructor
 * subscribes FeedHandler to the base feed's DataAvailable event, so each batch arrives there after
 * StartFeed has set the genre and started the feed. FeedHandler first calls CleanForGetGamesFeed
 * on the GameCollection singleton and then merges each item into it. New games get their
 * descriptive fields copied, and every game gets any featured rank or popularity count the item
 * carries. When a session token exists, the discover panel's current genre collection is then told
 * to pick up the new featured and popular games.
 */
using System;
using System.Windows.Threading;
using System.Windows;

using ACE.Core;

namespace ACE.ViewModels
{
    public class FeaturedGameFeed : GameFeed
    {
        public FeaturedGameFeed()
        {
            // Each batch of items raised by the base feed is passed whole to FeedHandler.
            DataAvailable += new DataAvailableEventHandler<GameFeedItem>( ( feed ) =>
            {
                this.FeedHandler(feed);
            } );
        }

        // start feed
        public void StartFeed(string genre)
        {
            // Genre is assigned before Start is called.
            this.Genre = genre;
            this.Start(true);
        }

        // stop feed
        public void StopFeed()
        {
            this.Stop();
        }

        // process feed items
        protected virtual void FeedHandler(DataAvailableEventArgs<GameFeedItem> e)
        {
            // The catalogue is prepared once per batch, before any item is merged.
            GameCollection.Instance.CleanForGetGamesFeed();
            
            foreach( GameFeedItem item in e.DataItems )
            {
                bool exists = false;
                // GetOrAddGame reports through exists whether the id was already in the catalogue,
                // and that flag decides whether the fields below get copied.
                GameItem gameItem = GameCollection.Instance.GetOrAddGame( item.Game.Id, out exists );
           
                // The game's fields are copied only when the catalogue held no entry for this id
                // before.
                if( exists == false )
                {
                    gameItem.Title = item.Game.Title;
                    gameItem.LongTitle = item.Game.LongTitle;
                    gameItem.Url = item.Game.GameURL;
                    gameItem.Description = item.Game.Description;
                    gameItem.IconUrl = item.Game.IconURL;
                    gameItem.PublisherName = item.Game.PublisherName;
                    gameItem.PublisherUrl = item.Game.PublisherURL;
                    gameItem.PublisherDescription = item.Game.PublisherDescription;
                    gameItem.PublisherIconUrl = item.Game.PublisherIconURL;
                    gameItem.ScreenshotUrl = item.Game.ScreenshotURL;
                    gameItem.Genre = item.Game.Genre;
                }

                // Only a positive rank marks a game as featured, so a rank of 0 or below leaves
                // its featured state as it was.
                if( item.Featured != null && item.Featured.Rank > 0 )
                {
                    gameItem.SetFeatured( item.Featured.Rank, item.Featured.LandingURL );
                }

                // Popularity is applied whenever the item carries it, including for games that
                // were already in the catalogue.
                if( item.Popular != null )
                {
                     gameItem.SetPopular( item.Popular.Count );
                }
            }

            // Without a session token the catalogue is still updated, but the discover list is not
            // refreshed.
            if (SessionManager.Instance.Token != null)
            {
                ApplicationManager.Instance.DiscoverPanel.GetCurrentGenreCollection().AddNewFeaturedAndPopularToDiscoverGameList();
            }
        }

        /// <summary>
        /// Makes the title the correct length. It will cut off the game's title to 15 characters, and add "..." to the end.
        /// </summary>
        /// <param name="i_title">Title.</param>
        private string compressTitle (string i_title)
        {
            // Copies at most 15 characters, checking for the end of the title before the limit. A
            // 15-character title comes back unchanged, a 20-character title becomes its first 15
            // characters plus "..." (18 in all), and a null title skips the loop and returns just
            // "...".
            string compressedTitle = "";
            int index = 0;
            while (i_title != null) {
                if (index == i_title.Length)
                    return compressedTitle;
                else if (index == 15)
                    break;
                else
                    compressedTitle += i_title[index];
                index++;
            }
            return compressedTitle + "...";
        }

    }
}
