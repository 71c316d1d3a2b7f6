// Stand-in for the engine's Camera: inert (it renders nothing); Camera.main finds the scene's main camera.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled camera whose object is tagged "MainCamera", or null, as the engine gives it.
        public static Camera main
        {
            get
            {
                return EngineHost.Objects.Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c && c.isActiveAndEnabled);
            }
        }
    }
}
