/*
 * Anything identified by a string Guid, which is the key IRuntimeDatabase uses for lookups.
 */
namespace elbeRo.Serialization
{
	public interface ISerializedUnique
	{
		string Guid { get; }
	}
}
