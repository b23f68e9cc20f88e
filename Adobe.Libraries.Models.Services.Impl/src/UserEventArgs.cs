/*
 * Event data carrying a generic DataItems payload and an add/delete flag.
 */
using System;

namespace Adobe.Libraries.Models.Services.Impl
{
    public class UserEventArgs<T> : EventArgs
    {
        //If this param is true it implies add, else it implies delete
        public UserEventArgs(bool AddDeleteFlag)
        {
            // Source holds the flag, and DataItems stays default until it is set.
            this.Source = AddDeleteFlag;
        }
        public T DataItems { get; set; }
        public bool Source { get; set; }        
    }
}
