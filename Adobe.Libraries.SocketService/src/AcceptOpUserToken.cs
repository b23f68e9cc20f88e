using System;

namespace Adobe.Libraries.SocketService
{
    // Represents a CAL token for an accept operation.
    class AcceptOpUserToken
    {
        /// <summary>
        /// Only stores the given identifier as TokenId.
        /// </summary>
        public AcceptOpUserToken(Int32 identifier)
        {
            TokenId = identifier;
        }

        public Int32 TokenId { get; set; }
    }
}
