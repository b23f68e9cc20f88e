using System;
using System.Web;
using Newtonsoft.Json;
using Adobe.Libraries.WebModel;

namespace Adobe.Libraries.WebAPI.response
{
    /// <summary>
    /// Decodes values the server HTML-encoded, keyed by field name.
    /// </summary>
    static class ResponseDecoders
    {
        public static Object DecodeValue(String key, Object value)
        {
            // A null value is returned as it is for every key, so null never reaches the type
            // check below.
            if (value == null)
            {
                return value;
            }

            // Currently, decode attributes that have been encoded with HtmlEncode on the server side
            Object decodedValue = value;

            // Only the listed keys are decoded; values under every other key are returned
            // unchanged, for example "&amp;" stays as it is.
            switch (key)
            {
                case "id":
                case "timestamp":
                case "gameID":
                case "text":
                case "gameURL":
                case "iconURL":
                case "title":
                case "longTitle":
                case "description":
                case "screenshotURL":
                case "publisherName":
                case "publisherURL":
                case "publisherIconURL":
                case "publisherDescription":
                case "name":
                case "email":
                case "avatarURL":
                case "country":
                case "landingURL":
                {
                    string str = value as string;
                    if (str == null)
                    {
                        // Listed keys must hold strings; a number under one of them, such as a
                        // numeric "id", throws here instead of being passed through.
                        throw new ArgumentException("Unexpected argument type for key '" + key + "'");
                    }
                    // For example, "Tom &amp; Jerry" becomes "Tom & Jerry".
                    decodedValue = HttpUtility.HtmlDecode(str);
                    break;
                }
            }
            return decodedValue;
        }
    }
}
