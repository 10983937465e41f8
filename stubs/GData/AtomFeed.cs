// Stand-in for Google GData's Atom feed types (Google.GData.Client): titled entries in a feed.
using System.Collections.ObjectModel;

namespace Google.GData.Client
{
    public class AtomTextConstruct
    {
        public string Text { get; set; }
    }

    public class AtomEntry
    {
        public AtomTextConstruct Title { get; set; } = new AtomTextConstruct();
    }

    public class AtomEntryCollection : Collection<AtomEntry>
    {
    }

    public class AtomFeed
    {
        public AtomEntryCollection Entries { get; } = new AtomEntryCollection();
    }
}
