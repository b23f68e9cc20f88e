/*
 * Base for bindable models; subclasses call Notify with the names of changed properties.
 */
using System.ComponentModel;
namespace Adobe.Libraries.UI.Framework
{
    public abstract class BaseModel: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void Notify(params string[] properties)
        {
            // A null array or no subscribers makes this a no-op.
            if (properties != null && PropertyChanged != null)
                foreach (var property in properties)
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
	}
}
