/*
 * A ScriptableObject asset holding a material array, creatable from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class LeagueMaterials : ScriptableObject
{
    public Material[] Materials;
}
