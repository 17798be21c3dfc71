// Stand-in for the Unity engine's rendering: it draws nothing, it keeps what the scripts set and read.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object { }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class Texture2D : Object
    {
        private byte[] png;
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Reads a PNG's size from its header; the bytes are kept as the image.
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            // Only PNG is accepted here and its pixels are not decoded, unlike Unity's LoadImage,
            // which also takes JPG.
            if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(signature)) return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            png = data;
            return true;
        }

        public byte[] EncodeToPNG() => png;
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture };
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text;
        public Font font;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Any active camera is returned here, whatever its tag; Unity returns an enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.gameObject.activeInHierarchy);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize * 2f / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, p.z);
        }
    }
}
