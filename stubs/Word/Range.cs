// Zamena za Word (stand-in): tekst, opsezi i selekcija.
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Jedan tekst dokumenta (telo ili podnožje). Granica Content Control-a zauzima jednu poziciju,
    /// ali se nikad ne vidi u tekstu. Opsezi ostaju na svom mestu kada se tekst ispred njih menja.
    /// </summary>
    internal class Story
    {
        internal const char Boundary = '\uFFFF';

        private readonly StringBuilder _chars = new StringBuilder();
        private readonly List<Range> _ranges = new List<Range>();

        internal Story(Document document)
        {
            Document = document;
        }

        internal Document Document { get; }

        internal int Length => _chars.Length;

        internal void Track(Range range)
        {
            _ranges.Add(range);
        }

        internal string GetText(int start, int end)
        {
            return _chars.ToString(start, end - start).Replace(Boundary.ToString(), "");
        }

        /// <summary>
        /// Menja pozicije start do end tekstom. Opseg koji počinje na mestu izmene ostaje iza novog
        /// teksta, a opseg koji se tu završava ga ne obuhvata.
        /// </summary>
        internal void Replace(int start, int end, string text)
        {
            _chars.Remove(start, end - start).Insert(start, text);
            foreach (Range range in _ranges)
            {
                int rangeStart = Shift(range.Start, start, end, text.Length, true);
                range.End = Math.Max(Shift(range.End, start, end, text.Length, false), rangeStart);
                range.Start = rangeStart;
            }
        }

        private static int Shift(int position, int start, int end, int length, bool movesAtStart)
        {
            if (position < start || (position == start && !movesAtStart))
                return position;
            return Math.Max(position - end, 0) + start + length;
        }
    }

    public class Range
    {
        internal Range(Story story, int start, int end)
        {
            Story = story;
            Start = start;
            End = end;
            story.Track(this);
        }

        internal Story Story { get; }

        internal int Start { get; set; }

        internal int End { get; set; }

        /// <summary>
        /// Postavljanje teksta menja sadržaj opsega, a opseg zatim obuhvata novi tekst.
        /// </summary>
        public string Text
        {
            get => Story.GetText(Start, End);
            set
            {
                int start = Start;
                Story.Replace(start, End, value);
                Start = start;
                End = start + value.Length;
            }
        }

        public Font Font { get; } = new Font();

        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        public void Select()
        {
            Story.Document.Selection.Select(Story, Start, End);
        }

        public void Collapse(ref object direction)
        {
            if ((WdCollapseDirection)direction == WdCollapseDirection.wdCollapseStart)
                End = Start;
            else
                Start = End;
        }

        /// <summary>
        /// Dodaje oznaku pasusa iza opsega i proširuje opseg preko nje.
        /// </summary>
        public void InsertParagraphAfter()
        {
            int start = Start;
            int end = End;
            Story.Replace(end, end, "\r");
            Start = start;
            End = end + 1;
        }
    }

    /// <summary>
    /// Selekcija (kursor) aktivnog dokumenta.
    /// </summary>
    public class Selection
    {
        private Range _range;

        internal Selection(Story story)
        {
            _range = new Range(story, 0, 0);
        }

        public Range Range => new Range(_range.Story, _range.Start, _range.End);

        internal void Select(Story story, int start, int end)
        {
            _range = new Range(story, start, end);
        }

        public void Collapse(ref object direction)
        {
            _range.Collapse(ref direction);
        }

        /// <summary>
        /// Pomera skupljenu selekciju udesno za zadati broj pozicija.
        /// </summary>
        public void MoveRight(ref object unit, ref object count, ref object extend)
        {
            _range.End = Math.Min(_range.End + (int)count, _range.Story.Length);
            _range.Start = _range.End;
        }

        /// <summary>
        /// Upisuje tekst na mestu selekcije i ostavlja selekciju iza njega.
        /// </summary>
        public void TypeText(string text)
        {
            _range.Text = text;
            _range.Start = _range.End;
        }
    }

    /// <summary>
    /// Font se samo pamti na opsegu; ništa ga ne iscrtava.
    /// </summary>
    public class Font
    {
        public string Name { get; set; }

        public float Size { get; set; }

        public int Italic { get; set; }
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment Alignment { get; set; }
    }
}
