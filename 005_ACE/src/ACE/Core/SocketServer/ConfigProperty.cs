using ACE.ViewModels.core;

namespace ACE.Core.SocketServer
{
    /// <summary>
    /// Keys for socket server settings; PORT and SECRET are the only keys.
    /// </summary>
    public enum ConfigProperty
    {
        PORT,
        SECRET
    }

}
