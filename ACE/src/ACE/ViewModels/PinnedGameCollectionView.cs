//-------------------------------------------------------------------------------
//INCLUDE FILES
//-------------------------------------------------------------------------------
using System;
using System.Windows.Data;

namespace ACE.ViewModels
{
    /// <summary>
    /// A view over PinnedGames that shows only the games whose title contains the current filter
    /// text, ignoring case. Sorting and filtering are offered, but grouping is not.
    /// </summary>
    public class PinnedGameCollectionView : ListCollectionView
    {
        //-------------------------------------------------------------------------------
        //PUBLIC MEMBER FUNCTIONS
        //-------------------------------------------------------------------------------
        public PinnedGameCollectionView ( PinnedGames source )
            : base ( source )
        {
            // The predicate is installed once here, and later changes to the filter text re-run it
            // through Refresh instead of replacing it.
            this.Filter = new Predicate<object> ( SearchFilter );
        }

        //-------------------------------------------------------------------------------
        //PUBLIC PROPERTIES
        //-------------------------------------------------------------------------------
        public override bool CanFilter { get { return true; } }
        public override bool CanGroup { get { return false; } }
        public override bool CanSort { get { return true; } }
        public string FilterString
        {
            set
            {
                this._filterString = value;
                // Refresh makes the view evaluate SearchFilter against every item again, so the
                // new text takes effect at once. The property has no getter.
                Refresh();
            }
        }

        //-------------------------------------------------------------------------------
        //PRIVATE MEMBER FUNCTIONS
        //-------------------------------------------------------------------------------
        private bool SearchFilter ( Object item )
        {
            // A null or empty filter lets every item through. Otherwise both the title and the
            // filter are lowercased under the current culture before Contains is called, so a
            // filter of "ches" matches the title "Chess".
            GameItem game = item as GameItem;

            //-------------------------------------------------------------------------------
            //RUNTIME
            //-------------------------------------------------------------------------------
            return
                String.IsNullOrEmpty ( this._filterString ) ||
                (
                    game.Title.ToLower ( System.Globalization.CultureInfo.CurrentCulture ).Contains ( this._filterString.ToLower( System.Globalization.CultureInfo.CurrentCulture ) )
                );
        }

        //-------------------------------------------------------------------------------
        //PRIVATE MEMBER VARIABLES
        //-------------------------------------------------------------------------------
        private String _filterString;
    }
}
