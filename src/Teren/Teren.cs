/*
 * Turns the red channel of a heightmap texture into a grid mesh with one vertex per texel and
 * draws it as one triangle strip per pair of neighbouring rows. The constructor's three steps must
 * run in order: reading sets the grid size and heights, vertex building uses both, and index
 * building uses the grid size. Vertices are stored row-major at x + y * width, matching the
 * texture data and the strip indices.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Teren
{
  class Teren
  {
    GraphicsDevice gd;
    int szerokoscX;
    int szerokoscY;
    float[,] wysokosc;

    float skalaX;
    float skalaY;
    float skalaZ;

    int iloscWerteksow;
    int iloscWerteksowWCiaguTrojkatow;

    VertexBuffer buforWerteksow;
    IndexBuffer buforIndeksow;

    public Teren(GraphicsDevice gd, Texture2D mapaWysokosci, float skalaX, float skalaY, float skalaZ, Color kolor)
    {
      this.gd = gd;
      this.skalaX = skalaX;
      this.skalaY = skalaY;
      this.skalaZ = skalaZ;
      czytajWysokosciZTekstury(mapaWysokosci);
      tworzTeren(kolor);
      ustawIndeksy();
    }

    void czytajWysokosciZTekstury(Texture2D mapaWysokosci)
    {
      szerokoscX = mapaWysokosci.Width;
      szerokoscY = mapaWysokosci.Height;
      iloscWerteksow = szerokoscX * szerokoscY;
      // A strip takes one vertex from each of two rows per column, so a row pair needs 2 * width
      // indices.
      iloscWerteksowWCiaguTrojkatow = szerokoscX * 2;

      Color[] kolory = new Color[iloscWerteksow];
      mapaWysokosci.GetData(kolory);

      wysokosc = new float[szerokoscX, szerokoscY];
      for (int x = 0; x < szerokoscX; x++)
        for (int y = 0; y < szerokoscY; y++)
          wysokosc[x, y] = kolory[x + y * szerokoscX].R;        // R, G lub B

      
    }

    void tworzTeren(Color kolor)
    {
      if (iloscWerteksow == 0)
        throw new Exception("Brak danych");

      GALDALIX.VertexPositionColorNormalTexture[] werteksy = new GALDALIX.VertexPositionColorNormalTexture[iloscWerteksow];
      // Half the scaled width and height, so the grid sits about the origin in X and Y; Z is not
      // shifted. With 256 texels at 0.05 the shift is 6.4.
      Vector3 przesuniecie = new Vector3(skalaX * szerokoscX, skalaY * szerokoscY, 0) / 2;
      Vector2 skalaTekstury = new Vector2(1.0f / szerokoscX, 1.0f / szerokoscY);

      for (int y = 0; y < szerokoscY; y++)
        for (int x = 0; x < szerokoscX; x++)
        {
          Vector3 pozycja = new Vector3(skalaX * x, skalaY * y, skalaZ * wysokosc[x, y]);
          Vector3 p1; Vector3 p2;
          ustalPunktyTrojkata(x, y, out p1, out p2);
          Vector3 normal = ObliczNormalnaTrojkata(pozycja, p1, p2);
          // From the second row on, the normal is summed with the already-blended normal of the
          // vertex above and renormalised.
          if (y != 0 )
          {
            normal += werteksy[x + (y - 1) * szerokoscX].Normal;
            normal.Normalize();
          }
          Vector2 wspolrzedneTekstury = new Vector2(x * skalaTekstury.X, y * skalaTekstury.Y);
          werteksy[x + y * szerokoscX] = new GALDALIX.VertexPositionColorNormalTexture(pozycja - przesuniecie, kolor, normal, wspolrzedneTekstury);
        }

      buforWerteksow = new VertexBuffer(gd, GALDALIX.VertexPositionColorNormalTexture.VertexDeclaration, iloscWerteksow, BufferUsage.WriteOnly);
      buforWerteksow.SetData(werteksy);
    }


    void ustawIndeksy()
    {
      // For width 3, row pair 0 gets 3,0,4,1,5,2, alternating the lower row y+1 and the upper row
      // y, which gives 4 triangles.
      int[] indeksy = new int[(szerokoscY - 1) * iloscWerteksowWCiaguTrojkatow];
      for (int y = 0; y < szerokoscY - 1; y++)
      {
        int j = y * szerokoscX;
        int j1 = (y + 1) * szerokoscX;
        for (int x = 0; x < iloscWerteksowWCiaguTrojkatow; x += 2)
        {
          indeksy[y * iloscWerteksowWCiaguTrojkatow + x] = j1++;
          indeksy[y * iloscWerteksowWCiaguTrojkatow + x + 1] = j++;
        }
      }
      buforIndeksow = new IndexBuffer(gd, IndexElementSize.ThirtyTwoBits,
        (szerokoscY - 1) * iloscWerteksowWCiaguTrojkatow, BufferUsage.WriteOnly);
      buforIndeksow.SetData(indeksy);
    }

    public void Rysuj(Effect efekt)
    {
      gd.SetVertexBuffer(buforWerteksow);
      gd.Indices = buforIndeksow;
      // With culling off the mesh shows from both sides whatever its winding; clamped sampling
      // keeps texture edges from wrapping.
      gd.RasterizerState = RasterizerState.CullNone;
      gd.SamplerStates[0] = SamplerState.LinearClamp;
      foreach (EffectPass pass in efekt.CurrentTechnique.Passes)
      {
        pass.Apply();
        // Each call starts at its row pair's first index and draws (width - 1) * 2 triangles, what
        // a strip of 2 * width indices yields.
        for (int i = 0; i < szerokoscY - 1; i++)
          gd.DrawIndexedPrimitives(PrimitiveType.TriangleStrip, 0, 0,
            szerokoscX * szerokoscY, i * iloscWerteksowWCiaguTrojkatow,
            (szerokoscX - 1) * 2);
      }
    }

    public static Vector3 ObliczNormalnaTrojkata(Vector3 pozycja, Vector3 p1, Vector3 p2)
    {
      Vector3 normal;
      Vector3 a = p1 - pozycja;
      Vector3 b = p2 - pozycja;
      normal = Vector3.Cross(b, a);
      normal.Normalize();
      return normal;
    }

    internal void ustalPunktyTrojkata(int x, int y, out Vector3 p1, out Vector3 p2)
    {
      int x1, y1, x2, y2;
      // Picks two in-grid neighbours: (x, y+1) and (x+1, y) inside, then left and next row at the
      // last column, right and previous row at the last row, previous row and left at the last
      // corner. Each pair is ordered so a flat grid gives a +Z normal from Cross(b, a).
      if (x < szerokoscX - 1 && y < szerokoscY - 1)
      {
        x1 = x; y1 = y + 1; x2 = x + 1; y2 = y;
      }
      else if (x == szerokoscX - 1 && y < szerokoscY - 1)
      {
        x1 = x - 1; y1 = y; x2 = x; y2 = y + 1;
      }
      else if (y == szerokoscY - 1 && x < szerokoscX - 1)
      {
        x1 = x + 1; y1 = y; x2 = x; y2 = y - 1;
      }
      else
      {
        x1 = x; y1 = y - 1; x2 = x - 1; y2 = y;
      }
      p1 = new Vector3(skalaX * x1, skalaY * y1, skalaZ * wysokosc[x1, y1]);
      p2 = new Vector3(skalaX * x2, skalaY * y2, skalaZ * wysokosc[x2, y2]);
    }
  }
}
