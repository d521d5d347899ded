// Zamena za Word (stand-in): aplikacija i dokument, za program domaćin i testove koji igraju Word.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Word aplikacija. Dok se ne otvori dokument, ActiveDocument i Selection su null.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
        }

        public Documents Documents { get; }

        public Document ActiveDocument { get; internal set; }

        public Selection Selection => ActiveDocument?.Selection;
    }

    public class Documents
    {
        private readonly Application _application;

        internal Documents(Application application)
        {
            _application = application;
        }

        /// <summary>
        /// Otvara prazan dokument koji postaje aktivni.
        /// </summary>
        public Document Add()
        {
            Document document = new Document();
            _application.ActiveDocument = document;
            return document;
        }
    }

    /// <summary>
    /// Dokument sa telom, jednom sekcijom i njenim podnožjem; svako je jedan tekst.
    /// </summary>
    public class Document
    {
        private readonly Story _body;

        internal Document()
        {
            _body = new Story(this);
            Selection = new Selection(_body);
            ContentControls = new ContentControls();
            Sections = new Sections(new Section(new HeaderFooter(new Story(this))));
        }

        public Range Content => new Range(_body, 0, _body.Length);

        public ContentControls ContentControls { get; }

        public Sections Sections { get; }

        internal Selection Selection { get; }
    }
}
