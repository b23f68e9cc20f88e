/*
 * Returns a random secret as a 32-digit hex GUID string without hyphens, drawing again while
 * NewGuid yields Guid.Empty.
 */
using System;


namespace Adobe.Libraries.SocketService
{
    class SharedSecret
    {
        public static string GenerateSecret()
        {
            Guid guid = Guid.NewGuid();

            while (guid.Equals(Guid.Empty))
            {
                guid = Guid.NewGuid();
            }

            return guid.ToString("N");
        }
    }
}
