using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Teren.Tests
{
  /// <summary>
  /// Game1 programu, która po każdej klatce zapamiętuje obraz z bufora i woła PoKlatce.
  /// </summary>
  class GraTestowa : Game1
  {
    public Color[] Obraz;
    public Action PoKlatce = () => { };

    protected override void Update(GameTime gameTime)
    {
      base.Update(gameTime);
      PoKlatce();
    }

    protected override void EndDraw()
    {
      Obraz = new Color[GraphicsDevice.PresentationParameters.BackBufferWidth * GraphicsDevice.PresentationParameters.BackBufferHeight];
      GraphicsDevice.GetBackBufferData(Obraz);
      base.EndDraw();
    }
  }

  // Runs under a display (xvfb-run -a). No gamepad exists on these machines: the virtual game
  // controller that SDL attaches below stands in for the device.
  public class GraTests
  {
    [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickAttachVirtual(int typ, int osie, int przyciski, int krzyzaki);
    [DllImport("libSDL2-2.0.so.0")] static extern IntPtr SDL_JoystickOpen(int indeks);
    [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualButton(IntPtr pad, int przycisk, byte wartosc);
    const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1, SDL_CONTROLLER_BUTTON_BACK = 4;

    [Fact]
    public void RysujeTerenNaChabrowymTle()
    {
      using (GraTestowa gra = new GraTestowa())
      {
        gra.RunOneFrame();
        int szerokosc = gra.GraphicsDevice.PresentationParameters.BackBufferWidth;
        Color srodek = gra.Obraz[gra.Obraz.Length / 2 + szerokosc / 2];
        Assert.Equal(Color.CornflowerBlue, gra.Obraz[0]);
        Assert.True(srodek.G > srodek.R + srodek.B, srodek.ToString());
      }
    }

    [Fact]
    public void StrzalkiObracajaTeren()
    {
      using (GraTestowa gra = new GraTestowa())
      {
        gra.IsFixedTimeStep = false;
        gra.RunOneFrame();
        Color[] poczatek = gra.Obraz;
        int szerokosc = gra.GraphicsDevice.PresentationParameters.BackBufferWidth;
        List<Keys> klawisze = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Func<Keys, Color[]> trzymaj = klawisz =>
        {
          klawisze.Add(klawisz);
          for (int i = 0; i < 40; i++)
            gra.RunOneFrame();
          klawisze.Remove(klawisz);
          return gra.Obraz;
        };
        Color[] wLewo = trzymaj(Keys.Left);
        Color[] wPrawo = trzymaj(Keys.Right);
        Color[] wGore = trzymaj(Keys.Up);
        Color[] wDol = trzymaj(Keys.Down);
        Assert.True(Roznica(poczatek, Lustro(poczatek, szerokosc)) < 0.01);
        // About Y the picture loses its left-right symmetry; about X it keeps it.
        Assert.True(Roznica(wLewo, Lustro(wLewo, szerokosc)) > 0.03);
        Assert.True(Roznica(poczatek, wPrawo) < 0.01);
        Assert.True(Roznica(poczatek, wGore) > 0.05);
        Assert.True(Roznica(wGore, Lustro(wGore, szerokosc)) < 0.01);
        Assert.True(Roznica(poczatek, wDol) < 0.01);
      }
    }

    [Fact]
    public void WsteczNaPadzieKonczyGre()
    {
      using (GraTestowa gra = new GraTestowa())
      {
        IntPtr pad = SDL_JoystickOpen(SDL_JoystickAttachVirtual(SDL_JOYSTICK_TYPE_GAMECONTROLLER, 6, 15, 1));
        int klatki = 0;
        gra.PoKlatce = () =>
        {
          if (++klatki == 30)
            SDL_JoystickSetVirtualButton(pad, SDL_CONTROLLER_BUTTON_BACK, 1);
          if (klatki == 300)
            gra.Exit();
        };
        // Run deletes the GL contexts that games of earlier tests left behind, on displays that SDL
        // has already closed, and crashes; the program runs one game, so the test drops them first.
        ((List<IntPtr>)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        gra.Run();
        Assert.InRange(klatki, 31, 32);
      }
    }

    static Color[] Lustro(Color[] obraz, int szerokosc)
    {
      Color[] lustro = new Color[obraz.Length];
      for (int i = 0; i < obraz.Length; i++)
        lustro[i] = obraz[i - i % szerokosc + szerokosc - 1 - i % szerokosc];
      return lustro;
    }

    static double Roznica(Color[] a, Color[] b)
    {
      int rozne = 0;
      for (int i = 0; i < a.Length; i++)
        if (Math.Abs(a[i].G - b[i].G) + Math.Abs(a[i].B - b[i].B) > 30)
          rozne++;
      return (double)rozne / a.Length;
    }
  }
}
