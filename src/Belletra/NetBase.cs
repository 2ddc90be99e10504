// Placeholder for issue 3's NetBase, holding only what CsvAppParam sets; the merge replaces it.
namespace Belletra
{
	public class NetBase
	{
		public static string undefinedComparer;
	}
}
