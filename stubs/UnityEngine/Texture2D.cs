// Stand-in for the Unity engine's texture: its size and name; nothing is loaded or drawn.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
