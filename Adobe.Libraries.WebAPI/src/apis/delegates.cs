/*
 * Callback signatures: failures get the HTTP status code, successes get typed data.
 */
using System.Net;

namespace Adobe.Libraries.WebAPI.apis
{
    public delegate void FailureDelegate(HttpStatusCode statusCode);
    public delegate void SuccessDelegate<T>(T data);
}
