using TMPro;
using UnityEngine;

/// <summary>
/// A slot of the ship upgrade screen: an icon, rarity stars and a purchase button with the price.
/// A tap on the slot is the item's own click; a tap on its purchase button asks to buy.
/// </summary>
public abstract class ShipUpgradeSlot : tk2dUIItem
{
    [SerializeField]
    private tk2dUIItem _purchaseButton;

    [SerializeField]
    private TextMeshPro _priceLabel;

    [SerializeField]
    private MeshRenderer _icon;

    [SerializeField]
    private tk2dSprite[] _stars;

    [SerializeField]
    private GameObject _maxLevelMarker;

    private CMS.ObsatiaAssetDefinition _iconAsset;

    public string ShipID { get; set; }

    public int Price { get; private set; }

    public int Rarity { get; private set; }

    private void Awake()
    {
        _purchaseButton.OnClick += HandlePurchaseButtonClick;
    }

    protected abstract void HandlePurchaseButtonClick();

    public void SetPrice(int price)
    {
        Price = price;
        _priceLabel.text = price.ToString();
    }

    /// <summary>
    /// Star i is full when the rarity has more than i stars.
    /// </summary>
    public void SetRarity(int rarity)
    {
        Rarity = rarity;
        for (int i = 0; i < _stars.Length; i++)
        {
            _stars[i].SetSprite(i < rarity ? "star_full" : "star_empty");
        }
    }

    /// <summary>
    /// Downloads the icon; an icon that arrives after another was asked for is dropped.
    /// </summary>
    public void SetIcon(CMS.ObsatiaAssetDefinition icon)
    {
        _iconAsset = icon;
        Rennelor.DownloadManager.LoadFromCacheOrDownload(this, icon, delegate (CMS.ObsatiaAssetDefinition asset, WWW www)
        {
            if (asset == _iconAsset)
            {
                _icon.material.mainTexture = www.texture;
            }
        });
    }

    public void SetIcon(Texture2D texture)
    {
        _iconAsset = null;
        _icon.material.mainTexture = texture;
    }

    /// <summary>
    /// At the maximum level the purchase button gives way to the max level marker.
    /// </summary>
    protected void ShowMaxLevel(bool isMaxLevel)
    {
        _purchaseButton.gameObject.SetActive(!isMaxLevel);
        _maxLevelMarker.SetActive(isMaxLevel);
    }
}
