// Zamena za Word (stand-in): samo vrednosti koje dodatak koristi.
namespace Microsoft.Office.Interop.Word
{
    public enum WdContentControlType
    {
        wdContentControlRichText = 0
    }

    public enum WdCollapseDirection
    {
        wdCollapseEnd = 0,
        wdCollapseStart = 1
    }

    public enum WdUnits
    {
        wdCharacter = 1
    }

    public enum WdMovementType
    {
        wdMove = 0
    }

    public enum WdHeaderFooterIndex
    {
        wdHeaderFooterPrimary = 1
    }

    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0
    }
}
