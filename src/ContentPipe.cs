/*
 * Loads an image file into a new OpenGL texture and wraps its id and pixel size in a Texture2D.
 */
using System.Drawing;
using System.Drawing.Imaging;
using OpenTK.Graphics.OpenGL;

namespace LD45 {
	public class ContentPipe {

		public ContentPipe() {
		}

		public static Texture2D LoadTexture(string filepath) {
			Bitmap image = new Bitmap(filepath);

			int ID = GL.GenTexture();

			// Format32bppArgb stores pixels in memory as B, G, R, A bytes on little-endian
			// machines, which is why the upload below uses Bgra.
			BitmapData texdata = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			GL.BindTexture(TextureTarget.Texture2D, ID);
			GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, image.Width, image.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, texdata.Scan0);

			// Unlocks only after TexImage2D, which reads the pixel data from Scan0 during the
			// call.
			image.UnlockBits(texdata);

			// The texture stays bound after this method returns, and BaseConsole relies on that
			// when it sets further parameters.
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int) TextureMinFilter.Linear);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int) TextureMagFilter.Linear);

			Texture2D tex = new Texture2D(ID, image.Width, image.Height);
			image.Dispose();

			return tex;
		}
	}
}
