// Stand-in for the ThirdPersonController script of Unity's character assets: src only holds a reference
// to it, so it holds no behaviour of its own.
public class ThirdPersonController : UnityEngine.MonoBehaviour { }
