using UnityEngine;

/// <summary>
/// A health bar made of segments, each standing for an equal share of the maximum health: a
/// segment is lit while any of its share is left. Segments empty from the last unless the bar is
/// reversed; a bar set to hide when full shows only once health is below the maximum.
/// </summary>
public class SegmentedHealthBar : MonoBehaviour
{
    public MeshRenderer[] Segments;

    private float _maxHealth;
    private bool _isReversed;
    private bool _hideWhenFull;

    public void Init(float maxHealth, bool isReversed, bool hideWhenFull)
    {
        _maxHealth = maxHealth;
        _isReversed = isReversed;
        _hideWhenFull = hideWhenFull;
        SetHealth(maxHealth);
    }

    /// <summary>
    /// For example, 4 segments with a maximum of 100 light 3 for 51 to 75 health.
    /// </summary>
    public void SetHealth(float health)
    {
        int lit = Mathf.CeilToInt(Mathf.Clamp01(health / _maxHealth) * Segments.Length);
        for (int i = 0; i < Segments.Length; i++)
        {
            int position = _isReversed ? Segments.Length - 1 - i : i;
            Segments[i].enabled = position < lit;
        }

        gameObject.SetActive(!_hideWhenFull || health < _maxHealth);
    }
}
