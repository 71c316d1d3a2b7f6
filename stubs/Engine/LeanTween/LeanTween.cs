// Stand-in for the LeanTween tweening library: a tween moves an object's local x to a value over a
// time, linearly, one step each frame, then ends.
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    private float _from;
    private float _to;
    private float _time;
    private float _passed;

    public static void moveLocalX(GameObject gameObject, float to, float time)
    {
        var tween = gameObject.AddComponent<LeanTween>();
        tween._from = gameObject.transform.localPosition.x;
        tween._to = to;
        tween._time = time;
    }

    private void Update()
    {
        _passed += Time.deltaTime;
        Vector3 position = transform.localPosition;
        position.x = Mathf.Lerp(_from, _to, _time > 0f ? _passed / _time : 1f);
        transform.localPosition = position;
        if (_passed >= _time)
            Destroy(this);
    }
}
