/*
 * Base for models bound to the UI: subclasses call Notify with one or more property names, and
 * each name raises its own PropertyChanged event in the order given. Nothing happens while no
 * handler is attached.
 */
using System.ComponentModel;

namespace Adobe.Libraries.UI.Models
{
    public abstract class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void Notify(params string[] properties)
        {
            if (properties != null && PropertyChanged != null)
            {
                foreach (var property in properties)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property)); 
                }
            }
        }
    }
}
