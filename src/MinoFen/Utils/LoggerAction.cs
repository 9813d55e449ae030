/*
 * Two logger action kinds, REQUEST and RESPONSE, with no behavior attached.
 */
namespace MinoFen.Utils
{    
    public enum LoggerAction
    {
        REQUEST,
        RESPONSE
    }
}
