/*
 * Declares one persisted integer, the extra-stars watched count, registered through InitSimple
 * with a default of zero.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Tools
{
	public class ExtraStarsState : LocalDataState
	{
		private readonly string EXTRA_STARS_WATCHED_KEY = "extra_stars_watched";

		public DataAccessor<int> ExtraStarsWatchedCount;

		protected override void InitProperties()
		{
			ExtraStarsWatchedCount = InitSimple(EXTRA_STARS_WATCHED_KEY, 0);
		}
	}
}
