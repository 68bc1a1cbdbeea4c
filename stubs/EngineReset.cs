// Plain stand-in for the Unity engine: Engine.Reset's part for the physics, cameras, virtual cameras and
// event system stand-ins, whose registries are static, so the game's scripts can run without Unity.
namespace UnityEngine
{
    public static partial class Engine
    {
        static partial void ResetOthers()
        {
            Physics.Reset();
            Camera.Reset();
            Cinemachine.CinemachineVirtualCameraBase.Reset();
            EventSystems.EventSystem.Reset();
        }
    }
}
