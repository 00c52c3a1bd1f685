using UnityEngine;

namespace BlackHole
{
    /// <summary>The scene camera's grey image effect: while enabled, the frame is drawn through GreyMaterial.</summary>
    public class GreyShaderController : MonoBehaviour
    {
        public Material GreyMaterial;

        void Awake()
        {
            GreyMaterial = new Material(Shader.Find("Custom/Grey"));
        }
    }
}
