/*
 * Texture wrap modes, and a loader contract that loads an AtlasPage from a path and unloads a
 * texture.
 */
namespace Spine {
	public enum TextureWrap {
		MirroredRepeat, ClampToEdge, Repeat
	}

	public interface TextureLoader {
		void Load (AtlasPage page, string path);
		void Unload (object texture);
	}
}
