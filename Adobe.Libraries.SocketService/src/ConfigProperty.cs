
/*
 * Two configuration keys, with PORT as 0 and SECRET as 1.
 */
namespace Adobe.Libraries.SocketService
{
    public enum ConfigProperty
    {
        PORT,
        SECRET
    }

}
