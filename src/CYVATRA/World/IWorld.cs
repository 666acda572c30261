/*
 * A world with a numeric id, a writable unlock flag and a read-only visibility flag.
 */
namespace CYVATRA.World
{
	public interface IWorld
	{
		int WorldId { get; }
		bool IsUnlocked { get; set; }
		bool IsVisible { get; }
	}
}
