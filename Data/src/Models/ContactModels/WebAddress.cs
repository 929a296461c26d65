/*
 * A Web-domain contact entry whose Value holds a URL, set alone, with a category, or with its
 * memory source range.
 */
using Data.Memory;

namespace Data.Models.ContactModels
{
    public class WebAddress : ContactEntry
    {
        public WebAddress(string url, MemoryRange urlSource) : this()
        {
            Value.Init(url, urlSource);
        }

        /// <summary>
        /// Runs the url-only constructor first, then sets Category.
        /// </summary>
        public WebAddress(string url, string category) : this(url)
        {
            Category.Value = category;
        }

        public WebAddress(string url) : this()
        {
            Value.Value = url;
        }

        public WebAddress() : base(ContactDomain.Web)
        {

        }
    }
}
