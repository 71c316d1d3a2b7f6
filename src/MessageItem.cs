/*
 * Shows one reward line of a message. From the Type, Init either shows a currency sprite with a
 * coloured amount, or reads the CMS entry for crew, ship, evolution item, xp item or schematic
 * keyed by contentId. It then appends the content's name or a localised description, fills star
 * sprites from the rarity, and, when an icon definition exists, loads the texture through
 * DownloadManager and shows it via SetIcon. Awake hides both the icon and the sprite, so only what
 * Init enables appears.
 */
using Rennelor;
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public class MessageItem : MonoBehaviour
{
    public enum Type
    {
        SoftCurrency,
        HardCurrency,
        LootSaveCurrency,
        Crew,
        Ship,
        EvolutionItem,
        XpItem,
        Schematic,
        GoldenSchematic
    }

    [SerializeField]
    private TextMeshPro _typeText;

    [SerializeField]
    private MeshRenderer _icon;

    [SerializeField]
    private tk2dSprite _sprite;

    [SerializeField]
    private tk2dSprite[] _stars;

    public float Width = 3.2f;

    void Awake()
    {
        _icon.gameObject.SetActive(false);
        _sprite.gameObject.SetActive(false);
    }

    public void Init(BountyStars.UserModel.Message message, Type type, string contentId = "")
    {
        // The text is cleared first because later steps append with +=. For example, 500 soft
        // currency becomes a yellow "500 " followed by the description from ToSentence.
        _typeText.text = string.Empty;

        CMS.CMSData cmsData = MainController.Instance.CMSData;
        CMS.ObsatiaAssetDefinition iconDefinition = null;
        string name = null;
        CMS.Rarity rarity = null;

        switch (type)
        {
            case Type.SoftCurrency:
                _sprite.gameObject.SetActive(true);
                _sprite.SetSprite(GetCurrencySpriteName(type));
                _typeText.text = string.Format("<color=#FFCC00FF>{0}</color> ", message.SoftCurrency.ToString());
                break;
            case Type.HardCurrency:
                _sprite.gameObject.SetActive(true);
                _sprite.SetSprite(GetCurrencySpriteName(type));
                _typeText.text = string.Format("<color=#00AFFFFF>{0}</color> ", message.HardCurrency.ToString());
                break;
            case Type.LootSaveCurrency:
                _sprite.gameObject.SetActive(true);
                _sprite.SetSprite(GetCurrencySpriteName(type));
                _typeText.text = string.Format("<color=#818181FF>{0}</color> ", message.LootSaveCurrency.ToString());
                break;
            case Type.Crew:
                // Currency types ignore contentId; every other type looks it up in the CMS table
                // for its kind.
                var crewDefinition = cmsData.CrewMemberDefinitionData[contentId];
                iconDefinition = crewDefinition.Icon;
                name = crewDefinition.Name;
                rarity = crewDefinition.Rarity;
                break;
            case Type.Ship:
                CMS.PlayerShip playerShip = cmsData.PlayerShipsData[contentId];
                iconDefinition = playerShip.Icon;
                name = playerShip.Name;
                // Ships take the rarity_01 entry rather than a rarity of their own.
                rarity = MainController.Instance.CMSData.RarityData["rarity_01"];
                break;
            case Type.EvolutionItem:
                var evolutionItem = cmsData.EvolutionItemData[contentId];
                iconDefinition = evolutionItem.Icon.Texture;
                rarity = evolutionItem.Rarity;
                break;
            case Type.XpItem:
                var xpItem = cmsData.XpItemData[contentId];
                iconDefinition = xpItem.Icon.Texture;
                rarity = xpItem.Rarity;
                break;
            case Type.Schematic:
            case Type.GoldenSchematic:
                var schematic = cmsData.ShipSchematicData[contentId];
                iconDefinition = schematic.Icon;
                rarity = schematic.Rarity;
                break;
            default:
                rarity = null;
                break;
        }

        // Only crew and ships set a name; every other type gets the ToSentence description
        // instead.
        if (name != null)
        {
            _typeText.text += name;
        }
        else
        {
            _typeText.text += ToSentence(type);
        }

        if (rarity != null)
        {
            // Sets the first NumberOfStars of the five stars to full. For example, with 3 stars,
            // indices 0 to 2 are filled and 3 and 4 are left as they were; nothing here resets a
            // star.
            for (int j = 0; j < 5; j++)
            {
                if (j < rarity.NumberOfStars)
                {
                    _stars[j].SetSprite("star_full");
                }
            }
        }

        if (iconDefinition != null)
        {
            // The icon stays hidden until the download callback hands its texture to SetIcon.
            // Currency types have no icon definition, so they keep only the sprite.
            DownloadManager.LoadFromCacheOrDownload(this, iconDefinition, (assetDefinition, www) => SetIcon(www.texture));
        }
    }

    public void SetIcon(Texture2D texture)
    {
        _icon.gameObject.SetActive(true);
        _icon.material.mainTexture = texture;
    }

    /// <summary>
    /// Returns null for non-currency types; Init calls it only in the three currency cases.
    /// </summary>
    string GetCurrencySpriteName(MessageItem.Type currencyType)
    {
        switch (currencyType)
        {
            case Type.HardCurrency:
                return "solar_placeholder";
            case Type.SoftCurrency:
                return "icon_coins";
            case Type.LootSaveCurrency:
                return "black_box";

            default:
                return null;
        }
    }

    /// <summary>
    /// Every member has its own case, so the default is reached only for a value outside the enum.
    /// The fallback inserts a space before an uppercase letter that follows a lowercase one,
    /// dropping an underscore or space between them; "LootSaveCurrency" would become "Loot Save
    /// Currency".
    /// </summary>
    string ToSentence(MessageItem.Type type)
    {
        switch (type)
        {
            case MessageItem.Type.SoftCurrency:
                return CMS.LocalisedStringsUtils.FindStringForKey("gift_soft_currency_description");
            case MessageItem.Type.HardCurrency:
                return CMS.LocalisedStringsUtils.FindStringForKey("gift_hard_currency_description");
            case MessageItem.Type.LootSaveCurrency:
                return CMS.LocalisedStringsUtils.FindStringForKey("gift_black_boxes_description");
            case MessageItem.Type.Crew:
                return CMS.LocalisedStringsUtils.FindStringForKey("gift_crew_description");
            case MessageItem.Type.Ship:
                return CMS.LocalisedStringsUtils.FindStringForKey("gift_ship_description");
            case MessageItem.Type.EvolutionItem:
                return CMS.LocalisedStringsUtils.FindStringForKey("gift_evo_description");
            case MessageItem.Type.XpItem:
                return CMS.LocalisedStringsUtils.FindStringForKey("gift_xp_description");
            case MessageItem.Type.GoldenSchematic:
                return CMS.LocalisedStringsUtils.FindStringForKey("gift_golden_schematic_description");
            case MessageItem.Type.Schematic:
                return CMS.LocalisedStringsUtils.FindStringForKey("gift_schematic_description");
            default:
                Debug.LogWarning("Unexcepted Gift Item Type: " + type.ToString());
                //fallback, make sure there is a space between lowercase and uppercase letters and trim the first space
                string pattern = @"([a-z?])[_ ]?([A-Z])";
                return Regex.Replace(type.ToString(), pattern, "$1 $2").TrimStart(' ');
        }
    }
}
