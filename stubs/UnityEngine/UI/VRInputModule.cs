// Stand-in for the VR input module of the Unity UI Extensions package
// (UnityEngine.UI.Extensions.VRInputModule), written for this project's scripts: not that package's
// code. The cursor's position is kept; submitting an object clicks its Button.
namespace UnityEngine.UI.Extensions
{
    public class VRInputModule : MonoBehaviour
    {
        public static Vector3 cursorPosition;

        public static void PointerEnter(GameObject obj) { }

        public static void PointerExit(GameObject obj) { }

        public static void PointerSubmit(GameObject obj)
        {
            Button button = obj.GetComponent<Button>();
            if (button != null) button.onClick.Invoke();
        }
    }
}
