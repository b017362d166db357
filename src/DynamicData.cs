/*
 * Counters kept while the game runs: how many times each movie (by id) has been played. The
 * movie player counts a play with AddMoivePlayCount; the screens ask GetMoivePlayCount (e.g. the
 * pause menu shows a tutorial only after its movie has been seen).
 */
using System.Collections.Generic;

public class DynamicData
{
	private static Dictionary<int, int> s_mapMoivePlayCount = new Dictionary<int, int>();

	public static int GetMoivePlayCount(int movieId)
	{
		int count;
		s_mapMoivePlayCount.TryGetValue(movieId, out count);
		return count;
	}

	public static void AddMoivePlayCount(int movieId)
	{
		int count;
		s_mapMoivePlayCount.TryGetValue(movieId, out count);
		s_mapMoivePlayCount[movieId] = count + 1;
	}

}
