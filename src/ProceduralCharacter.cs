using System.Collections.Generic;
using CMS;
using UnityEngine;

/// <summary>
/// The character model on a rig's prefab. Its parts are models taken from asset bundles and put
/// under it, at its origin; the animator beneath it plays the controller it is given.
/// </summary>
public class ProceduralCharacter : MonoBehaviour
{
    public void SetAnimationController(string path)
    {
        GetComponentInChildren<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(path);
    }

    /// <summary>
    /// A crew member: the character's model from the crew member's own bundle and, with
    /// showWeapon, the weapon's model from it too. A missing bundle or model is logged and left
    /// out.
    /// </summary>
    public void GenerateCharacterFromCMSCharacter(Character character, AssetBundle bundle, bool showWeapon)
    {
        if (!AddPart(bundle, character.Id))
        {
            Debug.LogErrorFormat("ProceduralCharacter: no model for character {0}", character.Id);
        }

        if (showWeapon && !AddPart(bundle, character.Weapon.Id))
        {
            Debug.LogErrorFormat("ProceduralCharacter: no model for weapon {0}", character.Weapon.Id);
        }
    }

    /// <summary>
    /// One part from each of the species' part groups and then from each eye group, picked at
    /// random.
    /// </summary>
    public void GenerateCharacterFromSpecies(Species species, Dictionary<string, AssetBundle> bundles)
    {
        var parts = new List<CharacterParts>();
        foreach (CharacterPartsGroups group in species.CharacterPartsGroups)
        {
            parts.Add(group.Parts[Random.Range(0, group.Parts.Length)]);
        }
        foreach (CharacterPartsGroups group in species.EyeGroups)
        {
            parts.Add(group.Parts[Random.Range(0, group.Parts.Length)]);
        }
        GenerateCharacterFromParts(parts, species.Rig, bundles);
    }

    /// <summary>
    /// Each part from the first of the bundles that holds it; a part that none holds is logged and
    /// left out.
    /// </summary>
    public void GenerateCharacterFromParts(List<CharacterParts> parts, CharacterRig rig, Dictionary<string, AssetBundle> bundles)
    {
        foreach (CharacterParts part in parts)
        {
            bool added = false;
            foreach (AssetBundle bundle in bundles.Values)
            {
                if (AddPart(bundle, part.Id))
                {
                    added = true;
                    break;
                }
            }

            if (!added)
            {
                Debug.LogErrorFormat("ProceduralCharacter: no bundle holds part {0} for rig {1}", part.Id, rig.Id);
            }
        }
    }

    private bool AddPart(AssetBundle bundle, string modelName)
    {
        GameObject model = bundle != null ? bundle.LoadAsset<GameObject>(modelName) : null;
        if (model == null)
        {
            return false;
        }

        GameObject part = Instantiate(model);
        part.transform.parent = transform;
        part.transform.localPosition = Vector3.zero;
        return true;
    }
}
