/*
 * A graph element with a Guid, a hash of that Guid and its owning controller, where InitGuid sets
 * up the Guid.
 */
namespace elbeRo.Graphs
{
	public interface IGraphObject
	{
		string			Guid		{ get; }
		int				GuidHash	{ get; }
		IGraphController Controller { get; }

		void InitGuid();
	}
}
