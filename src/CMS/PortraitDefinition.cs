namespace CMS
{
    /// <summary>
    /// A portrait an actor in a dialogue is shown with; dialogues hold them by index.
    /// </summary>
    public interface PortraitDefinition
    {
    }
}
