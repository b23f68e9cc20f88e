/*
 * Generic callback signature that hands a single value of type T to its handler.
 */
namespace ACE.Core.webapis.apis
{
    public delegate void SuccessDelegate<T>(T data);
}
