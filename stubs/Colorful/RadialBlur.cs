// Stand-in for Colorful's RadialBlur camera image effect: its settings; nothing is drawn.
namespace Colorful
{
    public class RadialBlur : UnityEngine.MonoBehaviour
    {
        public float Sharpness, Darkness;
    }
}
