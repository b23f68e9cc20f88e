/*
 * Callback signature that takes only an HttpStatusCode and returns nothing; no response body is
 * passed.
 */
using System.Net;

namespace ACE.Core.webapis.apis
{
    public delegate void FailureDelegate(HttpStatusCode statusCode);
}
