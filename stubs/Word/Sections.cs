// Zamena za Word (stand-in): sekcije i podnožja dokumenta.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public class Sections
    {
        private readonly List<Section> _sections;

        internal Sections(Section section)
        {
            _sections = new List<Section> { section };
        }

        /// <summary>
        /// Sekcije se broje od 1.
        /// </summary>
        public Section this[int index] => _sections[index - 1];
    }

    public class Section
    {
        internal Section(HeaderFooter primaryFooter)
        {
            Footers = new HeadersFooters(primaryFooter);
        }

        public HeadersFooters Footers { get; }
    }

    public class HeadersFooters
    {
        private readonly HeaderFooter _primary;

        internal HeadersFooters(HeaderFooter primary)
        {
            _primary = primary;
        }

        /// <summary>
        /// The index is ignored and every value gives the primary footer, unlike Word, where other
        /// indexes give other footers.
        /// </summary>
        public HeaderFooter this[WdHeaderFooterIndex index] => _primary;
    }

    public class HeaderFooter
    {
        private readonly Story _story;

        internal HeaderFooter(Story story)
        {
            _story = story;
        }

        public bool LinkToPrevious { get; set; }

        public Range Range => new Range(_story, 0, _story.Length);
    }
}
