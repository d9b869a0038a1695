/*
 * Gives the whole application one shared HttpClient, created when the class is initialized.
 */
using System.Net.Http;

namespace Codeer.LowCode.Blazor.Designer.Models
{
    /// <summary>
    /// アプリで共有するHttpClient
    /// </summary>
    internal static class HttpClientManager
    {
        public static HttpClient HttpClient { get; } = new();
    }
}
