using System;
using System.Net;
using System.Text;

namespace WebAccess
{
    /// <summary>
    /// Plain HTTP reads; each gives null when the address cannot be reached or read.
    /// </summary>
    public static class WebFetcher
    {
        /// <summary>
        /// The named response header of a GET to url; null when absent or unreachable.
        /// </summary>
        public static string GetHeaderValue(string url, string name)
        {
            try
            {
                using (WebResponse response = WebRequest.Create(url).GetResponse())
                {
                    return response.Headers[name];
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The body of url as UTF-8 text; null when unreachable.
        /// </summary>
        public static string DownloadString(string url)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    return client.DownloadString(new Uri(url));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
