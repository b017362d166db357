/*
 * The separators of the fantasy tools' text tables: A between the entries of a list
 * ("1,2;3,4"), B between groups, C between a key and its value ("key=value"), D between the
 * parts of one entry ("id,count").
 */
namespace FantasyTools
{
	public class IO
	{
		public static char sep_signeA = ';';
		public static char sep_signeB = '|';
		public static char sep_signeC = '=';
		public static char sep_signeD = ',';
	}
}
