/*
 * Presents a GenreCollection as a WPF list view that can be filtered and sorted but not grouped,
 * with ActivityItem entries matched by a case-insensitive substring of their title. Setting
 * ViewType clears any sort descriptions and refreshes. Setting FilterString stores the text and
 * refreshes, which runs SearchFilter again on each item.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace ACE.ViewModels
{
	/// <summary>
	/// Container for games.
	/// </summary>
	public class DiscoverGameCollectionView : ListCollectionView
	{
		string _filterString = null;
		GameViewType _viewType = GameViewType.AllGames;


		/// <summary>
		/// Constructor.
		/// </summary>
		public DiscoverGameCollectionView(GenreCollection source, GameViewType type)
			: base(source)
		{
			ViewType = type;
			this.Filter = new Predicate<Object>(SearchFilter);
		}


		public override bool CanFilter
		{
			get
			{
				return true;
			}
		}


		public override bool CanGroup
		{
			get
			{
				return false;
			}
		}


		public override bool CanSort
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// Retrieve and/or set the game view type.
		/// </summary>
		public GameViewType ViewType
		{
			get
			{
				return _viewType;
			}
			set
			{
				_viewType = value;

				// remove all sort decriptions
				this.SortDescriptions.Clear();

				// refresh the view
				this.Refresh();
			}
		}


		public string FilterString
		{
			set
			{
				_filterString = value;
				this.Refresh();
			}
  		}


		private Boolean SearchFilter(object item)
		{
			ActivityItem gameItem = item as ActivityItem;
			// A null or empty filter lets every item through. Otherwise the lowercased title must
			// contain the lowercased filter, so "ace" matches the title "Space Race".
			if (String.IsNullOrEmpty(_filterString)) return true;
			return (gameItem.GameItem.Title.ToLower(CultureInfo.CurrentCulture).Contains(_filterString.ToLower(CultureInfo.CurrentCulture)));
		}
	}
}
