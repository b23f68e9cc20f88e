using System;
using System.Collections.ObjectModel;

namespace ACE.ViewModels
{
    /// <summary>
    /// A collection keyed by DistinctItem.Id that tries to keep one entry per id whenever items are
    /// inserted.
    /// </summary>
    public class ObservableDistinctCollection<T> : ObservableCollection<T> where T : DistinctItem
    {
        protected override void InsertItem ( int index, T item )
        {
            //We only want to prevent inserting the item into the top slot.
            //Any other slot doesn't matter, since our sorting method auto puts new items into the correct slot in the collection
            bool prevent;
            // The check only compares against the item already at the target slot, and an index at
            // or past the end never counts as a match.
            if ( index < this.Items.Count && this.Items[index] != null )
            {
                T origItem = this.Items[index];
                prevent = origItem.Id == item.Id;
            }
            else
                prevent = false;

            //insert an item before an existing item with the same id that's subsequently going to get removed anyway
            //Keeping this item instead of replacing the later one is important, if this one contains data not in the later one that wanted to get set which we didn't find
            base.InsertItem ( index, item );

            //If they are allowed to insert the item then we better check if the same item already exists in
            //a separate collection index and remove that index, we clearly just added to the top of the 
            //collection so we want to keep this new added item instead
            if ( prevent == false )
            {
                // The scan passes over the new item itself and stops at the first older copy.
                for ( int i = 0 ; i < this.Items.Count ; i++ )
                {
                    if ( this.Items [ i ].Id == item.Id )
                    {
                        if ( i == index )
                        {
                            continue;
                        }
                        else
                        {
                            // Removing shifts every later index down by one.
                            RemoveAt ( i );
                            break;
                        }
                    }
                }
            }
        }

        //Will remove each item in the collection with this id
        public virtual void RemoveItem ( String id )
        {
            // Walking backwards means a removal never shifts an item that has not been checked
            // yet, so every entry with this id is removed.
            for ( int i = this.Items.Count - 1 ; i >= 0 ; i-- )
            {
                if ( this.Items [ i ].Id == id )
                    base.RemoveAt ( i );
            }
        }

        public virtual void AddItem ( T item )
        {
            //This will search for any existing item in our collection

            int i = -1;
            // Only the first entry with a matching id is found.
            for ( int j = 0 ; j < this.Items.Count ; j++ )
            {
                if ( this.Items [ j ].Id == item.Id )
                {
                    i = j;
                    break;
                }
            }

            //If the same item has been found say that position then insert the item before the already
            //existing item, and it will then remove the duplicate item that is previously existing lower in the collection
            if ( i != -1 )
            {
                // The new item takes the slot of the first match and pushes the old one down by
                // one; for [A, B] with a new B this gives [A, B(new), B(old)].
                InsertItem ( i, item );
            }
            else
            {
                //This adds the new item to the end of the collection
                base.Add ( item );
            }

        }

        public virtual T GetItem ( String id )
        {
            foreach ( T item in Items )
            {
                if ( item.Id == id )
                    return item;
            }

            // An id with no matching entry gives null.
            return null;
        }
    }
}
