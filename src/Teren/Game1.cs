/*
 * Sets up a lit BasicEffect, loads a heightmap texture, builds a terrain mesh from it and draws
 * that mesh each frame while the arrow keys turn it. Initialize creates the effect before
 * base.Initialize runs LoadContent, which attaches the texture to that effect. Update changes only
 * the effect's World matrix, and Draw passes the effect to the terrain.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Teren
{
  public class Game1 : Microsoft.Xna.Framework.Game
  {
    GraphicsDeviceManager graphics;
    SpriteBatch spriteBatch;
    Texture2D mapaWysokosci;
    BasicEffect efekt;

    Teren teren;

    public Game1()
    {
      graphics = new GraphicsDeviceManager(this);
      Content.RootDirectory = "Content";
    }

    protected override void Initialize()
    {
      efekt = new BasicEffect(graphics.GraphicsDevice);
      // The world is tilted 45 degrees about X; the camera sits 10 units out on +Z looking at the
      // origin, with a 90-degree view and planes at 1 and 100.
      efekt.World = Matrix.CreateRotationX(-MathHelper.PiOver4);
      efekt.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, graphics.GraphicsDevice.Viewport.AspectRatio, 1, 100);
      efekt.View = Matrix.CreateLookAt(10 * Vector3.UnitZ, Vector3.Zero, Vector3.Up);
      efekt.VertexColorEnabled = true;
      efekt.SpecularColor = Color.Black.ToVector3();
      efekt.EnableDefaultLighting();
      base.Initialize();
    }


    protected override void LoadContent()
    {
      spriteBatch = new SpriteBatch(GraphicsDevice);
      mapaWysokosci = Content.Load<Texture2D>("Heightmap");

      // Scales each texel to 0.05 units in X and Y and each red level to 0.01 in Z, so heights
      // 0-255 become 0 to 2.55 units.
      teren = new Teren(graphics.GraphicsDevice, mapaWysokosci, 0.05f, 0.05f, 0.01f, Color.Lime);

      efekt.Texture = mapaWysokosci;
      efekt.TextureEnabled = true;

    }

    protected override void UnloadContent()
    {

    }


    protected override void Update(GameTime gameTime)
    {
      if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
        Exit();
      KeyboardState stanKlawiatury = Keyboard.GetState();
      // Post-multiplying applies each 0.01-radian turn after the current world transform, so the
      // mesh turns about fixed axes, not its own.
      if (stanKlawiatury.IsKeyDown(Keys.Left)) efekt.World *= Matrix.CreateRotationY(0.01f);
      if (stanKlawiatury.IsKeyDown(Keys.Right)) efekt.World *= Matrix.CreateRotationY(-0.01f);
      if (stanKlawiatury.IsKeyDown(Keys.Up)) efekt.World *= Matrix.CreateRotationX(0.01f);
      if (stanKlawiatury.IsKeyDown(Keys.Down)) efekt.World *= Matrix.CreateRotationX(-0.01f);

      base.Update(gameTime);
    }


    protected override void Draw(GameTime gameTime)
    {
      GraphicsDevice.Clear(Color.CornflowerBlue);

      teren.Rysuj(efekt);
      base.Draw(gameTime);
    }
  }
}
