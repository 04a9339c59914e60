/*
 * Checks that each GALDALIX vertex declaration matches its struct's marshalled layout, so the GPU
 * reads every field at the offset where it really lies.
 */
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Teren.Tests
{
  public class GALDALIXTests
  {
    [Fact]
    public void DeklaracjeZgadzajaSiePolamiStruktur()
    {
      Sprawdz<GALDALIX.VertexPositionColorNormal>(GALDALIX.VertexPositionColorNormal.VertexDeclaration);
      Sprawdz<GALDALIX.VertexPositionColorNormalTexture>(GALDALIX.VertexPositionColorNormalTexture.VertexDeclaration);
    }

    // Each element's usage names the struct field it describes.
    static void Sprawdz<T>(VertexDeclaration deklaracja) where T : struct
    {
      Assert.Equal(Marshal.SizeOf<T>(), deklaracja.VertexStride);
      // OffsetOf throws when no field bears the usage's name, which also fails the test.
      foreach (VertexElement element in deklaracja.GetVertexElements())
        Assert.Equal((int)Marshal.OffsetOf<T>(element.VertexElementUsage.ToString()), element.Offset);
    }
  }
}
