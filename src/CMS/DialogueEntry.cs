/*
 * One dialogue entry with general, male and female texts and a portrait index.
 */
namespace CMS
{
    public interface DialogueEntry
    {
        DialogueEntryType DialogueType { get; }
        string Text { get; }
        string MaleText { get; }
        string FemaleText { get; }
        int PortraitIndex { get; }
    }
}
