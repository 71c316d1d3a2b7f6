using Rennelor;

/// <summary>
/// The bar along the top of the menu screens, with the back and quick access buttons.
/// </summary>
public class TopBar : MonoBehaviourSingleton<TopBar>
{
    public tk2dUIItem BackButton;
    public tk2dUIItem QuickAccessButton;

    public void SetBackButtonEnabled(bool isEnabled)
    {
        BackButton.enabled = isEnabled;
    }
}
