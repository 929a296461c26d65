/*
 * Contract for a named piece of content, holding untyped Data.
 */
namespace Infrastructure.Interfaces.Data
{
	public interface IDataContent
	{
		string Name { get; }

		object Data { get; }
	}
}
