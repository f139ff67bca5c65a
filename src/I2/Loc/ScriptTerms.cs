/*
 * Groups localization term keys as string constants in nested classes named after each key's
 * category, so callers write ScriptTerms.Difficulty.X instead of typing the key.
 */
namespace I2.Loc
{
	/// <summary>
	/// This file contains constants that are used to access translations in a safe fashion
	/// </summary>
 	public static class ScriptTerms
	{
		/// <summary>
		/// Every value is the enclosing class name, a slash, and then the constant's own name; for
		/// example, Difficulty_hard is "Difficulty/Difficulty_hard". Renaming an identifier leaves
		/// its key string unchanged.
		/// </summary>
		public static class Difficulty
		{
			public const string Difficulty_Easy = "Difficulty/Difficulty_Easy";
			public const string Difficulty_M3_Easy = "Difficulty/Difficulty_M3_Easy";
			public const string Difficulty_M3_easyl_description = "Difficulty/Difficulty_M3_easyl_description";
			public const string Difficulty_M3_normal = "Difficulty/Difficulty_M3_normal";
			public const string Difficulty_M3_normal_description = "Difficulty/Difficulty_M3_normal_description";
			public const string Difficulty_easyl_description = "Difficulty/Difficulty_easyl_description";
			public const string Difficulty_hard = "Difficulty/Difficulty_hard";
			public const string Difficulty_hardl_description = "Difficulty/Difficulty_hardl_description";
			public const string Difficulty_normal_description = "Difficulty/Difficulty_normal_description";
			public const string Difficulty_normal = "Difficulty/Difficulty_normal";
		}

		public static class common
		{
			public const string Change_difficulty_message = "common/Change_difficulty_message";
		}
	}
}
