/*
 * Marks an entry as Flavour (0) or Dialogue (1).
 */
namespace CMS
{
    public enum DialogueEntryType
    {
        Flavour,
        Dialogue
    }
}
