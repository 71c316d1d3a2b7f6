using Rennelor;
using TMPro;
using UnityEngine;

/// <summary>
/// The bar above the menus: the back and quick access buttons and the player's coins and solars.
/// </summary>
public class TopBar : MonoBehaviourSingleton<TopBar>
{
    public tk2dUIItem BackButton;
    public tk2dUIItem QuickAccessButton;

    [SerializeField]
    private TextMeshPro _coinsLabel;

    [SerializeField]
    private TextMeshPro _solarsLabel;

    public void SetBackButtonEnabled(bool isEnabled)
    {
        BackButton.enabled = isEnabled;
    }

    /// <summary>
    /// Shows the currencies from the user's profile.
    /// </summary>
    public void UpdateValues()
    {
        _coinsLabel.text = User.Instance.Profile.GetCoins().ToString();
        _solarsLabel.text = User.Instance.Profile.GetSolars().ToString();
    }
}
