/*
 * Single-method contract for Spine objects advanced by calling Update.
 */
namespace Spine {
	public interface IUpdatable {
		void Update ();
	}
}
