/*
 * Contract for writing an object to a data string and reading it back; DataStringType lists
 * Ordered and Named.
 */
namespace Ferr {
	public enum DataStringType {
		Ordered,
		Named,
	}

	public interface IToFromDataString {
		string ToDataString();
		void FromDataString(string aData);
	}
}
