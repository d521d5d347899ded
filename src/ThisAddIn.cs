using Microsoft.Office.Interop.Word;

namespace CelikWordAddin
{
    /// <summary>
    /// Dodatak koji Word učitava i pokreće.
    /// </summary>
    public partial class ThisAddIn
    {
        /// <summary>
        /// Word aplikacija koja je učitala dodatak.
        /// </summary>
        public Application Application { get; private set; }

        /// <summary>
        /// Word pokreće dodatak sa aplikacijom koja ga je učitala; dodatak tada postaje Globals.ThisAddIn.
        /// </summary>
        /// <param name="application">Word aplikacija</param>
        public void Startup(Application application)
        {
            Application = application;
            Globals.ThisAddIn = this;
        }
    }

    /// <summary>
    /// Pristup pokrenutom dodatku iz ostatka koda.
    /// </summary>
    public static class Globals
    {
        public static ThisAddIn ThisAddIn { get; internal set; }
    }
}
