/*
 * Any object that carries a string tag which can be read and written.
 */
namespace elbeRo.Graphs
{
	public interface ITaggedObject
	{
		string Tag { get; set; }
	}
}
