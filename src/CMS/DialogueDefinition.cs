/*
 * Read-only view of a dialogue: an array of actor portraits and an array of entries.
 */
namespace CMS
{
    public interface DialogueDefinition
    {
        PortraitDefinition[] ActorPortraits { get; }

        DialogueEntry[] Dialogue { get; }
    }
}
