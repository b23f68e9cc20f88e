/*
 * Holds one activity entry for the UI: who acted, what kind of action, which game and when. Only
 * IsNew and IsDoubleWeight raise change notifications through BaseModel.Notify, so bindings see
 * live updates for those two flags alone. The other properties are plain and should be set before
 * the item is bound.
 */
using System;

namespace Adobe.Libraries.UI.Models
{
    public class ActivityItem : BaseModel
    {
        private bool _isNew;
        private bool _isDoubleWeight;

        public string FriendName { get; set; }
        public string FriendIcon { get; set; }
        public string Type { get; set; }
        public string TypeIcon { get; set; }
        public GameItem GameItem { get; set; }

        public bool IsNew
        {
            get{ return _isNew;}
            set
            {
                _isNew = value;
                Notify("IsNew");
            }
        }
        public bool IsDoubleWeight
        {
            get { return _isDoubleWeight; }
            set
            {
                _isDoubleWeight = value;
                Notify("IsDoubleWeight");
            }
        }
        public DateTime Timestamp { get; set; }
        public bool IsVisible { get; set; }
        public bool ShuffleFlag { get; set; }

        public ActivityItem()
        {
            // Assigning through the property raises IsDoubleWeight's notification, but no handler
            // can be attached yet during construction.
            IsDoubleWeight = false;
            IsVisible = false;
            ShuffleFlag = false;
        }
    }
}
