using System.ComponentModel;
using System.Threading;

namespace Adobe.Libraries.UI.Models
{
    /// <summary>
    /// Base for models bound to WPF views; setters call Notify so bindings refresh.
    /// </summary>
    public abstract class BaseModel : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// Lock-free add/remove: the compare-exchange loop retries until no other thread has
        /// swapped the handler list in between, so a concurrent subscribe is never lost.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                PropertyChangedEventHandler tempHandler;
                do
                {
                    tempHandler = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)System.Delegate.Combine(tempHandler, value);
                    handler = Interlocked.CompareExchange(ref PropertyChangedEvent, newHandler, tempHandler);
                } while (handler != tempHandler);
            }
            remove
            {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                PropertyChangedEventHandler tempHandler;
                do
                {
                    tempHandler = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)System.Delegate.Remove(tempHandler, value);
                    handler = Interlocked.CompareExchange(ref PropertyChangedEvent, newHandler, tempHandler);
                } while (handler != tempHandler);
            }
        }

        /// <summary>
        /// Raises one PropertyChanged per name, in the order given; does nothing when passed null
        /// or when nobody is subscribed.
        /// </summary>
        protected virtual void Notify(params string[] properties)
        {
            if (properties != null && PropertyChangedEvent != null)
            {
                foreach (var property in properties)
                {
                    PropertyChangedEvent(this, new PropertyChangedEventArgs(property)); 
                }
            }
        }
    }
}
