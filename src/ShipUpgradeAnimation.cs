using System;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Shown when a ship reaches a new rarity: the ship's name, its stars and what the rarity brings
/// (an ability or an extra cargo slot), for a set time; then it tells the upgrade screen, once,
/// and goes.
/// </summary>
public class ShipUpgradeAnimation : MonoBehaviour
{
    [SerializeField]
    private float _duration;

    [SerializeField]
    private TextMeshPro _shipName;

    [SerializeField]
    private TextMeshPro _reward;

    [SerializeField]
    private tk2dSprite[] _stars;

    public void Init(CMS.PlayerShip ship, int rarityLevel, ShipUpgradeOverlay overlay)
    {
        _shipName.text = ship.Name;
        for (int i = 0; i < _stars.Length; i++)
        {
            _stars[i].SetSprite(i < rarityLevel ? "star_full" : "star_empty");
        }

        CMS.UpgradeEntry upgrade = Array.Find(ship.RarityUpgradePathway, item => item.UpgradeEntry.RarityLevel == rarityLevel).UpgradeEntry;
        _reward.text = upgrade.AbilityRef == null ? CMS.LocalisedStringsUtils.FindStringForKey("ship_upgrade_extra_cargo_slot") : upgrade.AbilityRef.Name;

        StartCoroutine(Play(overlay));
    }

    private IEnumerator Play(ShipUpgradeOverlay overlay)
    {
        yield return new WaitForSeconds(_duration);
        overlay.ShipUpgradeAnimationDone();
        Destroy(gameObject);
    }
}
