/*
 * A failed web request: which request, and the message.
 */
namespace JiniUtilities
{
    public class WebError
    {
        public string RequestID;
        public string WebErrorMessage;
    }
}
