// Stand-in for CnControls' example script Examples.Scenes.TouchpadCamera.RotateCamera: src only switches it
// on and off, so it holds no behaviour of its own.
namespace Examples.Scenes.TouchpadCamera
{
    public class RotateCamera : UnityEngine.MonoBehaviour { }
}
