/*
 * The web layer's result interfaces and its callback delegates.
 */
using System.Collections.Generic;

namespace JiniUtilities
{
    public interface IResult
    {
        int Error { get; }
        /// <summary>
        /// Callers read the decoded reply's fields from here by key, as the battle result reads
        /// player_score and the lobby reads result.
        /// </summary>
        IDictionary<string, object> ResultDictionary { get; }
        object RawResult { get; }
    }

    public interface IWebResult
    {
        void Handling();
    }

    public delegate void WebClientDelegate<T>(T result);
    public delegate void WebErrorDelegate(WebError error);
    /// <summary>
    /// Handlers can be chained, and WebExtensions.Count reports how many a chain holds.
    /// </summary>
    public delegate void RestartDelegate(bool expire = false);
}
