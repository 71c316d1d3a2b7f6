using UnityEngine;

namespace SpaceBattle
{
    /// <summary>
    /// A piece of a broken ship dissolving away: the renderer's "_DissolveAmount" rises from 0 to 1
    /// over DissolveTime seconds, then the piece is destroyed.
    /// </summary>
    public class ShipPartDissolve : MonoBehaviour
    {
        public float DissolveTime = 2f;

        private Material _material;
        private float _time;

        public void Init(MeshRenderer meshRenderer)
        {
            _material = meshRenderer.material;
            _material.SetFloat("_DissolveAmount", 0f);
        }

        private void Update()
        {
            _time += Time.deltaTime;
            _material.SetFloat("_DissolveAmount", Mathf.Clamp(_time / DissolveTime, 0f, 1f));
            if (_time >= DissolveTime)
            {
                Destroy(gameObject);
            }
        }
    }
}
