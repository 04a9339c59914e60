/*
 * Defines two vertex layouts for the graphics device: position, color and normal, and the same
 * with a texture coordinate added. Each struct builds its VertexDeclaration once in a static
 * constructor and returns that shared instance through the explicit IVertexType property, so
 * vertex buffers read the fields at the byte offsets the declaration lists.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace GALDALIX
{
  public struct VertexPositionColorNormal : IVertexType
  {
    public Vector3 Position;
    public Color Color;
    public Vector3 Normal;

    /// <summary>
    /// Built once by the static constructor; its element offsets must match the order and sizes of
    /// the three fields above.
    /// </summary>
    public readonly static VertexDeclaration VertexDeclaration;

    VertexDeclaration IVertexType.VertexDeclaration
    {
      get
      {
        return VertexDeclaration;
      }
    }

    public VertexPositionColorNormal(Vector3 position, Color color, Vector3 normal)
    {
      Position = position;
      Color = color;
      Normal = normal;
    }

    static VertexPositionColorNormal()
    {
      // Position takes bytes 0-11, Color is packed into 4 bytes at 12 and Normal takes 16-27, so
      // one vertex spans 28 bytes.
      VertexElement[] elements = new VertexElement[] { 
        new VertexElement ( 0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0), 
        new VertexElement ( sizeof(float) * 3, VertexElementFormat.Color, VertexElementUsage.Color, 0),
        new VertexElement(sizeof(float) * 3 + 4, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0)
      };
      VertexDeclaration = new VertexDeclaration(elements);
    }
  }

  public struct VertexPositionColorNormalTexture : IVertexType
  {
    public Vector3 Position;
    public Color Color;
    public Vector3 Normal;
    public Vector2 TextureCoordinate;

    public readonly static VertexDeclaration VertexDeclaration;

    VertexDeclaration IVertexType.VertexDeclaration
    {
      get
      {
        return VertexDeclaration;
      }
    }

    public VertexPositionColorNormalTexture(Vector3 position, Color color, Vector3 normal, Vector2 textureCoordinate)
    {
      Position = position;
      Color = color;
      Normal = normal;
      TextureCoordinate = textureCoordinate;
    }

    static VertexPositionColorNormalTexture()
    {
      // The first three elements match the three-field layout; the Vector2 sits at offset 28 (six
      // floats plus the 4-byte color), giving a 36-byte vertex.
      VertexElement[] elements = new VertexElement[] { 
        new VertexElement ( 0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0), 
        new VertexElement ( sizeof(float) * 3, VertexElementFormat.Color, VertexElementUsage.Color, 0),
        new VertexElement(sizeof(float) * 3 + 4, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
        new VertexElement(sizeof(float) * 6 + 4, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
        
      };
      VertexDeclaration = new VertexDeclaration(elements);
    }
  }
}
