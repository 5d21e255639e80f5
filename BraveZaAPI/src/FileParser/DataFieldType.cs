/*
 * Distinguishes fields of variable length from fields of fixed length.
 */
namespace BraveZa.API.FileParser
{
	public enum DataFieldType
	{
		VariableLength,
		FixedLength
	}
}
