using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Teren.Tests
{
  public class TerenTests
  {
    [Fact]
    public void NormalneTrojkatowPatrzaWStroneKamery()
    {
      using (GraTestowa gra = new GraTestowa())
      {
        gra.RunOneFrame();
        // A 4x3 map with random heights reaches every case of ustalPunktyTrojkata: the inside,
        // the last column, the last row and the last corner.
        Random los = new Random(7);
        Color[] kolory = new Color[4 * 3];
        for (int i = 0; i < kolory.Length; i++)
          kolory[i] = new Color(los.Next(256), 0, 0);
        using Texture2D mapa = new Texture2D(gra.GraphicsDevice, 4, 3);
        mapa.SetData(kolory);
        Teren teren = new Teren(gra.GraphicsDevice, mapa, 0.05f, 0.05f, 0.01f, Color.Lime);
        for (int y = 0; y < 3; y++)
          for (int x = 0; x < 4; x++)
          {
            Vector3 p1, p2;
            teren.ustalPunktyTrojkata(x, y, out p1, out p2);
            Vector3 pozycja = new Vector3(0.05f * x, 0.05f * y, 0.01f * kolory[x + y * 4].R);
            Assert.True(Teren.ObliczNormalnaTrojkata(pozycja, p1, p2).Z > 0, x + ", " + y);
          }
      }
    }
  }
}
