// Stands in for the Unity engine's Texture2D and Sprite: keeps the image's bytes and size.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        internal byte[] data;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Any bytes are taken; a PNG's own size replaces the texture's size.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            this.data = data;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = Int(data, 16, 4); height = Int(data, 20, 4);
            }
            return true;
        }

        static int Int(byte[] b, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = (v << 8) | b[at + i]; return v; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }
}
