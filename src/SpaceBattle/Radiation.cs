/*
 * Scales a mesh to the radiation radius from the battle settings and pulses its colour between two
 * set colours.
 */
using UnityEngine;

namespace SpaceBattle
{
    public class Radiation : MonoBehaviour
    {
        [SerializeField] private Color _colorA;
        [SerializeField] private Color _colorB;
        [SerializeField] private float _speed;

        private Material _material;
        private float _time;

        private void Awake()
        {
            _material = gameObject.GetComponent<MeshRenderer>().material;
            // Tiling grows with the radius, so the pattern density stays constant as the mesh
            // grows. For example, radius 2 gives scale 2 and tiling 150.
            _material.SetTextureScale("_MainTex", 
                Vector2.one * Rennelor.MonoBehaviourSingleton<MainController>.Instance.CMSData.ShipBattleSettings.RadiationRadius  * 75f);
            transform.localScale = Vector3.one * Rennelor.MonoBehaviourSingleton<MainController>.Instance.CMSData.ShipBattleSettings.RadiationRadius;
        }

        private void Update()
        {
            _time += Time.deltaTime;
            // Lerp clamps its cosine input to 0..1, so the colour holds at _colorA while the
            // cosine is negative.
            _material.SetColor("_Color", Color.Lerp(_colorA, _colorB, Mathf.Cos(_time * _speed)));
        }
    }
}
