// Zamena za Word (stand-in): Content Control-e dokumenta.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Content Control-e dokumenta, nabrojane redom kojim stoje u dokumentu.
    /// </summary>
    public class ContentControls : IEnumerable
    {
        private readonly List<ContentControl> _controls = new List<ContentControl>();

        internal ContentControls()
        {
        }

        public int Count => _controls.Count;

        /// <summary>
        /// Obuhvata opseg kontrolom: granica pre i posle njega, sadržaj je tekst opsega.
        /// </summary>
        public ContentControl Add(WdContentControlType type, ref object range)
        {
            Range wrapped = (Range)range;
            int start = wrapped.Start;
            int end = wrapped.End;
            wrapped.Story.Replace(end, end, Story.Boundary.ToString());
            wrapped.Story.Replace(start, start, Story.Boundary.ToString());
            ContentControl control = new ContentControl(this, new Range(wrapped.Story, start, end + 2));
            _controls.Add(control);
            return control;
        }

        internal void Remove(ContentControl control)
        {
            _controls.Remove(control);
        }

        public IEnumerator GetEnumerator()
        {
            return _controls.OrderBy(control => control.Outer.Start).ToList().GetEnumerator();
        }
    }

    public class ContentControl
    {
        private readonly ContentControls _owner;

        internal ContentControl(ContentControls owner, Range outer)
        {
            _owner = owner;
            Outer = outer;
        }

        /// <summary>
        /// Opseg sa obe granice kontrole.
        /// </summary>
        internal Range Outer { get; }

        public string Tag { get; set; }

        public string Title { get; set; }

        public bool LockContentControl { get; set; }

        public bool LockContents { get; set; }

        /// <summary>
        /// Samo sadržaj kontrole, bez granica.
        /// </summary>
        public Range Range => new Range(Outer.Story, Outer.Start + 1, Outer.End - 1);

        /// <summary>
        /// Uklanja kontrolu; sa false njen tekst ostaje u dokumentu.
        /// </summary>
        public void Delete(bool deleteContents)
        {
            if (deleteContents)
            {
                Outer.Text = "";
            }
            else
            {
                int start = Outer.Start;
                Outer.Story.Replace(Outer.End - 1, Outer.End, "");
                Outer.Story.Replace(start, start + 1, "");
            }
            _owner.Remove(this);
        }
    }
}
