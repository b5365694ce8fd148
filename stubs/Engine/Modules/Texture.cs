// Stand-in for Unity's textures and sprites (Texture, Texture2D, Sprite): plain holders; images are kept encoded, never decoded or drawn.
using System;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public enum TextureWrapMode
    {
        Clamp = 1
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
        BGRA32 = 14
    }

    public class Texture : Object
    {
        protected Texture()
        {
        }

        public int width { get; protected set; }

        public int height { get; protected set; }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private byte[] encoded;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>False once Apply was called with makeNoLongerReadable.</summary>
        public bool isReadable { get; private set; } = true;

        /// <summary>
        /// Keeps the encoded bytes as they are; a PNG header gives the width and height. False for no data.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
                return false;
            encoded = (byte[])data.Clone();
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            if (makeNoLongerReadable)
            {
                isReadable = false;
                encoded = null;
            }
        }

        /// <summary>The kept bytes (not re-encoded); empty when nothing was loaded.</summary>
        public byte[] EncodeToPNG()
        {
            if (!isReadable)
                throw new ArgumentException("Texture '" + name + "' is not readable: Apply was called with makeNoLongerReadable.");
            return encoded != null ? (byte[])encoded.Clone() : new byte[0];
        }

        /// <summary>The kept bytes, as EncodeToPNG; the quality is not applied.</summary>
        public byte[] EncodeToJPG(int quality)
        {
            return EncodeToPNG();
        }
    }

    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }
}
